using JalneTia.Common.Models;

namespace JalneTia;

public partial class PriceListView : MauiView<PriceListViewModel>
{
}
