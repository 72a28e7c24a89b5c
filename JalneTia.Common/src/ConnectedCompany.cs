/*
 * Pairs a connected company's id with its display name.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace JalneTia;

public class ConnectedCompany
{
    #region Properties
    public Guid CompanyId { get; set; }
    public string CompanyName { get; set; }
    #endregion
}
