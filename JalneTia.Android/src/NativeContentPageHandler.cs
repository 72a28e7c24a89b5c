/*
 * Maps a NativeContentPage to an Android RelativeLayout that stacks two views: a ContentHolder
 * wrapping the page's native view (or an empty FrameLayout), and the platform view of the page's
 * MAUI content. CreatePlatformView builds the holder. ConnectHandler then adds the MAUI content,
 * drawn above the holder, and subscribes to Appearing; DisconnectHandler removes that
 * subscription. Each appearance invalidates the platform view and requests a new layout.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using Microsoft.Maui;
using Microsoft.Maui.Controls.Platform;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Platform;

namespace JalneTia
{
    public class NativeContentPageHandler : ViewHandler<NativeContentPage, Android.Views.View>
    {
        public NativeContentPageHandler()
            : base(ViewMapper, ViewCommandMapper)
        {
        }

        public NativeContentPageHandler(IPropertyMapper mapper)
            : base(mapper)
        {
        }

        public NativeContentPageHandler(IPropertyMapper mapper, CommandMapper commandMapper = null)
            : base(mapper, commandMapper)
        {
        }

        protected override void ConnectHandler(Android.Views.View platformView)
        {
            base.ConnectHandler(platformView);

            SetMauiView();

            VirtualView.Appearing += OnPageAppearing;
        }

        protected override void DisconnectHandler(Android.Views.View platformView)
        {
            base.DisconnectHandler(platformView);

            VirtualView.Appearing -= OnPageAppearing;
        }

        private void OnPageAppearing(object sender, EventArgs e)
        {
            // Forces a redraw and a layout pass each time the page appears.
            PlatformView.Invalidate();
            PlatformView.RequestLayout();
        }

        private void SetMauiView()
        {
           // Does nothing unless the platform view is the RelativeLayout from CreatePlatformView
           // and the page presents a MAUI Element.
           if (PlatformView is not RelativeLayout relativeLayout ||
               (VirtualView as IContentView)?.PresentedContent is not Microsoft.Maui.Controls.Element view)
            {
                return;
            }

            // Non-holder children are removed before adding, so that connecting again does not
            // stack another copy of the MAUI view.
            ClearMauiViews();
            var nativeView = (Android.Views.View)view.ToPlatform(MauiContext);
            relativeLayout.AddView(nativeView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
        }
        
        private void ClearMauiViews()
        {
            if (PlatformView is not RelativeLayout contentView)
            {
                return;
            }

            for (var i = 0; i < contentView.ChildCount; i++)
            {
                var child = contentView.GetChildAt(i);
                // The ContentHolder created in CreatePlatformView is kept.
                if (child is not ContentHolder)
                {
                    contentView.RemoveView(child);
                }
            }
        }

        protected override Android.Views.View CreatePlatformView()
        {
            var relativeLayout = new RelativeLayout(MauiContext.Context);

            var layoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            var contentView = new ContentHolder(MauiContext.Context)
            {
                LayoutParameters = layoutParameters
            };

            // The page's own native view is reused when it is a MonoDroidView; otherwise an empty
            // FrameLayout is used. RemoveFromParent detaches it first because an Android view can
            // have only one parent.
            var frameLayout = VirtualView?.NativeView as MonoDroidView ?? new FrameLayout(MauiContext.Context);
            frameLayout.RemoveFromParent();
            contentView.SetContentView(frameLayout);
            relativeLayout.AddView(contentView, new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent));
            return relativeLayout;
        }
    }
}
