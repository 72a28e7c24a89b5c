/*
 * Turns the Android entry into a borderless text field with zero padding, an underline background,
 * a custom cursor and its own soft-keyboard handling. The constructors add mapper actions for
 * return type, keyboard and enabled state to the shared EntryHandler mapper, once per process.
 * ConnectHandler attaches editor-action, focus and selection events to the native view, and
 * DisconnectHandler removes them. Selection changes flow from the nested MauiAppCompatEditText
 * into the virtual entry's CursorPosition and SelectionLength. The back key and loss of focus both
 * close the keyboard.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using TextView = Android.Widget.TextView;
using Android.Runtime;
using Android.OS;
using Android.Views.InputMethods;
using View = Android.Views.View;

namespace JalneTia
{
    public class BorderlessEntryHandler : EntryHandler
    {
        /// <summary>
        /// Records whether this handler holds a SelectionChanged subscription, so that each
        /// unsubscribe in DisconnectHandler matches a subscribe in ConnectHandler.
        /// </summary>
        private bool _set;
        /// <summary>
        /// Static, so it guards the shared mapper for every instance: the first handler built
        /// appends the actions and later handlers skip that step.
        /// </summary>
        private static bool _mappingsRegistered;

        /// <summary>
        /// Every constructor registers the mappings, so they exist whichever constructor MAUI
        /// calls.
        /// </summary>
        public BorderlessEntryHandler()
        {
            RegisterPropertyHandlers();
        }
        public BorderlessEntryHandler(Microsoft.Maui.IPropertyMapper mapper) : base(mapper)
        {
            RegisterPropertyHandlers();
        }
        public BorderlessEntryHandler(Microsoft.Maui.IPropertyMapper mapper, Microsoft.Maui.CommandMapper commandMapper) : base(mapper, commandMapper)
        {
            RegisterPropertyHandlers();
        }

        private void RegisterPropertyHandlers()
        {
            // The mapper is static and shared, so these are appended once, and each call goes to
            // the handler itself when it is a BorderlessEntryHandler.
            if (_mappingsRegistered)
            {
                return;
            }
            _mappingsRegistered = true;
            // AppendToMapping runs these actions after the built-in mapping for the same property,
            // so their native settings replace what MAUI applied.
            EntryHandler.Mapper.AppendToMapping(nameof(Microsoft.Maui.IEntry.ReturnType), (h, e) => (h as BorderlessEntryHandler)?.OnReturnTypeChanged(h, e));
            EntryHandler.Mapper.AppendToMapping(nameof(Microsoft.Maui.IEntry.Keyboard), (h, e) => (h as BorderlessEntryHandler)?.OnKeyboardChanged(h, e));
            EntryHandler.Mapper.AppendToMapping(nameof(Microsoft.Maui.IEntry.IsEnabled), (h, e) => (h as BorderlessEntryHandler)?.OnIsEnabledChanged(h, e));
        }

        protected override AppCompatEditText CreatePlatformView()
        {
            // The nested subclass is used because it alone raises SelectionChanged, and both
            // ConnectHandler and OnSelectionChanged test for it.
            var nativeEditText = new MauiAppCompatEditText(MauiContext.Context);
            nativeEditText.SetPadding(0, 0, 0, 0);

            SetCursor(nativeEditText);

            return nativeEditText;
        }

        public override void PlatformArrange(Rect frame)
        {
            // The underline background is set again after every base arrange, which replaces
            // whatever background the view had before layout.
            base.PlatformArrange(frame);
            ((AppCompatEditText)PlatformView).SetBackgroundResource(Resource.Drawable.Borderless_Entry_Underline_Small);
        }

        private void SetCursor(AppCompatEditText nativeEditText)
        {
            // On Android 10 (API 29) and later, the public SetTextCursorDrawable API is called,
            // here with resource id 0.
            if ((int)Build.VERSION.SdkInt >= (int)BuildVersionCodes.Q)
            {
                nativeEditText.SetTextCursorDrawable(0);
                return;
            }

            // Older versions have no public setter, so JNI writes the cursor resource id straight
            // into TextView's private int field mCursorDrawableRes ("I" is the JNI signature for a
            // Java int).
            IntPtr textViewClass = JNIEnv.FindClass(typeof(TextView));
            IntPtr fieldID = JNIEnv.GetFieldID(textViewClass, "mCursorDrawableRes", "I");
            JNIEnv.SetField(nativeEditText.Handle, fieldID, Resource.Drawable.Borderless_Entry_Cursor);
        }

        protected override void ConnectHandler(object platformViewObject)
        {
            var platformView = (AppCompatEditText)platformViewObject;
            base.ConnectHandler(platformView);

            platformView.EditorAction += OnEditorAction;
            platformView.FocusChange += OnFocusChanged;

            // Skipped when _set is already true, so the selection handler is not attached twice.
            if (!_set)
            {
                if (PlatformView is MauiAppCompatEditText nativeEditText)
                {
                    nativeEditText.SelectionChanged += OnSelectionChanged;
                }
            }

            _set = true;
        }

        protected override void DisconnectHandler(object platformViewObject)
        {
            var platformView = (AppCompatEditText)platformViewObject;
            base.DisconnectHandler(platformView);

            platformView.EditorAction -= OnEditorAction;
            platformView.FocusChange -= OnFocusChanged;

            // Unsubscribes only when a subscription was recorded, then clears the flag so that a
            // later connect attaches the handler again.
            if (_set)
            {
                if (platformView is MauiAppCompatEditText nativeEditText)
                {
                    nativeEditText.SelectionChanged -= OnSelectionChanged;
                }
            }

            _set = false;
        }

        private void OnEditorAction(object sender, TextView.EditorActionEventArgs e)
        {
            if (VirtualView is not BorderlessEntry entry)
            {
                return;
            }

            // An entry with ReturnType Next keeps focus, so the IME action can move on to the next
            // field; every other return type drops focus, and OnFocusChanged then hides the
            // keyboard.
            if (entry.ReturnType != Microsoft.Maui.ReturnType.Next)
            {
                entry.Unfocus();
            }
        }

        private void OnIsEnabledChanged(IEntryHandler handler, Microsoft.Maui.IEntry entry)
        {
            // A disabled entry draws its text in the placeholder color; for example, IsEnabled
            // false with a gray PlaceholderColor turns the typed text gray. A null color leaves
            // the current text color as it is.
            Color textColor = entry.IsEnabled ? entry.TextColor : entry.PlaceholderColor;
            if (textColor != null)
            {
                ((AppCompatEditText)handler.PlatformView).SetTextColor(textColor.ToAndroid());
            }
        }

        protected virtual void OnKeyboardChanged(IEntryHandler handler, Microsoft.Maui.IEntry entry)
        {
            // The Numeric keyboard gets digits only, with no decimal point; any other keyboard
            // keeps what the base mapping set.
            if (entry.Keyboard == Microsoft.Maui.Keyboard.Numeric)
            {
                ((AppCompatEditText)handler.PlatformView).InputType = InputTypes.ClassNumber;
            }
        }

        private void OnFocusChanged(object sender, Android.Views.View.FocusChangeEventArgs e)
        {
            // With no context or no InputMethodManager, a focus change leaves the keyboard alone.
            if (MauiContext?.Context?.GetSystemService(Context.InputMethodService) is not InputMethodManager manager)
            {
                return;
            }

            if (e.HasFocus)
            {
                manager.ShowSoftInput((AppCompatEditText)base.PlatformView, ShowFlags.Implicit);
            }
            else
            {
                manager.HideSoftInputFromWindow(((AppCompatEditText)base.PlatformView).WindowToken, HideSoftInputFlags.None);
            }
        }

        private void OnReturnTypeChanged(IEntryHandler handler, Microsoft.Maui.IEntry entry)
        {
            var nativeEditText = (AppCompatEditText)handler.PlatformView;

            // Each case sets both the IME action and a matching key label; any return type not
            // listed, Default included, falls back to Done.
            switch (entry.ReturnType)
            {
                case Microsoft.Maui.ReturnType.Go:
                    nativeEditText.ImeOptions = ImeAction.Go;
                    nativeEditText.SetImeActionLabel("Go", ImeAction.Go);
                    break;
                case Microsoft.Maui.ReturnType.Next:
                    nativeEditText.ImeOptions = ImeAction.Next;
                    nativeEditText.SetImeActionLabel("Next", ImeAction.Next);
                    break;
                case Microsoft.Maui.ReturnType.Search:
                    nativeEditText.ImeOptions = ImeAction.Search;
                    nativeEditText.SetImeActionLabel("Search", ImeAction.Search);
                    break;
                case Microsoft.Maui.ReturnType.Send:
                    nativeEditText.ImeOptions = ImeAction.Send;
                    nativeEditText.SetImeActionLabel("Send", ImeAction.Send);
                    break;
                default:
                    nativeEditText.ImeOptions = ImeAction.Done;
                    nativeEditText.SetImeActionLabel("Done", ImeAction.Done);
                    break;
            }
        }

        private void OnSelectionChanged(object sender, EventArgs e)
        {
            if (PlatformView is not MauiAppCompatEditText native)
            {
                return;
            }

            // The native selection is copied to the virtual entry only where it differs, so an
            // unchanged value is not written back and mapped onto the native view again.
            var cursorPosition = native.GetCursorPosition();
            var selectionLength = native.GetSelectedTextLength();

            if (VirtualView.CursorPosition != cursorPosition)
            {
                VirtualView.CursorPosition = cursorPosition;
            }

            if (VirtualView.SelectionLength != selectionLength)
            {
                VirtualView.SelectionLength = selectionLength;
            }
        }

        /// <summary>
        /// An edit text that raises selection changes as a .NET event and clears focus when the
        /// back key is released.
        /// </summary>
        private class MauiAppCompatEditText : AppCompatEditText
        {
            public event EventHandler SelectionChanged;

            public MauiAppCompatEditText(Context context) : base(context)
            {
            }

            public MauiAppCompatEditText(Context context, IAttributeSet attrs) : base(context, attrs)
            {
            }

            protected MauiAppCompatEditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            public override bool OnKeyPreIme(Keycode keyCode, KeyEvent e)
            {
                // The base result is returned unchanged, so the back key still reaches the IME;
                // only the Up event clears focus, so a single press does it once.
                var handled = base.OnKeyPreIme(keyCode, e);

                if (keyCode == Keycode.Back && e.Action == KeyEventActions.Up)
                {
                    ClearFocus();
                }

                return handled;
            }

            public int GetCursorPosition(int cursorOffset = 0)
            {
                // SelectionStart is -1 when there is no cursor, so the result is clamped at 0; for
                // example, a start of -1 gives 0, and a start of 4 with offset -6 gives 0 rather
                // than -2.
                int result = SelectionStart + cursorOffset;

                return Math.Max(0, result);
            }

            public int GetSelectedTextLength()
            {
                // A negative difference is clamped to 0; for example, a start of 7 and an end of 3
                // give -4, which becomes 0.
                var result = SelectionEnd - SelectionStart;

                return Math.Max(0, result);
            }

            protected override void OnSelectionChanged(int selStart, int selEnd)
            {
                base.OnSelectionChanged(selStart, selEnd);
                // Raised after the base update, so listeners read the new SelectionStart and
                // SelectionEnd.
                SelectionChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
