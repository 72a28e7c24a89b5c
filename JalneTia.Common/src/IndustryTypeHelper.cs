/*
 * Guesses a user's industry by matching sign-up industry keywords against the company name, then
 * against the staff member's email. Industries and keywords both come from
 * SignUpHelper.GetSignUpData. Keywords are flattened across all industries, sorted longest first
 * and cached in a static list. GetIndustryBasedOnUserInformation is the entry point and hands each
 * text to GetMatchingIndustryTypeFromKeyword, which maps the first matching keyword's IndustryId
 * back to the caller's industry list.
 */
using JalneTia.Common.Framework.Helpers;

namespace JalneTia
{
    public class IndustryTypeHelper
    {
        /// <summary>
        /// Static, so it is shared by all callers; once filled with a non-empty result it is reused
        /// for the rest of the process.
        /// </summary>
        static List<IndustryKeyword> _industryKeywords;

        public static async Task<List<Industry>> GetIndustryTypes()
        {
            var industries = (await SignUpHelper.GetSignUpData())?.Industries;

            return industries?
                .OrderBy(industry => industry.SortOrder).ToList();
        }

        public static async Task<List<IndustryKeyword>> GetIndustryKeywords()
        {
          
            // An empty cached list counts as missing, so a load that produced no keywords is
            // fetched again on the next call.
            if (_industryKeywords != null && _industryKeywords.Any())
                return _industryKeywords;

            var signUpData = await SignUpHelper.GetSignUpData();
             
            _industryKeywords = signUpData?.Industries?
                .SelectMany(s => s.Keywords)
                .OrderByDescending(keyWord => keyWord.Keyword.Length).ToList();

            return _industryKeywords;
        }

        public static async Task<Industry> GetIndustryBasedOnUserInformation(List<Industry> industryTypes)
        {
            var startupData = AppContext.Current.StartUpDataHelper.StartupData;

            if (startupData == null)
                return null;

            var companyName = startupData.SystemOptions?.CompanyName;

            // The company name takes priority; the email is only tried when the name is empty or
            // matches no keyword.
            if (!string.IsNullOrEmpty(companyName))
            {
                var industry = await GetMatchingIndustryTypeFromKeyword(companyName, industryTypes);

                if (industry != null)
                    return industry;
            }

            var email = AppContext.Current.StaffMember?.Email;
            
            if (string.IsNullOrEmpty(email))
                return null;

            return await GetMatchingIndustryTypeFromKeyword(email, industryTypes);
        }


        public static async Task<Industry> GetMatchingIndustryTypeFromKeyword(string textToFindMatchingIndustry, List<Industry> industryTypes)
        {
            var industryKeywords = await GetIndustryKeywords();

            // Case-insensitive substring test; the first hit in the length-sorted list decides the
            // result.
            var guessedIndustryKeyword = industryKeywords?.FirstOrDefault(industryKeyword =>
                textToFindMatchingIndustry.ToLower().Contains(industryKeyword.Keyword.ToLower()));

            if (guessedIndustryKeyword == null)
                return null;

            // Returns null when the keyword's industry is not in the supplied list.
            return industryTypes.FirstOrDefault(i => i.Id == guessedIndustryKeyword.IndustryId);
        }
    }
}
