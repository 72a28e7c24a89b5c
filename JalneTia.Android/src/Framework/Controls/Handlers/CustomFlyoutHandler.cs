/*
 * Removes the view with the flyout_content resource id from the drawer of an Android flyout page,
 * and repeats that removal each time the drawer is attached to a window, changes drawer state, or
 * has one of four flyout properties changed. ConnectHandler wires the two drawer events and
 * DisconnectHandler unwires the same delegates. The property hooks are appended to the mapper in
 * the two-argument constructor. Every path ends in UpdateLayout, but the property hooks call it
 * only when the virtual view is a BaseFlyoutPage.
 */
using JalneTia.Common.Views.Common.Controls;

namespace JalneTia.Framework.Controls.Handlers
{
    public class CustomFlyoutHandler : Microsoft.Maui.Handlers.FlyoutViewHandler
    {
        public CustomFlyoutHandler()
        {
        }

        public CustomFlyoutHandler(Microsoft.Maui.IPropertyMapper mapper)
           : base(mapper)
        {
        }

        public CustomFlyoutHandler(Microsoft.Maui.IPropertyMapper mapper, Microsoft.Maui.CommandMapper commandMapper)
      : base(mapper, commandMapper)
        {
            // Only this constructor appends the hooks, so handlers built with the other two
            // constructors run just the base mappings.
            RegisterPropertyHandlers();
        }

        void RegisterPropertyHandlers()
        {
            // AppendToMapping runs each hook after the base mapping for the same property, so the
            // base handler has already updated the drawer when UpdateLayout searches it.
            Mapper.AppendToMapping(nameof(Microsoft.Maui.IFlyoutView.Detail), OnDetailChanged);
            Mapper.AppendToMapping(nameof(Microsoft.Maui.IFlyoutView.Flyout), OnFlyoutChanged);
            Mapper.AppendToMapping(nameof(Microsoft.Maui.IFlyoutView.FlyoutBehavior), OnFlyoutBehaviorChanged);
            Mapper.AppendToMapping(nameof(Microsoft.Maui.IFlyoutView.IsPresented), OnIsPresentedChanged);
        }

        protected override void ConnectHandler(object platformView)
        {
            if (platformView is AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout)
            {
                drawerLayout.DrawerStateChanged += OnDrawerStateChanged;
                drawerLayout.ViewAttachedToWindow += OnDrawerLayoutAttached;
            }
        }

        /// <summary>
        /// Detaches the same two delegates that ConnectHandler attached, so the drawer's events no
        /// longer reference this handler.
        /// </summary>
        protected override void DisconnectHandler(object platformView)
        {
            if (platformView is AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout)
            {
                drawerLayout.DrawerStateChanged -= OnDrawerStateChanged;
                drawerLayout.ViewAttachedToWindow -= OnDrawerLayoutAttached;
            }
        }

        /// <summary>
        /// The removal runs on attachment, so it also happens when the drawer never moves and no
        /// property changes.
        /// </summary>
        void OnDrawerLayoutAttached(object sender, Android.Views.View.ViewAttachedToWindowEventArgs e)
        {
            UpdateLayout();
        }

        void OnDrawerStateChanged(object sender, AndroidX.DrawerLayout.Widget.DrawerLayout.DrawerStateChangedEventArgs e)
        {
            UpdateLayout();
        }

        void UpdateLayout()
        {
            // Looks the flyout content view up by its resource id. Once it has been removed it is no
            // longer found, so repeat calls do nothing.
            var flyoutContentView = ((Android.Views.View)PlatformView).FindViewById<Android.Views.View>(Resource.Id.flyout_content);

            if (flyoutContentView is not null)
            {
                flyoutContentView.RemoveFromParent();
            }
        }

        /// <summary>
        /// The type tests make this a no-op for other handler types and for flyout views that are
        /// not BaseFlyoutPage. The three callbacks below apply the same gate.
        /// </summary>
        public static void OnDetailChanged(Microsoft.Maui.Handlers.IFlyoutViewHandler handler, Microsoft.Maui.IFlyoutView flyoutView)
        {
            if (handler is CustomFlyoutHandler navigationPageHandler && navigationPageHandler.VirtualView is BaseFlyoutPage)
            {
                navigationPageHandler.UpdateLayout();
            }
        }

        public static void OnFlyoutChanged(Microsoft.Maui.Handlers.IFlyoutViewHandler handler, Microsoft.Maui.IFlyoutView flyoutView)
        {
            if (handler is CustomFlyoutHandler navigationPageHandler && navigationPageHandler.VirtualView is BaseFlyoutPage)
            {
                navigationPageHandler.UpdateLayout();
            }
        }

        public static void OnFlyoutBehaviorChanged(Microsoft.Maui.Handlers.IFlyoutViewHandler handler, Microsoft.Maui.IFlyoutView flyoutView)
        {
            if (handler is CustomFlyoutHandler navigationPageHandler && navigationPageHandler.VirtualView is BaseFlyoutPage)
            {
                navigationPageHandler.UpdateLayout();
            }
        }

        public static void OnIsPresentedChanged(Microsoft.Maui.Handlers.IFlyoutViewHandler handler, Microsoft.Maui.IFlyoutView flyoutView)
        {
            if (handler is CustomFlyoutHandler navigationPageHandler && navigationPageHandler.VirtualView is BaseFlyoutPage)
            {
                navigationPageHandler.UpdateLayout();
            }
        }
    }
}
