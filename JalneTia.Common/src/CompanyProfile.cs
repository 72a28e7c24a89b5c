using System;
using System.Diagnostics.CodeAnalysis;
using JalneTia.Common.Models;


namespace JalneTia;

/// <summary>
/// Defines the profile of a company.
/// </summary>
public class CompanyProfile
{
    #region Properties
    /// <summary>
    /// Gets / sets the CompanySize.
    /// </summary>
    public int CompanySize { get; set; }

    /// <summary>
    /// Gets / sets the IndustryId.
    /// </summary>
    public int? IndustryId { get; set; }

    /// <summary>
    /// Gets / sets the ImportanceOptionId.
    /// </summary>
    public int? ImportanceOptionId { get; set; }

    /// <summary>
    /// Gets / sets the ProblemOptionId.
    /// </summary>
    public int? ProblemOptionId { get; set; }

    /// <summary>
    /// Gets / sets the RoleOptionId.
    /// </summary>
    public int? RoleOptionId { get; set; }

    /// <summary>
    /// Gets / sets the HasFullTimeAdmin flag.
    /// </summary>
    public bool HasFullTimeAdmin { get; set; }

    /// <summary>
    /// Gets / sets the HasFullTimeBusinessManager flag.
    /// </summary>
    public bool HasFullTimeBusinessManager { get; set; }
    /// <summary>
    /// Gets / sets the GenderOptionId.
    /// </summary>
    public Guid? GenderOptionId { get; set; }
    /// <summary>
    /// Gets / sets the CompanySizeMode.
    /// </summary>
    public int? CompanySizeMode { get; set; }
    /// <summary>
    /// Country and industry name are carried beside the ids for display.
    /// </summary>
    public CountryInfo Country { get;  set; }
    public string IndustryName { get;  set; }
    #endregion

    #region Methods
    /// <summary>
    /// The sign-up company size step is still owed while the size or its mode was never given.
    /// </summary>
    public bool ShouldCompleteData()
    {
        return CompanySize <= 0 || CompanySizeMode.GetValueOrDefault() == (int)CompanySizeModeEnum.Unknown;
    }

    public CompanySizeModeEnum CalcCompanySizeMode(bool twoPlusOnTools)
    {
        return twoPlusOnTools ? CompanySizeModeEnum.Standard : CompanySizeModeEnum.SoleTrader;
    }

    public void UpdateCompanyProfile(int companySize, CompanySizeModeEnum companySizeMode)
    {
        CompanySize = companySize;
        CompanySizeMode = (int)companySizeMode;
    }

    /// <summary>
    /// A sole trader works alone: the company said so at sign-up and has no second active staff
    /// member since.
    /// </summary>
    public bool IsSoleTrader(IEnumerable<StaffMemberEntity> activeStaffMembers)
    {
        return CompanySizeMode == (int)CompanySizeModeEnum.SoleTrader && activeStaffMembers.Count() <= 1;
    }
    #endregion
}
