/*
 * Outcome of a sign-up: a success flag plus any validation results.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class SignupResult
    {
        public bool Result { get; set; }
        public List<ValidationResult> ValidationResults { get; set; }
    }
}
