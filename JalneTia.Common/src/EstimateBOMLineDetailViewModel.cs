/*
 * Edits one estimate BOM line on a pushed page. The amount label follows the parent estimate's tax
 * calculation method. Edit shows the page, and Done closes it only when the line passes
 * validation. The dismiss hook applies the same validation to lines that were added or changed.
 */
namespace JalneTia;

public class EstimateBOMLineDetailViewModel
    : ViewModel, IEstimateBomLineDetail
{
    private EstimateBOMLineEntity _estimateBOMLine;
    public EstimateBOMLineEntity EstimateBOMLine
    {
        get => _estimateBOMLine;
        private set => SetProperty(ref _estimateBOMLine, value);
    }

    public string AmountLabelText
    {
        get
        {
            // A null entity, a null estimate or an unmatched method id all fall through to the
            // generic Amount label.
            switch (_estimateBOMLine?.Estimate?.TaxCalculationMethodId)
            {
                case (int)TaxCalculationMethod.NoTaxIdNoTax: return AppStrings.AmountNoTax;
                case (int)TaxCalculationMethod.TaxIdExclusive: return AppStrings.AmountTaxExclusive;
                case (int)TaxCalculationMethod.TaxIdInclusive: return AppStrings.AmountTaxInclusive;
            }

            return AppStrings.Amount;
        }
    }

    public EstimateBOMLineDetailViewModel(IWorkspace workspace) : base(workspace)
    {
    }

    public void Edit(EstimateBOMLineEntity estimateBOMLine)
    {
        this.EstimateBOMLine = estimateBOMLine;

        // The entity is assigned before the view is pushed, so the page binds to the new line.
        this.PushViewOnToWorkspace(TransitionAnimation.Slide);
    }

    public void Done()
    {
        // A failed validation leaves the page open so the user can correct the line.
        if (!Validator.Validate(EstimateBOMLine))
        {
            return;
        }

        this.PopViewFromWorkspace(TransitionAnimation.Slide);
    }

    protected override bool OnDismissViewRequested(object requestor)
    {
        // Dismissal is allowed at once for lines that are neither added nor modified. Otherwise
        // the line must validate, and a false result keeps the view.
        return !EstimateBOMLine.IsAddedOrModified || Validator.Validate(EstimateBOMLine);
    }
}
