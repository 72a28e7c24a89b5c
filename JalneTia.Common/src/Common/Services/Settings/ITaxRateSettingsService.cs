/*
 * One parameterless void method that adds a new tax rate.
 */
namespace JalneTia.Common.Services.Settings;

public interface ITaxRateSettingsService
{
	void AddNewTaxRate();
}
