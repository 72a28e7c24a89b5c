/*
 * Phone-number input built on a material entry container. It listens to the inner entry's focus,
 * text and completion events. Each edit is sanitized into Text, and the phone number service
 * builds FormattedPhoneNumber from that value plus the country values. Focus changes switch the
 * layout's focused look and hide the placeholder while the entry has focus. Listeners are attached
 * in the constructor after InitializeComponent and removed by Dispose.
 */
using Microsoft.Maui.Controls.PlatformConfiguration;
using JalneTia.Common.Pages.Common.Controls.Properties.Platforms.iOS;
using JalneTia.Common.Views.Common.Controls.Layouts;
using JalneTia.Common.Views.Common.Controls.Material.Interfaces;
using Mellatra.Core.Application.PhoneNumbers;

namespace JalneTia.Common.Views.Common.Controls.Material;

public partial class MaterialPhoneNumberField
        : MaterialEntryFieldContainer
        , IDisposable
        , ITextFieldElement
{
        public static readonly BindableProperty CountryCodeProperty =
                BindableProperty.Create(nameof(CountryCode), typeof(string), typeof(MaterialPhoneNumberField));

        public static readonly BindableProperty CountryPhoneCodeProperty =
                BindableProperty.Create(nameof(CountryPhoneCode), typeof(string), typeof(MaterialPhoneNumberField));

        /// <summary>
        /// Changes to this property run OnFormattedTextChanged, which copies the value into Text
        /// only when the previous value was null.
        /// </summary>
        public static readonly BindableProperty FormattedPhoneNumberProperty =
                BindableProperty.Create(nameof(FormattedPhoneNumber), typeof(string), typeof(MaterialPhoneNumberField), propertyChanged: OnFormattedTextChanged);

        /// <summary>
        /// Two-way by default, so the sanitized number written by EntryFieldTextChanged flows back
        /// to whatever Text is bound to.
        /// </summary>
        public static readonly BindableProperty TextProperty =
                BindableProperty.Create(nameof(Text), typeof(string), typeof(MaterialPhoneNumberField), defaultBindingMode: Microsoft.Maui.Controls.BindingMode.TwoWay);

        public static readonly BindableProperty KeyboardProperty =
                BindableProperty.Create(nameof(Keyboard), typeof(Keyboard), typeof(MaterialPhoneNumberField), defaultValue: Keyboard.Telephone);

        public static readonly BindableProperty ReturnTypeProperty =
                BindableProperty.Create(nameof(ReturnType), typeof(ReturnType), typeof(MaterialPhoneNumberField), defaultValue: ReturnType.Done);

        public static readonly BindableProperty ClearButtonVisibilityProperty =
                BindableProperty.Create(nameof(ClearButtonVisibility), typeof(ClearButtonVisibility), typeof(MaterialPhoneNumberField), defaultValue: ClearButtonVisibility.Never);

        private readonly IPhoneNumberService _phoneNumberService;

        public event EventHandler<TextChangedEventArgs> EntryTextChanged;

        public MaterialPhoneNumberField()
        {
                // Resolved before InitializeComponent and the listeners, because
                // EntryFieldTextChanged calls the service on every edit.
                _phoneNumberService = AppContext.GetService<IPhoneNumberService>();

                InitializeComponent();

                // Passing false for the hidden flag keeps the iOS input accessory view shown above
                // the keyboard for this entry.
                InputViewProperties.SetInputAccessoryViewHidden(EntryField.On<iOS>(), false);

                // Must run after InitializeComponent, because EntryField only exists once the XAML
                // has been loaded.
                AttachListeners();
        }

        public string CountryCode
        {
                get => (string)GetValue(CountryCodeProperty);
                set => SetValue(CountryCodeProperty, value);
        }

        public string CountryPhoneCode
        {
                get => (string)GetValue(CountryPhoneCodeProperty);
                set => SetValue(CountryPhoneCodeProperty, value);
        }

        public string FormattedPhoneNumber
        {
                get => (string)GetValue(FormattedPhoneNumberProperty);
                set => SetValue(FormattedPhoneNumberProperty, value);
        }

        public string Text
        {
                get => (string)GetValue(TextProperty);
                set => SetValue(TextProperty, value);
        }

        public Keyboard Keyboard
        {
                get => (Keyboard)GetValue(KeyboardProperty);
                set => SetValue(KeyboardProperty, value);
        }

        public ReturnType ReturnType
        {
                get => (ReturnType)GetValue(ReturnTypeProperty);
                set => SetValue(ReturnTypeProperty, value);
        }

        public ClearButtonVisibility ClearButtonVisibility
        {
                get => (ClearButtonVisibility)GetValue(ClearButtonVisibilityProperty);
                set => SetValue(ClearButtonVisibilityProperty, value);
        }

        #region Events

        public event EventHandler<EventArgs> Completed;

        #endregion

        /// <summary>
        /// Only detaches the three entry handlers added in the constructor; nothing else is
        /// released.
        /// </summary>
        public void Dispose()
        {
                DetachListeners();
        }

        public void ClearFocus()
        {
                EntryField?.Unfocus();
        }

        /// <summary>
        /// Has an event-handler signature so it can be wired straight to an event; the sender and
        /// arguments are ignored.
        /// </summary>
        public void GetFocus(object sender, EventArgs eventArgs)
        {
                EntryField?.Focus();
        }

        private void OnComplete(object sender, EventArgs eventArgs)
        {
                // Raised with this control as sender and null arguments, so subscribers must not
                // read the EventArgs.
                Completed?.Invoke(this, null);
        }

        private void EntryFieldFocusChangedHandler(object sender, FocusEventArgs e)
        {
                // The layout and placeholder updates are queued on the main thread. Focus clears
                // the placeholder, and losing focus restores it from PlaceholderText.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                        if (e.IsFocused)
                        {
                                EntryLayout.OnFocus();
                                EntryField.Placeholder = null;
                        }
                        else
                        {
                                EntryLayout.OnUnfocus();
                                EntryField.Placeholder = PlaceholderText;
                        }
                });
        }

        private void EntryFieldTextChanged(object sender, TextChangedEventArgs e)
        {
                // Subscribers get the raw, unsanitized edit before Text and FormattedPhoneNumber
                // are updated.
                EntryTextChanged?.Invoke(this, e);

                // Text holds the service's sanitized form of the input, not the characters exactly
                // as typed.
                var text = _phoneNumberService.SanitizePhoneNumber(e.NewTextValue);
                Text = text;

                // Setting this re-enters OnFormattedTextChanged. When FormattedPhoneNumber was
                // still null, for example on the first edit, Text is then overwritten with the
                // formatted string.
                FormattedPhoneNumber = _phoneNumberService.FormatPhoneNumber(text, CountryCode, CountryPhoneCode);
        }

        private static void OnFormattedTextChanged(BindableObject bindable, object oldValue, object newValue)
        {
                // Only the first non-null assignment reaches Text. If an initial binding sets a
                // formatted number, that seeds Text. Later changes, such as those from typing,
                // leave Text alone.
                if (oldValue is not null)
                        return;

                ((MaterialPhoneNumberField)bindable).Text = newValue?.ToString();
        }

        private void AttachListeners()
        {
                EntryField.FocusChanged += new EventHandler<FocusEventArgs>(EntryFieldFocusChangedHandler);
                EntryField.TextChanged += new EventHandler<TextChangedEventArgs>(EntryFieldTextChanged);
                EntryField.Completed += new EventHandler(OnComplete);
        }

        /// <summary>
        /// Unsubscribing with new delegate instances still works, because delegates compare equal
        /// when they share a target and method.
        /// </summary>
        private void DetachListeners()
        {
                EntryField.FocusChanged -= new EventHandler<FocusEventArgs>(EntryFieldFocusChangedHandler);
                EntryField.TextChanged -= new EventHandler<TextChangedEventArgs>(EntryFieldTextChanged);
                EntryField.Completed -= new EventHandler(OnComplete);
        }

}
