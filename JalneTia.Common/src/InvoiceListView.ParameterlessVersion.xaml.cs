/*
 * Builds the invoice list page from its XAML and exposes a static array of five list-item property
 * names.
 */
using System.ComponentModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls.Shapes;
using Mellatra.Model;
using JalneTia;
using JalneTia.SourceGenerators;
using JalneTia.Common.ShimModels;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls.Internals;
namespace JalneTia;

public partial class InvoiceListView  : 
	MauiView<InvoiceListViewModel>
{
	public InvoiceListView ()
	{
		// Creates the XAML-declared controls; named elements stay unset until this call.
		InitializeComponent();
	}



	/// <summary>
	/// Only the nameof entries track renames; the three plain strings go unchecked.
	/// </summary>
	public static readonly string[] ResizableListItemPropertyNames = { nameof(InvoiceViewModel.InvoiceNumber), "CustomerAndCustomerLocationCaption", nameof(InvoiceViewModel.Description), "LastEmailStatus", "Total" };
}
