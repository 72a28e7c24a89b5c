/*
 * Holds a version string, an invoice prefix and the next invoice sequence as an observable entity
 * keyed by an int Id. Setters skip equal values and otherwise wrap the store in the inherited
 * changing and changed notifications. The Id cannot change once the entity is attached to a
 * DomainContext.
 */
namespace JalneTia {
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

public class MasterOptionEntity : Entity {
    
    private int _Id;
    private string _Version;
    private string _InvoicePrefix;
    /// <summary>
    /// The next sequence is stored as a string, and this class does no arithmetic on it.
    /// </summary>
    private string _InvoiceNextSequence;

    [JsonProperty]
    [DataMember]
    public int Id {
        get {
            return _Id;
        }
        set {
            if ((_Id == value)) {
                return;
            }
            if ((this.DomainContext != null)) {
                throw new Exception(Entity.KeyPropertyChangeError);
            }
            this.RaisePropertyChanging("Id");
            this._Id = value;
            this.RaisePropertyChanged("Id");
        }
    }

    [JsonProperty]
    [DataMember]
    public string Version {
        get {
            return _Version;
        }
        set {
            if ((_Version == value)) {
                return;
            }
            this.RaisePropertyChanging("Version");
            this._Version = value;
            this.RaisePropertyChanged("Version");
        }
    }

    [JsonProperty]
    [DataMember]
    public string InvoicePrefix {
        get {
            return _InvoicePrefix;
        }
        set {
            if ((_InvoicePrefix == value)) {
                return;
            }
            this.RaisePropertyChanging("InvoicePrefix");
            this._InvoicePrefix = value;
            this.RaisePropertyChanged("InvoicePrefix");
        }
    }

    [JsonProperty]
    [DataMember]
    public string InvoiceNextSequence {
        get {
            return _InvoiceNextSequence;
        }
        set {
            if ((_InvoiceNextSequence == value)) {
                return;
            }
            this.RaisePropertyChanging("InvoiceNextSequence");
            this._InvoiceNextSequence = value;
            this.RaisePropertyChanged("InvoiceNextSequence");
        }
    }

    /// <summary>
    /// Key boxes the int Id, so code that unboxes it must cast to int, not Guid.
    /// </summary>
    public override object Key {
        get {
            return this.Id;
        }
    }

    /// <summary>
    /// Empty, because this entity has no parent ids and so no parent collections to notify.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context) {
    }
}
}
