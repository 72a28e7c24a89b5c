/*
 * Loads the countries offered at sign-up off the calling thread, taking them from the sign-up
 * data.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Mellatra;

namespace JalneTia.Common.Framework.Helpers
{
    public static class CountryHelper
    {
        /// <summary>
        /// Task.Run moves the whole lookup onto the thread pool, so callers never run the sign-up
        /// fetch on their own thread.
        /// </summary>
        public static Task<IEnumerable<Country>> GetCountriesAndState() => Task.Run(GetCountriesAndStateInternal);

        private static async Task<IEnumerable<Country>> GetCountriesAndStateInternal()
        {
            var signUpData = await SignUpHelper.GetSignUpData();

            // A null sign-up result yields a null list instead of throwing.
            return signUpData?.SignupCountries;
        }
    }
}
