/*
 * Declares a service contract that takes an init call, screen names, a user identity and several
 * dimension values, and can cancel recording.
 */
using System;

namespace JalneTia
{
    public interface ICaldeTraService
    {
        void Init();

        void TagScreenName(string screenName);

        void SetUserIdentity(string userIdentity);

        void SetDimensions(Guid companyId, int companySize, int industryId, string country, bool isAdmin, TestGroup testGroup);

        void SetCompanySizeDimension(int companySize);

        void SetIndustryDimension(int industryId);

        void CancelRecording();
    }
}
