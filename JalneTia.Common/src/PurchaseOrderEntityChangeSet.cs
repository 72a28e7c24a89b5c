/*
 * Pairs the current and original versions of a purchase order for the non-generic change-set
 * interface; assigning a non-null entity of another type through that interface fails the cast.
 */
using JalneTia.Framework;

namespace JalneTia
{
	public class PurchaseOrderEntityChangeSet : IEntityChangeSet
	{
		public PurchaseOrderEntity CurrentEntity { get; set; }
		public PurchaseOrderEntity OriginalEntity { get; set; }

		Entity IEntityChangeSet.CurrentEntity
		{
			get => this.CurrentEntity;
			set => this.CurrentEntity = (PurchaseOrderEntity)value;
		}

		Entity IEntityChangeSet.OriginalEntity
		{
			get => this.OriginalEntity;
			set => this.OriginalEntity = (PurchaseOrderEntity)value;
		}
	}
}
