using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia
{
    /// <summary>
    /// Effect that reports when its element's native view is attached (Loaded) and detached
    /// (Unloaded); LifecyclePlatformEffect raises the events on Android.
    /// </summary>
    public class LifecycleEffect : RoutingEffect
    {
        public event EventHandler Loaded;
        public event EventHandler Unloaded;

        internal void RaiseLoaded(Element element) => Loaded?.Invoke(element, EventArgs.Empty);

        internal void RaiseUnloaded(Element element) => Unloaded?.Invoke(element, EventArgs.Empty);
    }

    public class LifecyclePlatformEffect : PlatformEffect
    {
        LifecycleEffect _lifecycleEffect;

        protected override void OnAttached()
        {
            _lifecycleEffect = Element.Effects.OfType<LifecycleEffect>().FirstOrDefault();
            _lifecycleEffect?.RaiseLoaded(Element);
        }

        protected override void OnDetached()
        {
            _lifecycleEffect?.RaiseUnloaded(Element);
            _lifecycleEffect = null;
        }
    }
}
