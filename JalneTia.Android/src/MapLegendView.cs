/*
 * Shows the map legend in a popover. The toolbar's title is AppStrings.MapLegend, and its Done
 * button dismisses the popover. Content is inflated from the LegendView layout, and entries are
 * added to it in order: staff member, address, then one per active job status. Each entry is a
 * LabelImage that pairs a scaled map symbol with a caption. BuildLegendView sets the device
 * density and the pixel symbol size before calling the label builders, which depend on both.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls;
using JalneTia.Views.Map;

namespace JalneTia
{
	public class MapLegendView : ToolBarContentView<MapLegendViewModel>
	{
		/// <summary>
		/// Caption text size in dp, shared by every legend entry.
		/// </summary>
		const float LegentFontSizeDip = 18;

		#region Fields

        float _deviceDensity;
        /// <summary>
        /// Holds dp values until BuildLegendView converts it to whole pixels.
        /// </summary>
        SizeF _legendSymbolSize = new SizeF(25f, 25f);

		#endregion

		#region Constructors

        public MapLegendView(MainActivity mainActivity, MapLegendViewModel viewModel) : base(mainActivity, viewModel)
		{

		}

		#endregion

		#region Methods

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			toolBar.RequireTitleAdjusting = true;
			toolBar.Title = AppStrings.MapLegend;
			var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.DismissPopover(true));
            toolBar.RightView = doneButton;
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
            contentHolder.SetContentView(Resource.Layout.LegendView);
		    BuildLegendView();
		}

        void BuildLegendView()
        {
            _deviceDensity = MainActivity.Resources.DisplayMetrics.Density;
            // Converts the 25 dp symbol size to pixels with truncation; at density 2.75 that gives
            // 68 px square. A second call would scale the already converted value again.
            _legendSymbolSize = new SizeF((int)(_legendSymbolSize.Width * _deviceDensity), (int)(_legendSymbolSize.Height * _deviceDensity));

            var linearLayout = InitializeLayout();
            var jobViews = CreateJobLabels();

            linearLayout.AddView(CreateStaffMemberLabel());
            linearLayout.AddView(CreateAddressLabel());
		    jobViews.ForEach(x => linearLayout.AddView(x));
        }

        LinearLayout InitializeLayout()
        {
            var linearLayout = FindViewById<LinearLayout>(Resource.Id.LinearLayout1);
            linearLayout.SetBackgroundColor(Color.White);
            SetBackgroundColor(Color.White);

            return linearLayout;
        }

	    View CreateStaffMemberLabel()
        {
            // The symbol is drawn at twice the density and then scaled to the legend symbol size.
            var image = MapSymbols.GetStaffMemberSymbol(null, false, _deviceDensity*2).ScaleBitmap(_legendSymbolSize);

            return new LabelImage(Context)
				.Action(x =>
						{
                            x.Caption = ViewModel.IsSoleTrader ? AppStrings.CurrentLocation : AppStrings.StaffMember;
                            x.Image = image;
                            x.SetTextDipSize(LegentFontSizeDip).SetTextColor(Color.Black);
						});
        }

        LabelImage CreateAddressLabel()
        {
            var image = MapSymbols.GetAddressSymbol(null, false, _deviceDensity*2).ScaleBitmap(_legendSymbolSize);

            return new LabelImage(Context)
                .Action(x =>
                        {
                            x.Caption = AppStrings.Address;
                            x.Image = image;
                            x.SetTextDipSize(LegentFontSizeDip).SetTextColor(Color.Black);
                        });
        }

	    List<View> CreateJobLabels()
        {
            var jobViews = new List<View>();

            // Entries follow the order of ActiveJobStatuses, and each status's highlight colour is
            // passed to GetJobSymbol for its symbol.
            foreach (var status in MellatraDomainContext.Default.ActiveJobStatuses)
            {
                var description = string.Format(AppStrings.MapKeyJobType, status.Description);
                var image = MapSymbols.GetJobSymbol(status.HighlightColourAsInt, null, false, _deviceDensity * 2).ScaleBitmap(_legendSymbolSize);

	            var view = new LabelImage(Context)
	                .Action(x =>
	                {
	                    x.Caption = description;
	                    x.Image = image;
	                    x.SetTextDipSize(LegentFontSizeDip).SetTextColor(Color.Black);
	                });

				jobViews.Add(view);
            }
	        return jobViews;
        }

        #endregion
    }
}
