/*
 * A page that wraps an IView, hides the navigation bar and drives the wrapped view's view model
 * through the page lifecycle. ViewModel reads through NativeView, so every lifecycle call reaches
 * the wrapped view's model. Each appearance records a navigation breadcrumb, logs a user action
 * under the screen name and sends screen data.
 */
using System;
using Microsoft.Maui.Controls;
using Mindscape.Raygun4Net.Breadcrumbs;
using Mellatra.Core.Infrastructure.Exceptions.RaygunBreadcrumbs;
using Mellatra.Core.Models;

namespace JalneTia
{
    public class NativeContentPage : Microsoft.Maui.Controls.ContentPage, IView, IDisposable, IBind, IUnbind, INativeContentPage
    {
        public bool IsDisposed { get; private set; }

        public IView NativeView { get; }

        public NativeContentPage(IView nativeView) 
        {
            this.NativeView = nativeView;
            Initialize();
        }

        private void Initialize()
        {
            NavigationPage.SetHasNavigationBar(this, false);
        }

        #region Life Cycle

        /// <summary>
        /// Shared across appearances: false selects LoadDefaultData, true selects RestoreViewData.
        /// </summary>
        private bool _loaded = false;
        protected override void OnAppearing()
        {
            base.OnAppearing();

            RaygunBreadcrumbs.Record(new RaygunNavigationBreadcrumb(this.ViewModel.ScreenName));
            UserActionLog.Instance.LogAction(UserAction.Create(this.ViewModel.ScreenName, ""));
            this.ViewModel.SendScreenData(null);

            // The breadcrumb, action log and screen data run on every appearance. LoadDefaultData
            // runs on the first; coming back to the page restores its data instead.
            if (_loaded)
            {
                this.ViewModel.RestoreViewData();
                return;
            }

            this.ViewModel.LoadDefaultData();

            _loaded = true;
        }

        public void Dispose()
        {
            // Repeat calls return here, so the view model and wrapped view are disposed at most
            // once.
            if (this.IsDisposed)
            {
                return;
            }

            IsDisposed = true;

            this.ViewModel?.Dispose();
            NativeView?.Dispose();

            GC.SuppressFinalize(this);
        }
        #endregion


        #region IView

        public ViewModel ViewModel => NativeView?.ViewModel;
        
        #endregion
        /// <summary>
        /// Returning true marks the back press as handled, so the system back action does not pop
        /// this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        #region IBind
        public void Bind(object item)
        {
        }

        public void Unbind()
        {
        }        
        #endregion
    }
}
