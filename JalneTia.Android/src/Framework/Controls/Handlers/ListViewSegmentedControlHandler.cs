/*
 * Builds an Android SegmentedControl for a ListViewSegmentedControl, with one
 * SegmentedControlButton per EntityListTab child, and keeps selection in sync in both directions.
 * Mapper hooks push enabled state, colours, the selected value and the selected index from the
 * virtual view to the platform control. The SelectedIndexChanged event, wired in ConnectHandler,
 * writes the index back and raises SendValueChanged. Each tab also gets a PropertyChanged
 * subscription that refreshes its button's title and access flag. The hooks are appended to the
 * static ViewMapper only once, guarded by a static flag.
 */
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Controls.Compatibility.Platform.Android;
using Android.Widget;
using JalneTia.Framework.Controls.Handlers.Views.SegmentedControls;

namespace JalneTia.Framework.Controls.Handlers
{
    using IView = Microsoft.Maui.IView;

    public class ListViewSegmentedControlHandler : ViewHandler<ListViewSegmentedControl, SegmentedControl>
    {
        public ListViewSegmentedControlHandler() : base(ViewMapper, ViewCommandMapper)
        {
            RegisterPropertyHandlers();
        }

        public ListViewSegmentedControlHandler(IPropertyMapper mapper) : base(mapper)
        {
            RegisterPropertyHandlers();
        }

        public ListViewSegmentedControlHandler(IPropertyMapper mapper, CommandMapper commandMapper = null) : base(mapper, commandMapper)
        {
            RegisterPropertyHandlers();
        }

        static bool _propertyHandlersRegistered;

        void RegisterPropertyHandlers()
        {
            // ViewMapper is static and shared, so the mappings are appended once.
            if (_propertyHandlersRegistered)
            {
                return;
            }
            _propertyHandlersRegistered = true;
            ViewMapper.AppendToMapping(nameof(ListViewSegmentedControl.IsEnabled), OnIsEnabledChanged);
            // TintColor and DisabledColor both route to OnBackgroundChanged, which takes its
            // colours from StyleHelper according to IsEnabled.
            ViewMapper.AppendToMapping(nameof(ListViewSegmentedControl.TintColor), OnBackgroundChanged);
            ViewMapper.AppendToMapping(nameof(ListViewSegmentedControl.DisabledColor), OnBackgroundChanged);
            ViewMapper.AppendToMapping(nameof(ListViewSegmentedControl.SelectedSegmentValue), OnSelectedSegmentValueChanged);
            ViewMapper.AppendToMapping(nameof(ListViewSegmentedControl.SelectedSegment), OnSelectedSegmentChanged);
        }

        /// <summary>
        /// In this handler IsEnabled affects only the colours, so it reuses the background logic.
        /// </summary>
        static void OnIsEnabledChanged(IViewHandler handler, IView virtualView)
        {
            OnBackgroundChanged(handler, virtualView);
        }

        static void OnBackgroundChanged(IViewHandler handler, IView virtualView)
        {
            if (handler.PlatformView is not SegmentedControl control || virtualView is not ListViewSegmentedControl listviewSegmentedControl)
            {
                return;
            }

            // The selected button is DuctTape when enabled and Concrete when disabled.
            // ButtonBackgroundColor is White in both states.
            control.SelectedButtonBackgroundColor = listviewSegmentedControl.IsEnabled ? StyleHelper.DuctTape.ToAndroid() : StyleHelper.Concrete.ToAndroid();
            control.ButtonBackgroundColor = StyleHelper.White.ToAndroid();
        }

        private static void OnSelectedSegmentValueChanged(IViewHandler handler, IView virtualView)
        {
            if (handler.PlatformView is not SegmentedControl control || virtualView is not ListViewSegmentedControl listviewSegmentedControl)
            {
                return;
            }

            control.SelectedValue = listviewSegmentedControl.SelectedSegmentValue;
        }

        private static void OnSelectedSegmentChanged(IViewHandler handler, IView virtualView)
        {
            if (handler.PlatformView is not SegmentedControl control || virtualView is not ListViewSegmentedControl listviewSegmentedControl)
            {
                return;
            }

            control.SelectedIndex = listviewSegmentedControl.SelectedSegment;
        }

        protected override SegmentedControl CreatePlatformView()
        {
            // The layout parameters fill the available width and wrap the height to the buttons.
            var segmentedControl = new SegmentedControl(MauiContext.Context)
            {
                LayoutParameters = new RadioGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent, Android.Views.ViewGroup.LayoutParams.WrapContent)
            };

            // When Children is null, Count() yields null and i < null is false, so no buttons are
            // added. Count() is evaluated again on every pass.
            for (int i = 0; i < VirtualView.Children?.Count(); i++)
            {
                EntityListTab tab = VirtualView.Children[i];
                // TabIndex follows the child's position, so the third child gets 2, matching the
                // order in which buttons are added.
                tab.TabIndex = i;

                var button = new SegmentedControlButton(MauiContext.Context)
                {
                    Text = tab.TabTitle,
                    Value = tab.TabValue,
                    CanAccess = tab.CanAccessTab
                };

                // Each closure captures its own tab and button and reacts to any property change.
                // It updates only while TabValue still equals the button's Value, so once a tab's
                // TabValue changes, its button stops following that tab.
                tab.PropertyChanged += (_, _) =>
                {
                    if (tab.TabValue != button.Value)
                    {
                        return;
                    }

                    button.Text = tab.TabTitle;
                    button.CanAccess = tab.CanAccessTab;
                };

                segmentedControl.AddButton(button);
            }

            return segmentedControl;
        }

        protected override void ConnectHandler(SegmentedControl platformView)
        {
            base.ConnectHandler(platformView);
            platformView.SelectedIndexChanged += OnSelectedIndexChanged;
        }

        protected override void DisconnectHandler(SegmentedControl platformView)
        {
            base.DisconnectHandler(platformView);
            // Removing the subscription means a disconnected control no longer writes into the
            // virtual view.
            platformView.SelectedIndexChanged -= OnSelectedIndexChanged;
        }

        void OnSelectedIndexChanged(object sender, EventArgs e)
        {
            // This check stops a round trip. When the mapper has just set SelectedIndex from
            // SelectedSegment, the two are equal and nothing is written back or raised.
            if (VirtualView.SelectedSegment == PlatformView.SelectedIndex)
            {
                return;
            }

            // SelectedSegment is updated before SendValueChanged, so listeners see the new index.
            VirtualView.SelectedSegment = PlatformView.SelectedIndex;
            VirtualView.SendValueChanged();
        }
    }
}
