/*
 * Exposes validation errors as a get-only ICollection of ValidationResult.
 */
using System.Collections.Generic;

namespace JalneTia
{
	public interface IValidationResultInfo
	{
		ICollection<ValidationResult> ValidationErrors
		{
			get;
		}

	}
}
