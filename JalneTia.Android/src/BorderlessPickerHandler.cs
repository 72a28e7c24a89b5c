/*
 * Makes the Android picker borderless, with zero padding and the shared underline background, and
 * appends three actions to the shared picker mapper, once for all picker handlers. TitleColor sets
 * the hint color, IsEnabled chooses the text color, and a selected-index change on a focused
 * BorderlessPicker reports completion after a short delay.
 */
using System;
using System.Threading.Tasks;
using Android.Widget;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    public class BorderlessPickerHandler : PickerHandler
    {

        public BorderlessPickerHandler()
        {
            RegisterPropertyHandlers();
        }
        public BorderlessPickerHandler(Microsoft.Maui.IPropertyMapper mapper) : base(mapper)
        {
            RegisterPropertyHandlers();
        }
        public BorderlessPickerHandler(Microsoft.Maui.IPropertyMapper mapper, Microsoft.Maui.CommandMapper commandMapper) : base(mapper, commandMapper)
        {
            RegisterPropertyHandlers();
        }

        /// <summary>
        /// Static, so the shared PickerHandler.Mapper gets these actions appended only once,
        /// however many handlers are built.
        /// </summary>
        private static bool propertyHandlersRegistered;

        private void RegisterPropertyHandlers()
        {
            if (propertyHandlersRegistered)
            {
                return;
            }
            propertyHandlersRegistered = true;

            PickerHandler.Mapper.AppendToMapping(nameof(Microsoft.Maui.IPicker.TitleColor), OnTitleColorChanged);
            PickerHandler.Mapper.AppendToMapping(nameof(Microsoft.Maui.IPicker.IsEnabled), OnIsEnabledChanged);
            PickerHandler.Mapper.AppendToMapping(nameof(Microsoft.Maui.IPicker.SelectedIndex), OnSelectedIndexChanged);
        }

        protected override MauiPicker CreatePlatformView()
        {
            var nativePicker = (MauiPicker)base.CreatePlatformView();

            nativePicker.SetPadding(0, 0, 0, 0);

            return nativePicker;
        }

        public override void PlatformArrange(Rect frame)
        {
            base.PlatformArrange(frame);
            ((MauiPicker)PlatformView).SetBackgroundResource(Resource.Drawable.Borderless_Entry_Underline_Small);
        }

        private static void OnTitleColorChanged(IPickerHandler handler, Microsoft.Maui.IPicker picker)
        {
            // Only BorderlessPicker has PlaceholderTextColor, and that value becomes the hint
            // color; other pickers keep their hint color.
            if (picker is not BorderlessPicker borderless)
            {
                return;
            }

            ((MauiPicker)handler.PlatformView).SetHintTextColor(borderless.PlaceholderTextColor.ToAndroid());
        }

        private static void OnIsEnabledChanged(IPickerHandler handler, Microsoft.Maui.IPicker picker)
        {
            // A disabled picker shows its text in TitleColor; when the chosen color is null, the
            // existing color stays.
            Color textColor = picker.IsEnabled ? picker.TextColor : picker.TitleColor;
            if (textColor == null)
            {
                return;
            }

            ((MauiPicker)handler.PlatformView).SetTextColor(textColor.ToAndroid());
        }

        /// <summary>
        /// Mapper actions return void, so this runs as async void: the mapper call returns at the
        /// await, and SetCompleted follows later. The focus check happens before the wait, at the
        /// moment of selection.
        /// </summary>
        public static async void OnSelectedIndexChanged(IPickerHandler handler, Microsoft.Maui.IPicker picker)
        {
            if (picker is not BorderlessPicker borderlessPicker || !borderlessPicker.IsFocused)
            {
                return;
            }

            await System.Threading.Tasks.Task.Delay(300); // Gives the picker time to close before completing the borderless picker
            borderlessPicker.SetCompleted();
        }
    }
}
