namespace JalneTia;

/// <summary>
/// Loads a staff member for the detail screen and creates new staff members, both through the
/// default domain context.
/// </summary>
public static class StaffMemberDetailController
{
    /// <summary>
    /// Loads the member with their role, billing rate and preferences into the default context;
    /// null when the request failed.
    /// </summary>
    public static async Task<StaffMemberDetailData> LoadStaffMemberDetailData(Guid staffMemberId)
    {
        var staffMemberDetailData = await StaffMemberRequests.LoadStaffMemberDetailData(staffMemberId);
        staffMemberDetailData?.AttachToDomainContext(MellatraDomainContext.Default);
        return staffMemberDetailData;
    }

    /// <summary>
    /// A new staff member added to the default context, on the basic role and the default billing
    /// rate, highlighted in the first palette colour no active member uses yet.
    /// </summary>
    public static StaffMemberEntity CreateNewStaffMemberEntity()
    {
        var usedColours = MellatraDomainContext.Default.CompanyStaffMembers.Where(sm => !sm.IsArchived).Select(sm => sm.HighlightColourAsInt).ToList();
        var palette = AvatarHelper.GetAllSelectableAvatarColor();
        var colour = palette.FirstOrDefault(c => !usedColours.Contains(c.ColorAsInt)) ?? palette.First();

        var staffMember = new StaffMemberEntity
        {
            Id = Guid.NewGuid(),
            RoleId = (int)Role.Basic,
            WorkTypeId = AppContext.Current.SystemOptions.DefaultWorkTypeId,
            Type = StaffMemberType.StaffMember,
            HighlightColourAsInt = colour.ColorAsInt,
            CreatedOn = AppContext.Current.GetNow(),
            CreatedBy = AppContext.Current.StaffMember.FullName
        };
        MellatraDomainContext.Default.StaffMembers.Add(staffMember);
        return staffMember;
    }
}
