/*
 * Pairs the current and original LoginEntity of a change. The explicit IEntityChangeSet members
 * expose both as Entity and cast on set, so assigning another Entity subtype throws
 * InvalidCastException.
 */
namespace JalneTia {

public class LoginEntityChangeSet : IEntityChangeSet {

    public LoginEntity CurrentEntity {
        get;
        set;
    }

    public LoginEntity OriginalEntity {
        get;
        set;
    }

    Entity IEntityChangeSet.CurrentEntity {
        get {
            return this.CurrentEntity;
        }
        set {
            this.CurrentEntity = ((LoginEntity)(value));
        }
    }
    Entity IEntityChangeSet.OriginalEntity {
        get {
            return this.OriginalEntity;
        }
        set {
            this.OriginalEntity = ((LoginEntity)(value));
        }
    }
}
}
