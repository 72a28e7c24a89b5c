/*
 * Supplies the CompanyInfo through a single read-only property.
 */
namespace JalneTia.Common.Application;

using Company.Models;

public interface ICompanyInfoProvider
{
	CompanyInfo CompanyInfo { get; }
}
