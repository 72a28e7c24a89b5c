/*
 * Represents a calendar event from an outside source and adapts it to IAppointment for display.
 * StartTime and EndTime are aliases for StartDate and EndDate. The caption, background colour and
 * staff details come from the staff member found by StaffMemberId. Such events are never editable.
 */
using System;
using System.Text;

namespace JalneTia
{
    public class ExternalEvent : IAppointment
    {
        #region Properties

        public string ExternalId { get; set; }
        public string Title { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Description { get; set; }
        public string Address { get; set; }
        public string Status { get; set; }
        public bool Visible { get; set; }

        public Guid StaffMemberId { get; set; }

        public StaffMemberEntity StaffMember
        {
            // Looked up on each read from the default context; null when that context is null or
            // has no matching staff member.
            get { return MellatraDomainContext.Default?.FindEntityByEntityKey<StaffMemberEntity>(new EntityKey(typeof(StaffMemberEntity), StaffMemberId)); }
        }

        #region IAppointment Members

        public DateTime StartTime
        {
            get
            {
                return StartDate;
            }
            set
            {
                StartDate = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return EndDate;
            }
            set
            {
                EndDate = value;
            }
        }

        public string Caption
        {
            get
            {
                // Builds one line per part, each ending in a newline: with title "Site visit" and
                // a known staff member it gives three lines, and a blank title is skipped.
                var result = new StringBuilder();
                result.AppendLine(AppStrings.ExternalAppointment);
                if (!string.IsNullOrWhiteSpace(Title))
                    result.AppendLine(Title);
                if (StaffMember != null)
                    result.AppendLine(StaffMember.FullName);
                return result.ToString();
            }
        }

        public int? BackgroundColor
        {
            // Null when the staff member cannot be resolved.
            get { return StaffMember?.HighlightColourAsInt; }
        }

        public int? CategoryColor
        {
            get { return null; }
        }

        public string CategoryCaption
        {
            get { return string.Empty; }
        }

        public bool IsEditable
        {
            // Always false, so these events stay read-only wherever IsEditable is checked.
            get { return false; }
        }

        #endregion IAppointment Members

        #endregion Properties
    }
}
