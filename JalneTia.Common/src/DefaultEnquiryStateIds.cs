/*
 * Defines fixed Guid ids for the default enquiry states and maps each id to the badge colour and
 * label used to show that state. The dictionary uses the Guid fields as its keys.
 */
using System;
using System.Collections.Generic;

namespace JalneTia;

public static class DefaultEnquiryStateIds
{
    /// <summary>
    /// These ids act as stable keys for the default states, so changing a value breaks matching
    /// against ids stored elsewhere.
    /// </summary>
    public static Guid ToDo = new Guid("65d29a05-f678-43ab-9ca3-a899f4348866");
    public static Guid InvoiceCreated = new Guid("158b5ec7-e921-4cab-b650-4c9556296f31");
    public static Guid JobCreated = new Guid("c65ce452-4baa-40c6-a86c-45ab5c92b791");
    public static Guid QuoteCreated = new Guid("3c43e570-78f4-4d34-b540-9530c8bfdb78");
    public static Guid Rejected = new Guid("93c8cdb5-06a5-4a6a-bbbf-7ea864db9f4a");
    public static Guid Scheduled = new Guid("1743e9b1-a9c2-4161-8674-b0b46639965a");
    public static Guid Actioned = new Guid("c7918cb3-35c4-4e84-ae3d-0b7eb5565f8e");

    /// <summary>
    /// Static initializers run in declaration order, so the Guid fields above are set before this
    /// dictionary is built. Declared above them, every key would be Guid.Empty and the duplicate
    /// Add would throw.
    /// </summary>
    public static Dictionary<Guid, StatusBadgeProperties> EnquiryStates { get; } = new Dictionary<Guid, StatusBadgeProperties>
    {
        {ToDo, new StatusBadgeProperties(StyleHelper.Brick, AppStrings.Unactioned)},
        {InvoiceCreated, new StatusBadgeProperties(StyleHelper.IcePack, AppStrings.InvoiceCreated)},
        {JobCreated, new StatusBadgeProperties(StyleHelper.Jeans, AppStrings.JobCreated)},
        {QuoteCreated, new StatusBadgeProperties(StyleHelper.Soap, AppStrings.QuoteCreated)},
        {Rejected, new StatusBadgeProperties(StyleHelper.Laser, AppStrings.Rejected)},
        {Scheduled, new StatusBadgeProperties(StyleHelper.RubberGlove, AppStrings.Scheduled)},
        {Actioned, new StatusBadgeProperties(StyleHelper.ScrewDriver, AppStrings.Actioned)}
    };
}
