/*
 * Search results screen whose rows can be staff members, jobs or addresses, each drawn with its
 * own row view and icon. The constructor adds a Done button on phones that dismisses the modal
 * view, and makes the first left toolbar button, if there is one, dismiss the popover.
 * OnGetItemView creates rows and wires their clicks. OnBindItemView records in itemsByView the
 * item each row view currently shows. A click looks the item up in that map, so a reused row
 * reports the item it now shows to SelectItemCompleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.Widget;

using AndroidX.Core.Content;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;


using JalneTia.Framework.Controls;
using JalneTia.Framework.Extensions;

namespace JalneTia
{
	public class MapSearchView : SearchableSelectItemView<Object>
	{
		/// <summary>
		/// Keyed by row view; a rebind overwrites the entry, so each view maps to the item it was
		/// bound to last.
		/// </summary>
		private readonly Dictionary<Android.Views.View, object> itemsByView = new Dictionary<Android.Views.View, object>();

		public MapSearchView(MainActivity mainActivity, SearchableSelectItemViewModel<Object> viewModel) : base(mainActivity, viewModel)
		{
			if (this.DeviceType == DeviceType.Phone)
			{
				// Any existing right-side views are kept and Done is appended after them; with no
				// right views the list starts empty.
				var rightViews = this.ToolBar?.RightViews?.ToList() ?? new List<Android.Views.View>();
				rightViews.Add(new ToolBarButton(this.Context, SystemButtonType.Done, AppStrings.Done, () => ViewModel.DismissModalView(TransitionAnimation.Slide)));
				this.ToolBar!.RightViews = rightViews;
			}

			var leftButton = this.ToolBar!.LeftViews.FirstOrDefault() as ToolBarButton;
			if (leftButton is not null)
			{
				leftButton.Click += (s, e) => ViewModel.DismissPopover(true);
			}
		}

		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			if (e.View == null)
			{
				// Items of any other type get no view here, and so no click handler.
				switch (e.Item)
				{
					case StaffMemberEntity staffMember:
						e.View = this.CreateStaffMemberElementView(staffMember);
						break;

					case JobEntity job:
						e.View = this.CreateJobElementView(job);
						break;

					case GeoAddress address:
						e.View = this.CreateAddressElementView(address);
						break;
				}
			}

			if (e.View != null)
			{
				// Picking any row completes the search with the item it was last bound to, whether
				// it is staff, a job or an address.
				var view = e.View;
				view.Click += (s, ev) => this.ViewModel.SelectItemCompleted(false, this.itemsByView[view]);
			}
		}

		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			base.OnBindItemView(e);
			// The list reuses a row for another item without asking for a new view.
			this.itemsByView[e.View] = e.Item;
			// Only address rows are refreshed in this method, because their caption is the only
			// field set from the item; staff and job row views are not updated here.
			if (e.View is LabelImage labelImage && e.Item is GeoAddress address)
			{
				labelImage.Caption = address.FormattedAddress;
			}
		}

		private JobListItemView CreateJobElementView(JobEntity job)
		{
			var jobView = new JobListItemView(this.Context);
			jobView.Job = job;
			jobView.LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.D_job);
			return jobView;
		}

		private StaffMemberListItemView CreateStaffMemberElementView(StaffMemberEntity staffMember)
		{
			var staffMemberView = new StaffMemberListItemView(this.Context);
			staffMemberView.StaffMember = staffMember;
			staffMemberView.LeftAccessoryImage = ContextCompat.GetDrawable(this.Context, Resource.Drawable.D_user);
			staffMemberView.IsEnabled = true;
			return staffMemberView;
		}

		LabelImage CreateAddressElementView(GeoAddress address)
		{
			// The marker bitmap is decoded again for every address row created.
			var image = BitmapFactory.DecodeResource(this.Resources, Resource.Drawable.D_addressmarker_maps);
			var labelImage = new LabelImage(this.Context);
			labelImage.Caption = address.FormattedAddress;
			labelImage.Image = image;
			labelImage.SetTextDipSize(15).SetTextColor(Color.Black);
			return labelImage;
		}
	}
}
