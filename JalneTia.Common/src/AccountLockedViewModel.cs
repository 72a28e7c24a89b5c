/*
 * Holds the lockout time given at construction and formats it into the locked-out error message
 * its view shows.
 */
namespace JalneTia;

public class AccountLockedViewModel : ViewModel
{
    private int _lockoutTime;

    public string LockedOutErrorMessage => string.Format(AppStrings.DisabledVerificationMessage, _lockoutTime);

    public AccountLockedViewModel(IWorkspace workspace, int lockoutTime)
        : base(workspace)
    {
        _lockoutTime = lockoutTime;
    }
}
