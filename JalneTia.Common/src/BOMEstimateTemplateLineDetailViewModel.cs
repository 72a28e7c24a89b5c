namespace JalneTia
{
    /// <summary>
    /// Bill-of-materials line editor of a quote template: the chosen BOM fills the line's
    /// component lines.
    /// </summary>
    public class BOMEstimateTemplateLineDetailViewModel : EstimateTemplateLineDetailViewModel
    {
        public bool IsNoItemsHintVisible => !(EstimateTemplateLine?.EstimateTemplateBOMLines?.Any() ?? false);

        public BOMEstimateTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void SelectBOM()
        {
            new SelectBOMViewModel(CurrentWorkspace).BeginSelectBOM(EstimateTemplateLine.BOM, true, bom =>
            {
                EstimateTemplateLine.BOM = bom;
                RaisePropertyChanged(nameof(IsNoItemsHintVisible));
            });
        }
    }
}
