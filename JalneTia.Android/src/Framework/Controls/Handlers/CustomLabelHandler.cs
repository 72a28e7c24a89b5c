/*
 * Extends the MAUI label handler so that a Label's MaxLines reaches the Android TextView only when
 * it is positive. Every constructor registers this mapping.
 */
using Android.Widget;

namespace JalneTia.Framework.Controls.Handlers
{
    public class CustomLabelHandler : Microsoft.Maui.Handlers.LabelHandler
    {
        public CustomLabelHandler()
        {
            RegisterPropertyHandlers();
        }

        public CustomLabelHandler(Microsoft.Maui.IPropertyMapper mapper) : base(mapper)
        {
            RegisterPropertyHandlers();
        }

        public CustomLabelHandler(Microsoft.Maui.IPropertyMapper mapper, Microsoft.Maui.CommandMapper commandMapper) : base(mapper, commandMapper)
        {
            RegisterPropertyHandlers();
        }

        void RegisterPropertyHandlers()
        {
            // Add sets this entry in place of any existing MaxLines mapping instead of appending
            // to it, so this callback is the one that handles MaxLines through this mapper.
            Mapper.Add(Microsoft.Maui.Controls.Label.MaxLinesProperty.PropertyName, OnLabelMaxLinesChanged);
        }

        void OnLabelMaxLinesChanged(Microsoft.Maui.Handlers.ILabelHandler handler, Microsoft.Maui.ILabel virtualView)
        {
            if (virtualView is Microsoft.Maui.Controls.Label label)
            {
                // Zero or negative values make no call and leave the TextView's current line limit
                // as it is. For example, MaxLines -1 changes nothing.
                if (label.MaxLines > 0)
                {
                    ((TextView)handler.PlatformView).SetMaxLines(label.MaxLines);
                }
            }
        }
    }
}
