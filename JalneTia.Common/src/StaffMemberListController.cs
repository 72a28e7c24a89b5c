namespace JalneTia;

/// <summary>
/// Loads the company's staff list into the default domain context, which the staff screens read.
/// </summary>
public static class StaffMemberListController
{
    /// <summary>
    /// Null when the request failed; the context then keeps what it held.
    /// </summary>
    public static async Task<StaffMemberListData> LoadStaffMemberListData()
    {
        var staffMemberListData = await StaffMemberRequests.GetStaffMembersList();
        staffMemberListData?.AttachToDomainContext(MellatraDomainContext.Default);
        return staffMemberListData;
    }
}
