/*
 * Shows the list of estimate templates through the generic item-template list view, titling the
 * page by formatting the estimate template type's name into a shared string.
 */
namespace JalneTia
{
    public class EstimateTemplateListView : ItemTemplateListView<EstimateTemplateListViewModel, EstimateTemplateEntity, EstimateEntity, EstimateTemplateDetailData>
  {
    protected override string PageTitle
    {
      get
      {
        return string.Format(AppStrings.ItemTemplates, (object) TemplateHelpers.TemplateType(typeof (EstimateTemplateEntity)));
      }
    }

    public EstimateTemplateListView(MainActivity mainActivity, EstimateTemplateListViewModel viewModel)
      : base(mainActivity, viewModel)
    {
    }
  }
}
