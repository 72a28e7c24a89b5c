/*
 * Disposable controller contract raising plain EventHandler events around appear, disappear,
 * rotate and layout-subviews transitions, each with a will and a did variant.
 */
using System;

namespace JalneTia
{
    public interface IViewController : IDisposable
    {
        event EventHandler OnViewWillAppear;

        event EventHandler OnViewWillDisappear;

        event EventHandler OnViewDidAppear;

        event EventHandler OnViewDidDisappear;

        event EventHandler OnViewWillRotate;

        event EventHandler OnViewDidRotate;

        event EventHandler OnViewWillLayoutSubviews;

        event EventHandler OnViewDidLayoutSubviews;
    }
}
