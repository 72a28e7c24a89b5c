/*
 * Pairs the current and original copies of one RecurringJobStaffMemberEntity and exposes them
 * through IEntityChangeSet as Entity values, so generic change-set code can read or fill them.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;


namespace JalneTia
{
    public class RecurringJobStaffMemberEntityChangeSet : IEntityChangeSet
    {
		public RecurringJobStaffMemberEntity CurrentEntity
		{
			get;
			set;
		}

		public RecurringJobStaffMemberEntity OriginalEntity
		{
			get;
			set;
		}
		Entity IEntityChangeSet.CurrentEntity
		{
			get
			{
				return this.CurrentEntity;
			}
			set
			{
				// The cast throws InvalidCastException when the Entity is of another type; null is
				// stored as null.
				this.CurrentEntity = (RecurringJobStaffMemberEntity)value;
			}
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get
			{
				return this.OriginalEntity;
			}
			set
			{
				this.OriginalEntity = (RecurringJobStaffMemberEntity)value;
			}
		}
    }
}
