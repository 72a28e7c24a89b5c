/*
 * Pairs the current and original copies of one RecurringJobTaskStaffMemberEntity and exposes them
 * through IEntityChangeSet as Entity values, so generic change-set code can read or fill them.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;


namespace JalneTia
{
    public class RecurringJobTaskStaffMemberEntityChangeSet : IEntityChangeSet
    {
		public RecurringJobTaskStaffMemberEntity CurrentEntity
		{
			get;
			set;
		}

		public RecurringJobTaskStaffMemberEntity OriginalEntity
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
				this.CurrentEntity = (RecurringJobTaskStaffMemberEntity)value;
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
				// The cast throws InvalidCastException when given another Entity type; null is
				// stored as null.
				this.OriginalEntity = (RecurringJobTaskStaffMemberEntity)value;
			}
		}
    }
}
