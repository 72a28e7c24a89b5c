/*
 * Lists estimate templates through the shared item template list screen, typed for estimate
 * templates, estimates and their detail data.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
	public class EstimateTemplateListView : ItemTemplateListView<EstimateTemplateListViewModel, EstimateTemplateEntity, EstimateEntity, EstimateTemplateDetailData>
	{
		protected override string PageTitle
		{
			// The title is the ItemTemplates format string, filled with the template type name for
			// EstimateTemplateEntity.
			get { return String.Format(AppStrings.ItemTemplates, TemplateHelpers.TemplateType(typeof(EstimateTemplateEntity))); }
		}
		
		public EstimateTemplateListView(MainActivity mainActivity, EstimateTemplateListViewModel viewModel) : base(mainActivity, viewModel)
		{
			
		}
	}
}
