/*
 * Pairs the current and original MasterOptionEntity of a change. The explicit interface members
 * expose them as Entity and cast on set, so any other Entity subtype throws InvalidCastException.
 */
namespace JalneTia {

public class MasterOptionEntityChangeSet : IEntityChangeSet {

    public MasterOptionEntity CurrentEntity {
        get;
        set;
    }

    public MasterOptionEntity OriginalEntity {
        get;
        set;
    }

    Entity IEntityChangeSet.CurrentEntity {
        get {
            return this.CurrentEntity;
        }
        set {
            this.CurrentEntity = ((MasterOptionEntity)(value));
        }
    }
    Entity IEntityChangeSet.OriginalEntity {
        get {
            return this.OriginalEntity;
        }
        set {
            this.OriginalEntity = ((MasterOptionEntity)(value));
        }
    }
}
}
