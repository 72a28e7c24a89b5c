using System.Linq;

namespace JalneTia
{
	/// <summary>
	/// Represents an object that contains the entities and their original copies that have been
	/// added, removed or modified from the canvas.
	/// </summary>
	public class AppointmentReminderTextEntityChangeSet : IEntityChangeSet
	{
        #region IEntityChangeSet Members

        /// <summary>
        /// Gets or sets the AppointmentReminderTextEntity entity that resides in the current canvas.
        /// </summary>
        public AppointmentReminderTextEntity CurrentEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the AppointmentReminderTextEntity entity that was loaded from
        /// the server.
        /// </summary>
        public AppointmentReminderTextEntity OriginalEntity
        {
            get;
            set;
        }

        /// <summary>
        /// Explicit interface members cast to AppointmentReminderTextEntity; another entity type
        /// throws InvalidCastException.
        /// </summary>
        Entity IEntityChangeSet.CurrentEntity
        {
            get
            {
                return this.CurrentEntity;
            }
            set
            {
                this.CurrentEntity = (AppointmentReminderTextEntity)value;
            }
        }

        /// <summary>
        /// Same cast rule for the server copy.
        /// </summary>
        Entity IEntityChangeSet.OriginalEntity
        {
            get
            {
                return this.OriginalEntity;
            }
            set
            {
                this.OriginalEntity = (AppointmentReminderTextEntity)value;
            }
        }

        #endregion IEntityChangeSet Members
    }
}
