/*
 * Provides fixed option lists for a yes/no picker. All holds Yes, No and a not-applicable entry
 * whose Value is null, while Basic holds only Yes and No; both arrays are built once in the static
 * constructor and their instances are shared. The converters map between a nullable bool and these
 * options, and Basic mode treats null as false.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class YesNoOptions
    {

        public enum YesNoOptionsEnum
        {
            All = 0,

            Basic = 1,
        }

        public bool? Value { get; private set; }

        public string Description { get; private set; }

        public static YesNoOptions[] All { get; private set; }

        public static YesNoOptions[] Basic { get; private set; }

        static YesNoOptions()
        {
            All = Initialize(YesNoOptionsEnum.All);
            Basic = Initialize(YesNoOptionsEnum.Basic);
        }

        private static YesNoOptions[] Initialize(YesNoOptionsEnum type = YesNoOptionsEnum.All)
        {
            var all = new List<YesNoOptions>()
            {
                new YesNoOptions() { Value = true, Description = AppStrings.Yes },
                new YesNoOptions() { Value = false, Description = AppStrings.No }
            };
            if (type == YesNoOptionsEnum.All)
            {
                all.Add(new YesNoOptions() { Value = null, Description = AppStrings.NotApplicableShort });
            }
            return all.ToArray();
        }

        public static bool? ConvertToBoolean(YesNoOptions option, YesNoOptionsEnum type = YesNoOptionsEnum.All)
        {
            // All contains every possible Value, so the lookup yields option.Value itself.
            var value = All.FirstOrDefault(o => o.Value == option.Value)?.Value;

            if (type == YesNoOptionsEnum.Basic)
            {
                // Basic mode turns a not-applicable null into false.
                return value.GetValueOrDefault();
            }

            return value;
        }

        public static YesNoOptions ConvertToOption(bool? value, YesNoOptionsEnum type = YesNoOptionsEnum.All)
        {
            if (type == YesNoOptionsEnum.Basic)
            {
                // E.g. a null value returns Basic's No option here, while in All mode it returns
                // the not-applicable option.
                return Basic.FirstOrDefault(o => o.Value == value.GetValueOrDefault());
            }

            return All.FirstOrDefault(o => o.Value == value);
        }
    }
}
