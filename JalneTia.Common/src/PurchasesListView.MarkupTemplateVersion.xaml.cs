/*
 * Builds the row template for a purchase-order list in C# markup, using typed bindings against
 * PurchaseOrderEntity as each row's binding context. Each row is a Grid with four star-height rows
 * and two columns. The star-width left column shows order number, supplier and description. The
 * auto-width right column shows total and status. A fourth-row label is visible only while
 * IsSentToSupplier is true. A tap recognizer passes the whole entity as its command parameter, and
 * the grid's ClassId carries the entity's Id.
 */
using CommunityToolkit.Maui.Markup;

using Mellatra.Features.Models;

using JalneTia.Components.Label;
using JalneTia.Models;

namespace JalneTia;

public partial class PurchasesListView
{
	/// <summary>
	/// The DataTemplate runs this lambda for each item it creates, so no Grid or label is shared
	/// between rows. The supplier binding alone gets no setter, so it cannot write a value back to
	/// the entity.
	/// </summary>
	static DataTemplate CreatePurchaseOrderItemTemplate() => new(() => new Grid
	{
		Padding = new Thickness(15, 10, 15, 10),
		RowDefinitions = new RowDefinitionCollection(new[]
		{
			new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
			new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
			new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
			new RowDefinition { Height = new GridLength(1, GridUnitType.Star) },
		}),
		ColumnDefinitions = new ColumnDefinitionCollection(new[]
		{
			new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
			new ColumnDefinition { Width = GridLength.Auto },
		}),
		GestureRecognizers =
		{
			new TapGestureRecognizer()
				.Bind(TapGestureRecognizer.CommandParameterProperty,
					static (PurchaseOrderEntity p) => p),
		},
		Children =
		{
			new TLabel()
				.Bind(TLabel.TextProperty,
					static (PurchaseOrderEntity p) => p.PurchaseOrderNumber,
					static (PurchaseOrderEntity p, string value) => p.PurchaseOrderNumber = value)
				.Row(0).Column(0),
			new TLabel()
				.Bind(TLabel.TextProperty,
					static (PurchaseOrderEntity p) => p.SupplierName)
				.Row(1).Column(0),
			new TLabel()
				.Bind(TLabel.TextProperty,
					static (PurchaseOrderEntity p) => p.Description,
					static (PurchaseOrderEntity p, string value) => p.Description = value)
				.Row(2).Column(0),
			new TLabel()
				.Bind(TLabel.TextProperty,
					static (PurchaseOrderEntity p) => p.Total,
					static (PurchaseOrderEntity p, decimal value) => p.Total = value)
				.Row(0).Column(1),
			new TLabel()
				.Bind(TLabel.TextProperty,
					static (PurchaseOrderEntity p) => p.Status,
					static (PurchaseOrderEntity p, int value) => p.Status = value)
				.Row(1).Column(1),
			new TLabel()
				.Bind(VisualElement.IsVisibleProperty,
					static (PurchaseOrderEntity p) => p.IsSentToSupplier,
					static (PurchaseOrderEntity p, bool value) => p.IsSentToSupplier = value)
				.Row(3).Column(0),
		},
	}
	.Bind(Element.ClassIdProperty,
		static (PurchaseOrderEntity p) => p.Id,
		static (PurchaseOrderEntity p, Guid value) => p.Id = value));
}
