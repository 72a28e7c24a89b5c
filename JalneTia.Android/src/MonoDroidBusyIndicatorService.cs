/*
 * Shows one busy dialog at a time and keeps a stack of titles so that nested show and hide calls
 * pair up. ShowAsync pushes a title and reuses or creates a spinner dialog. ShowProgressAsync
 * switches to a progress dialog without pushing anything. HideAsync pops a title and then either
 * dismisses the dialog when the stack is empty or shows the previous title again.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using Mellatra.Core.Presentation.UserInterfaces.BusyIndicators.Interfaces;
using JalneTia.Presentation.UserInterfaces.BusyIndicator;
using JalneTia.Presentation.UserInterfaces.BusyIndicator.Dialogs;

namespace JalneTia
{
    public class MonoDroidBusyIndicatorService : IBusyIndicatorService
    {
        /// <summary>
        /// Each entry is one ShowAsync that has not yet been hidden; the top entry is the title on
        /// screen.
        /// </summary>
        private readonly Stack<string> _stack = new Stack<string>();

        private BusyIndicatorDialog _instance;
        protected BusyIndicatorDialog Instance => _instance;

        public virtual async Task ShowAsync(string title = null)
        {
            if (string.IsNullOrEmpty(title))
                title = AppStrings.Loading;

            // A null or empty title is stored as the Loading text, so a later Peek shows that
            // text.
            _stack.Push(title);

            // The `is` check is also false when _instance is null. A progress dialog is dismissed
            // before the spinner replaces it.
            if (!(_instance is BusySpinnerDialog))
            {
                if (_instance != null)
                {
                    _instance.Dismiss();
                }
                
                _instance = new BusySpinnerDialog(Platform.CurrentActivity);
            }

            _instance.SetMessage(title);

            // A dialog already on screen raises no second show event, so a nested show does not wait for one.
            if (!_instance.IsShowing)
                await _instance.ShowAsync();
        }

        /// <summary>
        /// This pushes no title, so if only progress calls were made, the next HideAsync finds an
        /// empty stack and dismisses the dialog.
        /// </summary>
        public virtual async Task ShowProgressAsync(string title, float progress)
        {
            if (!(_instance is BusyProgressDialog))
            {
                if (_instance != null)
                {
                    _instance.Dismiss();
                }
                
                _instance = new BusyProgressDialog(Platform.CurrentActivity);
            }
            
            _instance.SetMessage(title);

            (_instance as BusyProgressDialog)?.SetProgress((int)Math.Round(progress * 100));
            
            await _instance.ShowAsync();
        }

        /// <summary>
        /// With no dialog there is nothing to hide, and the stack is left untouched.
        /// </summary>
        public virtual async Task HideAsync()
        {
            if (_instance == null)
                return;

            if (_stack.Count > 0)
                _stack.Pop();

            // For example, after ShowAsync("A") and ShowAsync("B"), the first hide leaves [A] and
            // shows A, and the second hide dismisses the dialog.
            var indicator = _instance;

            if (_stack.Count == 0)
            {
                // The field is cleared before awaiting the dismissal, so a show that arrives
                // during the await creates a new dialog instead of reusing the closing one.
                _instance = null;
                await indicator.DismissAsync();
                return;
            }

            indicator.SetMessage(_stack.Peek());
        }
    }
}
