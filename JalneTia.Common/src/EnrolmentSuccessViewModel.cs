/*
 * Shows a success message built from the mobile number. On continue, it closes itself without
 * animation and then invokes the supplied callback, if there is one.
 */
namespace JalneTia;
public class EnrolmentSuccessViewModel: ViewModel
{
    private string _mobileNumber;

    private Action _callback;

    public string SuccessMessage => string.Format(AppStrings.SuccessDescriptionText, _mobileNumber);
   
    public EnrolmentSuccessViewModel(IWorkspace workspace, string mobileNumber, Action callback) : base(workspace)
    {
        _mobileNumber = mobileNumber;
        _callback = callback;
    }

    public async void  ContinueWithLogin()
    {
        await CloseViewAsync(TransitionAnimation.None);
        _callback?.Invoke();
    }
}
