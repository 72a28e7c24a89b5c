/*
 * A validation view model for EstimateCopyToInvoiceParams that adds no members.
 */
namespace JalneTia;

public class EstimateCopyToInvoiceParamsViewModel
    : ValidationObjectViewModel<EstimateCopyToInvoiceParams>
{

}
