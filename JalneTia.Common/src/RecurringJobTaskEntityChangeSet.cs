/*
 * Pairs the current and original copies of one RecurringJobTaskEntity and exposes them through
 * IEntityChangeSet as Entity values for generic change-set handling.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;


namespace JalneTia
{
    public class RecurringJobTaskEntityChangeSet : IEntityChangeSet
    {
		public RecurringJobTaskEntity CurrentEntity
		{
			get;
			set;
		}

		public RecurringJobTaskEntity OriginalEntity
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
				this.CurrentEntity = (RecurringJobTaskEntity)value;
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
				// The cast throws InvalidCastException for an Entity of another type; null is
				// stored as null.
				this.OriginalEntity = (RecurringJobTaskEntity)value;
			}
		}
    }
}
