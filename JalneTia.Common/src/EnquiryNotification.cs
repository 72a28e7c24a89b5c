/*
 * Carries an alert text together with the Guid of the enquiry it concerns.
 */
using System;

namespace JalneTia;

public class EnquiryNotification : MellatraNotification
{
    public Guid EnquiryId { get; private set; }

    public EnquiryNotification(string alert, Guid enquiryId)
        : base(alert)
    {
        EnquiryId = enquiryId;
    }
}
