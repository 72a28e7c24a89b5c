/*
 * Pairs an entity's current state with an original entity; both can be set.
 */
namespace JalneTia
{
    public interface IEntityChangeSet
    {
        Entity CurrentEntity { get; set; }
        Entity OriginalEntity { get; set; }
    }
}
