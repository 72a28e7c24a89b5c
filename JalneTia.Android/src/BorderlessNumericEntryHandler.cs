/*
 * Behaves like the borderless entry, except that a Numeric keyboard also sets NumberFlagDecimal,
 * so the user can type values such as 3.5 where the base class allows digits only.
 */
using Android.Text;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Handlers;

namespace JalneTia
{
    public class BorderlessNumericEntryHandler : BorderlessEntryHandler
    {
        protected override void OnKeyboardChanged(IEntryHandler handler, Microsoft.Maui.IEntry entry)
        {
            if (entry.Keyboard == Microsoft.Maui.Keyboard.Numeric)
            {
                ((AppCompatEditText)handler.PlatformView).InputType = InputTypes.ClassNumber | InputTypes.NumberFlagDecimal;
            }
        }
    }
}
