namespace JalneTia;

public partial class EstimateListView : MauiView<EstimateListViewModel>
{
    /// <summary>
    /// Entity property names of the list item fields that the user can resize.
    /// </summary>
    public static readonly string[] ResizableListItemPropertyNames =
        [
            nameof(EstimateEntity.EstimateNumber),
            nameof(EstimateEntity.CustomerAndCustomerLocationCaption),
            nameof(EstimateEntity.Description),
            nameof(EstimateEntity.LastEmailStatus),
            nameof(EstimateEntity.Total),
        ];
}
