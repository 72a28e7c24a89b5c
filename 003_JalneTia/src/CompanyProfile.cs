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
}
