namespace JalneTia;

public static class RoleExtensions
{
    /// <summary>
    /// A staff member's RoleId as its Role; no role id reads as None.
    /// </summary>
    public static Role ToRole(this int? roleId)
    {
        return roleId.HasValue ? (Role)roleId.Value : Role.None;
    }
}
