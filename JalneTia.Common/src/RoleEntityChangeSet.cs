/*
 * Pairs the current and original copies of one RoleEntity and exposes them through
 * IEntityChangeSet as Entity values.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;


namespace JalneTia
{
    public class RoleEntityChangeSet : IEntityChangeSet
    {
		public RoleEntity CurrentEntity
		{
			get;
			set;
		}

		public RoleEntity OriginalEntity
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
				this.CurrentEntity = (RoleEntity)value;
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
				// The cast throws InvalidCastException for another Entity type; null is stored as
				// null.
				this.OriginalEntity = (RoleEntity)value;
			}
		}
    }
}
