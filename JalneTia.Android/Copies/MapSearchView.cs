/*
 * Shows a searchable pick list that mixes staff members, jobs and addresses, building a row view
 * that matches each item's runtime type and turning a tap on a row into a completed selection.
 * OnGetItemView creates a view only when none is supplied and attaches one click handler at
 * creation. On every call it records in itemsByView which item the row now shows, so the handler
 * reads the current item rather than the one the view was built for. On tablets the constructor
 * appends a Done button to the toolbar's right views. On every device, if the first left toolbar
 * view is a ToolBarButton, tapping it dismisses the popover.
 */
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Widget;
using AndroidX.Core.Content;
using Mellatra.Client.Framework;
using JalneTia.Framework.Controls;
using JalneTia.Resources;
using View = Android.Views.View;

namespace JalneTia
{
	public class MapSearchView : SearchableSelectItemView<object>
	{
        /// <summary>
        /// Maps each row view to the item it currently displays; when a view is reused, its entry
        /// is overwritten.
        /// </summary>
        readonly Dictionary<View, object> itemsByView = new Dictionary<View, object>();
        #region Constructors

        public MapSearchView(MainActivity mainActivity, SearchableSelectItemViewModel<object> viewModel) : base(mainActivity, viewModel)
		{
            if (DeviceType == Framework.DeviceType.Tablet)
            {
                // Copies any existing right views, or starts from an empty list when the toolbar
                // or its right views are null, so the Done button is added to them rather than
                // replacing them.
                var toolBarRightViews = ToolBar?.RightViews?.ToList() ?? new List<View>();
                toolBarRightViews.Add(new ToolBarButton(Context, SystemButtonType.Done, AppStrings.Done, () => ViewModel.DismissModalView()));

                ToolBar.RightViews = toolBarRightViews;
            }

            var leftButton = ToolBar.LeftViews.FirstOrDefault() as ToolBarButton;
            if (leftButton != null)
                leftButton.Click += (s, e) => { ViewModel.DismissPopover(true); };
		}

	    protected override void OnGetItemView(GetListItemEventArgs e)
        {
            if (e.View == null)
            {
                // An item of any other type gets no view here, so e.View stays null and neither a
                // handler nor a map entry is added.
                switch (e.Item)
                {
                    case StaffMemberEntity staffMember:

                        e.View = CreateStaffMemberElementView(staffMember);
                        break;

                    case JobEntity job:

                        e.View = CreateJobElementView(job);
                        break;

                    case GeoAddress address:

                        e.View = CreateAddressElementView(address);
                        break;
                }

                // The handler is added once, when the view is created.
                if (e.View != null)
                {
                    var view = e.View;
                    // The item is looked up at click time through the captured view, so the row
                    // selects whatever item was last recorded for it.
                    view.Click += (s, ev) => ViewModel.SelectItemCompleted(false, itemsByView[view]);
                }
            }

            // Each call records the item the view now stands for, so a reused view selects its current item.
            if (e.View != null)
                itemsByView[e.View] = e.Item;
        }

        JobListItemView CreateJobElementView(JobEntity job)
	    {
	        return new JobListItemView(Context)
	            {
                    Job = job,
	                LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.Job_Icon_Black)
	            };
	    }

        StaffMemberListItemView CreateStaffMemberElementView(StaffMemberEntity staffMember)
	    {
	        return new StaffMemberListItemView(Context)
	            {
	                StaffMember = staffMember,
                    LeftAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.Staff_Icon_Black),
                    IsEnabled = true,
	            };
	    }

        LabelImage CreateAddressElementView(GeoAddress address)
        {
            var image = BitmapFactory.DecodeResource(Resources, Resource.Drawable.AddressListItem);

            return new LabelImage(Context)
                .Action(x =>
                        {
                            x.Caption = address.FormattedAddress;
                            x.Image = image;
                            x.SetTextDipSize(15f).SetTextColor(Color.Black);
                        });
        }

        #endregion
    }
}
