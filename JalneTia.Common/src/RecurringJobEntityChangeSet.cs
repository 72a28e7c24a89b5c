/*
 * Pairs the current and original copies of one RecurringJobEntity and exposes both through
 * IEntityChangeSet as plain Entity values, for code that handles change sets of any entity type.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;


namespace JalneTia
{
    public class RecurringJobEntityChangeSet : IEntityChangeSet
    {
		public RecurringJobEntity CurrentEntity
		{
			get;
			set;
		}

		public RecurringJobEntity OriginalEntity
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
				// The cast throws InvalidCastException for an Entity of another type; null passes
				// through and clears the property.
				this.CurrentEntity = (RecurringJobEntity)value;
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
				this.OriginalEntity = (RecurringJobEntity)value;
			}
		}
    }
}
