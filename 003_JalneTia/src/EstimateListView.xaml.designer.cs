namespace JalneTia;

public partial class EstimateListView : MauiView<EstimateListViewModel>
{
    public static readonly string[] ResizableListItemPropertyNames =
        [
            nameof(EstimateListItemViewModel.EstimateNumber),
            nameof(EstimateListItemViewModel.CustomerAndCustomerLocationCaption),
            nameof(EstimateListItemViewModel.Description),
            nameof(EstimateListItemViewModel.LastEmailStatus),
            nameof(EstimateListItemViewModel.Total),
        ];
}
