/*
 * Lists the schedule items that await the user's response, in one section with a header, and draws
 * each row as a ScheduleListStatusView. Every constructor builds the section through Init. The
 * items only arrive when Bind attaches the view model's UnconfirmedScheduleItems. Tapping a row
 * opens the item through that view model's EditScheduleItem.
 */
using System;
using Android.Content;
using Android.Util;
using JalneTia.Common.Entities;
using JalneTia.Common.Localization;

namespace JalneTia
{
    public class SchedulerInboxView : TableView
    {
        private TableViewListSection _pendingSection;
        private SchedulerViewModel _viewModel;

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
            Sections = new TableViewSectionCollection()
            {
                CreatePendingSection()
            };
        }

        private TableViewListSection CreatePendingSection()
        {
            _pendingSection = new TableViewListSection(Context, true)
            {
                IsHeaderVisible = true,
                HeaderText = AppStrings.ScheduleViewPendingYourResponse
            };
            // Every item gets the same row view type, whatever its data.
            _pendingSection.GetItemViewType += (s,e) =>
            {
                e.ViewType = typeof (ScheduleListStatusView);
            };
            // The handler reads _viewModel, which only Bind sets. Rows exist only once Bind has
            // supplied ItemsSource.
            _pendingSection.ItemClick += (s, e) =>
            {
                var scheduleItem = (ScheduleItemEntity) e.Item;
                _viewModel.EditScheduleItem(scheduleItem);
            };
            return _pendingSection;
        }

        public void Bind(SchedulerViewModel viewModel)
        {
            _viewModel = viewModel;
            // The binding is added to _pendingSection, which every constructor has already created
            // through Init.
            _pendingSection.Bindings.Add("ItemsSource", viewModel, nameof(viewModel.UnconfirmedScheduleItems));
        }
    }
}
