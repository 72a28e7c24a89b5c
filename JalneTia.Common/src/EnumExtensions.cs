/*
 * Returns an enum value's DescriptionAttribute text, falling back to ToString when there is no
 * matching member or attribute, as with combined flags or undefined numbers.
 */
using System;
using System.Linq;

namespace JalneTia
{
    public static class EnumExtensions
    {
        public static string GetDescription(this Enum genericEnum)
        {
            var enumMemberInfo = genericEnum.GetType().GetMember(genericEnum.ToString());
            if (enumMemberInfo.Any())
            {
                var attributes = enumMemberInfo[0].GetCustomAttributes(typeof(DescriptionAttribute), false);
                if (attributes.Any())
                {
                    return ((DescriptionAttribute)attributes.ElementAt(0)).Description;
                }
            }
            return genericEnum.ToString();
        }

    }
}
