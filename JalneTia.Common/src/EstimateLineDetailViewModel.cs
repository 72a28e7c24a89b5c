namespace JalneTia
{
    /// <summary>
    /// Editor for a saved quote line of any kind; a line still being added opens the editor for
    /// its cost type instead (1 product, 2 labour, 3 misc, 4 BOM).
    /// </summary>
    public class EstimateLineDetailViewModel : EstimateLineDetailBaseViewModel
    {
        public EstimateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public override void Edit(EstimateLineEntity estimateLine, bool isPopPending, EstimateLineDetailCallback callback = null)
        {
            if (estimateLine.EntityState == EntityState.Added && estimateLine.CostType >= 1 && estimateLine.CostType <= 4)
            {
                EstimateDetailFactory.CreateLineInstance(Workspace, estimateLine.CostType).Edit(estimateLine, isPopPending, callback);
                return;
            }

            base.Edit(estimateLine, isPopPending, callback);
        }

        public void Delete()
        {
            RemoveLine();
            Close(true, false);
        }

        public void EditEstimateBOMLine(EstimateBOMLineEntity estimateBOMLine)
        {
            EstimateDetailFactory.CreateBomLineInstance(CurrentWorkspace).Edit(estimateBOMLine);
        }
    }
}
