/*
 * Holds a supplier's current and original entity states and exposes them through the general
 * change-set interface.
 */
namespace JalneTia
{
    public class SupplierEntityChangeSet : IEntityChangeSet
    {
        public SupplierEntity CurrentEntity { get; set; }
        public SupplierEntity OriginalEntity { get; set; }

        /// <summary>
        /// Setting these through the interface casts to SupplierEntity, so any other entity type
        /// throws InvalidCastException.
        /// </summary>
        Entity? IEntityChangeSet.CurrentEntity { get => CurrentEntity; set => CurrentEntity = (SupplierEntity?)value; }
        Entity IEntityChangeSet.OriginalEntity { get => OriginalEntity; set => OriginalEntity = (SupplierEntity)value; }
    }
}
