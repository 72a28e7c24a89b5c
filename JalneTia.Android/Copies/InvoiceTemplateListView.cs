/*
 * Lists invoice templates, with a page title made from ItemTemplates and the type name of
 * InvoiceTemplateEntity.
 */
namespace JalneTia
{
    public class InvoiceTemplateListView : ItemTemplateListView<InvoiceTemplateListViewModel, InvoiceTemplateEntity, InvoiceEntity, InvoiceTemplateDetailData>
    {
		protected override string PageTitle => string.Format(AppStrings.ItemTemplates, TemplateHelpers.TemplateType(typeof(InvoiceTemplateEntity)));

		public InvoiceTemplateListView(MainActivity mainActivity, InvoiceTemplateListViewModel viewModel) : base(mainActivity, viewModel)
        {
        }
    }
}
