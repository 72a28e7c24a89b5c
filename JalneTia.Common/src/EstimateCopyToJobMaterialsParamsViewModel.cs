namespace JalneTia;

/// <summary>
/// Picks the quote whose materials are copied to the job; validation and binding come from the base class.
/// </summary>
public class EstimateCopyToJobMaterialsParamsViewModel
    : ValidationObjectViewModel<EstimateCopyToJobMaterialsParams>
{

}
