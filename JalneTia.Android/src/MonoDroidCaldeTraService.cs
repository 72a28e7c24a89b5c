/*
 * Wraps the static CaldeTra SDK behind ICaldeTraService. Init starts the SDK with the configured
 * app key and sets a static flag. Every other public method returns without doing anything until
 * that flag is set. SetDimensions writes user properties under the string keys declared below, and
 * the two single-value setters update one of them. CancelRecording turns off multi-session
 * recording, cancels the current session and clears the flag, so Init must run again before
 * anything more is sent.
 */
using Com.CaldeTra;
using System;

namespace JalneTia
{
    public class MonoDroidCaldeTraService : ICaldeTraService
    {
        private const string CompanyId = "CompanyId";
        private const string CompanySize = "CompanySize";
        private const string IndustryId = "IndustryId";
        private const string CountryCode = "CountryCode";
        private const string IsAdmin = "IsAdmin";
        private const string TestGroup = "TestGroup";

        /// <summary>
        /// Static, so it is shared by every instance: Init on one instance enables all of them, and
        /// CancelRecording on any instance disables all of them.
        /// </summary>
        private static bool _isInitialised;

        public void Init()
        {
            if (_isInitialised)
            {
                return;
            }

            CaldeTra.StartWithKey(ConfigurationHelper.CaldetraAppKey);

            // Screen names then reach the SDK only through TagScreenName.
            CaldeTra.SetAutomaticScreenNameTagging(false);
            _isInitialised = true;
        }

        public void SetDimensions(Guid companyId, int companySize, int industryId, string countryCode, bool isAdmin, TestGroup testGroup)
        {
            if (!_isInitialised)
            {
                return;
            }

            CaldeTra.SetUserProperty(CompanyId, companyId.ToString());
            CaldeTra.SetUserProperty(CompanySize, companySize);
            CaldeTra.SetUserProperty(IndustryId, industryId);
            CaldeTra.SetUserProperty(CountryCode, countryCode);
            CaldeTra.SetUserProperty(IsAdmin, isAdmin);

            CaldeTra.SetUserProperty(TestGroup, GetTestGroupString(testGroup));
        }

        public void SetCompanySizeDimension(int companySize)
        {
            if (!_isInitialised)
            {
                return;
            }

            CaldeTra.SetUserProperty(CompanySize, companySize);
        }

        public void SetIndustryDimension(int industryId)
        {
            if (!_isInitialised)
            {
                return;
            }

            CaldeTra.SetUserProperty(IndustryId, industryId);
        }

        public void SetUserIdentity(string userIdentity)
        {
            if (!_isInitialised)
            {
                return;
            }

            CaldeTra.SetUserIdentity(userIdentity);
        }

        public void TagScreenName(string screenName)
        {
            if (!_isInitialised)
            {
                return;
            }

            CaldeTra.TagScreenName(screenName);
        }

        public void CancelRecording()
        {
            if (!_isInitialised)
            {
                return;
            }

            CaldeTra.SetMultiSessionRecord(false);
            CaldeTra.CancelCurrentSession();
            _isInitialised = false;
        }

        /// <summary>
        /// Null gives "None". Otherwise the result is the upper-cased test name, then " Group ",
        /// then the group value. For example, test "ab" with Group 2 gives "AB Group 2".
        /// </summary>
        private static string GetTestGroupString(TestGroup testGroup)
        {
            if (testGroup == null)
            {
                return "None";
            }

            return $"{testGroup.Test.ToUpper()} Group {testGroup.Group}";
        }
    }
}
