/*
 * Declares the four list item property names as a shared static array.
 */
namespace JalneTia;

public partial class SupplierListView : MauiView<SupplierListViewModel>
{
    public static readonly string[] ResizableListItemPropertyNames = new[] { "SupplierName", "Contact", "FormattedPhysicalAddress", "PhoneNumber" };
}
