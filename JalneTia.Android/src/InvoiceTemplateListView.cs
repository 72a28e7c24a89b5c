/*
 * Lists invoice templates through the shared item template list, adding only a page title built
 * from AppStrings.ItemTemplates with the invoice template type name filled in.
 */
namespace JalneTia
{
    public class InvoiceTemplateListView : ItemTemplateListView<InvoiceTemplateListViewModel,
        InvoiceTemplateEntity, InvoiceEntity, InvoiceTemplateDetailData>
    {
        protected override string PageTitle
        {
            get
            {
                return string.Format(AppStrings.ItemTemplates, TemplateHelpers.TemplateType(typeof(InvoiceTemplateEntity)));
            }
        }

        public InvoiceTemplateListView(MainActivity mainActivity, InvoiceTemplateListViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }
    }
}
