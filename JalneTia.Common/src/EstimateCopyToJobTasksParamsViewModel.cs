namespace JalneTia;

/// <summary>
/// Picks the quote whose tasks are copied to the job; validation and binding come from the base class.
/// </summary>
public class EstimateCopyToJobTasksParamsViewModel
    : ValidationObjectViewModel<EstimateCopyToJobTasksParams>
{

}
