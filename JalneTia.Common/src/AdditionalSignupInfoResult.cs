/*
 * A signup result that also carries a map from feature key to an enabled flag.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class AdditionalSignupInfoResult : SignupResult
    {
        public Dictionary<string, bool> EnabledFeatures { get; set; }
    }
}
