/*
 * Groups the country, industry, trial-source and test-group lists used during sign-up. The
 * constructor starts each one empty so callers can add to them without null checks.
 */
using System.Collections.Generic;

namespace Mellatra
{
    public class SignUpData
    {
        public List<JalneTia.Country> SignupCountries { get; set; }
        public List<JalneTia.Industry> Industries { get; set; }
        public List<JalneTia.TrialSource> TrialSources { get; set; }
        public List<JalneTia.TestGroup> PossibleTestifyTests { get; set; }

        public SignUpData()
        {
            SignupCountries = new();
            Industries = new();
            TrialSources = new();
            PossibleTestifyTests = new();
        }
    }
}
