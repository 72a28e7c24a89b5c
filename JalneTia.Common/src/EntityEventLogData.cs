/*
 * Holds one logged event about an entity: raw type codes, creator, timestamps and email details,
 * plus display values derived from them. HeaderColor follows IsSuccess. CreatedByName looks the
 * creator up among the default domain context's staff members, then among SystemIdentifiers, then
 * falls back to a default name. SystemIdentifiers holds six fixed Guids and maps each one to a
 * caption.
 */
using System;
using System.Linq;
using Microsoft.Maui.Graphics;

namespace JalneTia
{
    public class EntityEventLogData
    {
        public Guid Id { get; set; }

        public Guid EntityId { get; set; }

        public Guid CreatedBy { get; set; }

        public string ExternalReference { get; set; }

        public string ResultMessage { get; set; }

        public int EventEntityType { get; set; }

        /// <summary>
        /// A plain cast: any int converts, including one with no named enum member.
        /// </summary>
        public EntityType EventEntityTypeEnum
        {
            get { return (EntityType)EventEntityType; }
        }

        public int EventType { get; set; }

        public EntityEventType EventTypeEnum
        {
            get { return (EntityEventType)EventType; }
        }

        public DateTime CreatedOnUTC { get; set; }

        public DateTime CreatedOn { get; set; }

        public string AffectedEmails { get; set; }

        public Guid? QueuedEmailMessageId { get; set; }

        public int? EmailCategory { get; set; }

        public bool IsSuccess { get; set; }

        public Color HeaderColor
        { 
            get 
            {
                if (IsSuccess)
                    return StyleHelper.TextColor;
                else
                    return StyleHelper.Laser;
            }
        }

        /// <summary>
        /// Order matters here. A staff member with that Id wins. Otherwise a system id gets its
        /// caption, formatted with EntityTypeName where needed, and anything else gets
        /// AppStrings.DefaultName. Every read searches StaffMembers again.
        /// </summary>
        public string CreatedByName
        {
            get
            {
                var staffMember = MellatraDomainContext.Default.StaffMembers.FirstOrDefault(s => s.Id == CreatedBy);
                if (staffMember != null)
                    return staffMember.FullName;

                if (SystemIdentifiers.IsSystemIdentifier(CreatedBy))
                    return SystemIdentifiers.GetIdentifierCaption(CreatedBy, EntityTypeName);

                return AppStrings.DefaultName;
            }
        }

        public string EntityTypeName { get; set; }

        public string EntityEventTypeDescription { get; set; }

        public string EventDetails { get; set; }
    }

    public struct SystemIdentifiers
    {
        private static readonly Guid TradeHq = Guid.Parse("122445e3-7a64-4be2-a73e-7c6119b90d2b");

        private static readonly Guid RecurringService = Guid.Parse("8daef296-28b4-4f75-84ad-00ad134e7c51");

        private static readonly Guid Stripe = Guid.Parse("68ca63be-aa01-485e-b0cc-9de530f207a4");

        private static readonly Guid Sendgrid = Guid.Parse("97d5fae3-4f3c-4576-847b-fc4303f47423");

        private static readonly Guid ReminderService = Guid.Parse("e4c3264f-aa51-4681-84e0-4ddf3d52836a");

        private static readonly Guid Xero = Guid.Parse("d3a66f92-117f-48bc-82e5-5c1a651e5572");

        /// <summary>
        /// True for exactly the six Guids declared above.
        /// </summary>
        public static bool IsSystemIdentifier(Guid id)
            => id == TradeHq || id == RecurringService || id == Stripe || id == Sendgrid || id == ReminderService || id == Xero;

        /// <summary>
        /// One id maps to RecurringProcess, two map to EntityRecipient formatted with
        /// entityTypeName, two share one fixed caption, and one has its own caption. Any other id
        /// returns an empty string.
        /// </summary>
        public static string GetIdentifierCaption(Guid id, string entityTypeName)
        {
            if (id == RecurringService)
                return AppStrings.RecurringProcess;
            
            if (id == TradeHq || id == Stripe)
                return string.Format(AppStrings.EntityRecipient, entityTypeName);

            if (id == Sendgrid || id == ReminderService)
                return AppStrings.Mellatra;

            if (id == Xero)
                return AppStrings.Xero;

            return string.Empty;
        }
    }
}
