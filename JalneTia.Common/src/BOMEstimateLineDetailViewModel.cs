/*
 * Drives the detail screen for an estimate line built from a bill of materials. It shows a hint
 * when the line has no BOM lines, opens a BOM picker that writes its choice back onto the line,
 * and opens an editor for a single BOM line.
 */
using System.Linq;
using Mellatra.Core;

namespace JalneTia;

public class BOMEstimateLineDetailViewModel
    : EstimateLineDetailBaseViewModel
{
    public bool IsNoItemsHintVisible
    {
        // True when EstimateLine is null, its EstimateBOMLines is null, or the collection is
        // empty. For example, a null EstimateLine makes the chain give null, which ?? turns into
        // false, so the hint shows.
        get => !(EstimateLine?.EstimateBOMLines?.Any() ?? false);
    }

    // ------------------------------------------------------------

    public BOMEstimateLineDetailViewModel(IWorkspace workspace) : base(workspace)
    {
    }

    // ------------------------------------------------------------

    public void SelectBOM()
    {
        var ctrl = new SelectBOMViewModel(CurrentWorkspace);
        // The picker starts from the line's current BOM. The callback replaces EstimateLine.BOM
        // with the chosen one, and EstimateLine must not be null here.
        ctrl.BeginSelectBOM(this.EstimateLine.BOM, true, (bom) => { this.EstimateLine.BOM = bom; });
    }

    // ------------------------------------------------------------

    public void EditEstimateBOMLine(EstimateBOMLineEntity estimateBOMLine)
    {
        var editEstimateBOMLineDetailVM = new EstimateBOMLineDetailViewModel(CurrentWorkspace);
        editEstimateBOMLineDetailVM.Edit(estimateBOMLine);
    }
}
