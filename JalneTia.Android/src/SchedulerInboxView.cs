/*
 * Shows one list section of schedule items that are waiting for the user's response. Every
 * constructor runs Init, which builds that section and installs it as the table's only section.
 * Bind must be called afterwards: it supplies the view model that item clicks are forwarded to,
 * and it binds the section's items to UnconfirmedScheduleItems.
 */
using Android.Content;
using Android.Util;
using System;

namespace JalneTia
{
    public class SchedulerInboxView : TableView
    {
        #region fields

        private TableViewListSection _pendingSection;
        private SchedulerViewModel _viewModel;

        #endregion

        #region constructors

        public SchedulerInboxView(Context context) : base(context)
        {
            Init();
        }

        public SchedulerInboxView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        protected SchedulerInboxView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Init();
        }

        public SchedulerInboxView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        private void Init()
        {
            var tableViewSectionCollection = new TableViewSectionCollection
            {
                CreatePendingSection()
            };

            Sections = tableViewSectionCollection;
        }

        #endregion

        #region private methods

        private TableViewListSection CreatePendingSection()
        {
            // The section is kept in a field because Bind later attaches the items-source binding
            // to it.
            _pendingSection = new TableViewListSection(Context, true)
            {
                IsHeaderVisible = true,
                HeaderText = AppStrings.ScheduleViewPendingYourResponse
            };

            // Every row in this section uses ScheduleListStatusView, whatever the item.
            _pendingSection.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(ScheduleListStatusView);
            };

            // Each clicked item is cast to ScheduleItemEntity, so the bound source must hold only
            // that type. The handler also needs Bind to have set _viewModel before any click.
            _pendingSection.ItemClick += (s, e) =>
            {
                var item = (ScheduleItemEntity)e.Item;

                _viewModel.EditScheduleItem(item);
            };

            return _pendingSection;
        }

        #endregion

        #region public methods

        public void Bind(SchedulerViewModel viewModel)
        {
            _viewModel = viewModel;

            _pendingSection.LegacyBindings.Add("ItemsSource", viewModel, nameof(viewModel.UnconfirmedScheduleItems));
        }

        #endregion
    }
}
