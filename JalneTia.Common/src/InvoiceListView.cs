/*
 * Supplies the bindings an invoice list row uses to show an InvoiceEntity's id, number, customer
 * caption, email status, description, total and status badge.
 */
namespace JalneTia;

public partial class InvoiceListView : MauiView<InvoiceListViewModel>
{
	/// <summary>
	/// Bindings of an invoice row in the list
	/// </summary>
	static class InvoiceItemBindings
	{
		/// <summary>
		/// Each property is expression-bodied, so every read builds a new Binding. Using nameof
		/// keeps each path in step with the InvoiceEntity property name.
		/// </summary>
		public static Microsoft.Maui.Controls.Binding Id => new(nameof(InvoiceEntity.Id));
		public static Microsoft.Maui.Controls.Binding InvoiceNumber => new(nameof(InvoiceEntity.InvoiceNumber));
		public static Microsoft.Maui.Controls.Binding CustomerAndCustomerLocationCaption => new(nameof(InvoiceEntity.CustomerAndCustomerLocationCaption));
		public static Microsoft.Maui.Controls.Binding LastEmailStatus => new(nameof(InvoiceEntity.LastEmailStatus));
		public static Microsoft.Maui.Controls.Binding Description => new(nameof(InvoiceEntity.Description));
		public static Microsoft.Maui.Controls.Binding Total => new(nameof(InvoiceEntity.Total));
		public static Microsoft.Maui.Controls.Binding StatusBadge => new(nameof(InvoiceEntity.StatusBadge));
	}
}
