/*
 * Represents a file attached to a customer note, linked by Guid to both the customer and the note
 * and resolved through the DomainContext. Bytes set through Data are mirrored into a Base64
 * string, which is the serialized form, and that string is cleared after commit. Id, FileName,
 * CreatedOn, CreatedBy and FileSize return early on a same-value write and otherwise raise
 * changing and changed notifications. Changing either parent id notifies the old and new parent's
 * attachment collection, and the parent-collection hook notifies both parents at once.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace JalneTia;

public class CustomerNoteAttachmentEntity : Entity, IAttachmentEntity
{
    #region Properties

    /// <summary>
    /// A plain property with no change notification and no serialization attributes.
    /// </summary>
    public string TemporaryPath { get; set; }

    /// <summary>
    /// Data is not serialized itself. Every set, even of the same array, recomputes
    /// DataBase64String and raises a Data changed notification, but no changing notification.
    /// </summary>
    public byte[] Data
    {
        get => _data;
        set
        {
            _data = value;
            // For example, bytes {1, 2, 3} become "AQID", and null clears the string.
            DataBase64String = value == null ? null : Convert.ToBase64String(value);
            RaisePropertyChanged(nameof(Data));
        }
    }

    /// <summary>
    /// The serialized copy of Data. It has no change notification and can be written directly
    /// without touching Data.
    /// </summary>
    [JsonProperty()]
    [DataMember()]
    public string DataBase64String { get; set; }

    [JsonProperty()]
    [DataMember()]
    public bool PreviewAvailable { get; set; } = true;

    /// <summary>
    /// After a commit, only the Base64 copy is cleared; the bytes held in Data stay in memory.
    /// </summary>
    protected override void OnCommitted(DomainContext context)
    {
        DataBase64String = null;
    }

    /// <summary>
    /// Fixed to CustomerNote for every instance.
    /// </summary>
    public DownloadableAttachmentType DownloadableAttachmentType => DownloadableAttachmentType.CustomerNote;

    public override object Key => Id;

    [JsonProperty()]
    [DataMember()]
    public Guid CustomerId
    {
        get => _CustomerId;
        set
        {
            if (_CustomerId == value) return;

            // The old and new customers are found before the write so both can notify
            // CustomerNoteAttachments. With no context, both are null.
            var oldCustomer = DomainContext?.FindEntityByKey(typeof(CustomerEntity), _CustomerId);
            var newCustomer = DomainContext?.FindEntityByKey(typeof(CustomerEntity), value);

            RaisePropertyChanging(nameof(CustomerId));
            RaisePropertyChanging(nameof(Customer));
            oldCustomer?.RaisePropertyChanging(nameof(CustomerEntity.CustomerNoteAttachments));
            newCustomer?.RaisePropertyChanging(nameof(CustomerEntity.CustomerNoteAttachments));

            _CustomerId = value;

            RaisePropertyChanged(nameof(CustomerId));
            RaisePropertyChanged(nameof(Customer));
            oldCustomer?.RaisePropertyChanged(nameof(CustomerEntity.CustomerNoteAttachments));
            newCustomer?.RaisePropertyChanged(nameof(CustomerEntity.CustomerNoteAttachments));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public Guid CustomerNoteId
    {
        get => _CustomerNoteId;
        set
        {
            if (_CustomerNoteId == value) return;

            // Follows the same pattern as CustomerId, but for the note's NoteAttachments
            // collection.
            var oldCustomerNote = DomainContext?.FindEntityByKey(typeof(CustomerNoteEntity), _CustomerNoteId);
            var newCustomerNote = DomainContext?.FindEntityByKey(typeof(CustomerNoteEntity), value);

            RaisePropertyChanging(nameof(CustomerNoteId));
            RaisePropertyChanging(nameof(CustomerNote));
            oldCustomerNote?.RaisePropertyChanging(nameof(CustomerNoteEntity.NoteAttachments));
            newCustomerNote?.RaisePropertyChanging(nameof(CustomerNoteEntity.NoteAttachments));

            _CustomerNoteId = value;

            RaisePropertyChanged(nameof(CustomerNoteId));
            RaisePropertyChanged(nameof(CustomerNote));
            oldCustomerNote?.RaisePropertyChanged(nameof(CustomerNoteEntity.NoteAttachments));
            newCustomerNote?.RaisePropertyChanged(nameof(CustomerNoteEntity.NoteAttachments));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public Guid Id
    {
        get => _Id;
        set
        {
            if (_Id == value) return;
            // The key cannot change once the entity is attached to a DomainContext.
            if (DomainContext != null) throw new Exception(KeyPropertyChangeError);

            RaisePropertyChanging(nameof(Id));
            _Id = value;
            RaisePropertyChanged(nameof(Id));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string FileName
    {
        get => _FileName;
        set
        {
            if (_FileName == value) return;

            RaisePropertyChanging(nameof(FileName));
            _FileName = value;
            RaisePropertyChanged(nameof(FileName));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public DateTime CreatedOn
    {
        get => _CreatedOn;
        set
        {
            if (_CreatedOn == value) return;

            RaisePropertyChanging(nameof(CreatedOn));
            _CreatedOn = value;
            RaisePropertyChanged(nameof(CreatedOn));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public string CreatedBy
    {
        get => _CreatedBy;
        set
        {
            if (_CreatedBy == value) return;

            RaisePropertyChanging(nameof(CreatedBy));
            _CreatedBy = value;
            RaisePropertyChanged(nameof(CreatedBy));
        }
    }

    [JsonProperty()]
    [DataMember()]
    public int? FileSize
    {
        get => _FileSize;
        set
        {
            if (_FileSize == value) return;

            RaisePropertyChanging(nameof(FileSize));
            _FileSize = value;
            RaisePropertyChanged(nameof(FileSize));
        }
    }

    public CustomerEntity Customer
    {
        get
        {
            // Null when detached or when CustomerId is the empty Guid; otherwise looked up by key
            // on each read.
            return DomainContext != null && CustomerId != default(Guid)
                ? DomainContext.FindEntityByEntityKey<CustomerEntity>(new EntityKey(typeof(CustomerEntity), CustomerId))
                : null;
        }
        set
        {
            if (Customer == value) return;

            if (value != null)
            {
                // Both entities must share one DomainContext; otherwise this throws before any id
                // changes.
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    throw new Exception(NavigationPropertyDomainContextError);

                CustomerId = (Guid)value.Key;
            }
            else
                CustomerId = default(Guid);

            RaisePropertyChanged(nameof(Customer));
        }
    }

    public CustomerNoteEntity CustomerNote
    {
        get
        {
            // Resolved the same way as Customer, but from CustomerNoteId.
            return DomainContext != null && CustomerNoteId != default(Guid)
                ? DomainContext.FindEntityByEntityKey<CustomerNoteEntity>(new EntityKey(typeof(CustomerNoteEntity), CustomerNoteId))
                : null;
        }
        set
        {
            if (CustomerNote == value) return;

            if (value != null)
            {
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    throw new Exception(NavigationPropertyDomainContextError);

                CustomerNoteId = (Guid)value.Key;
            }
            else
                CustomerNoteId = default(Guid);

            RaisePropertyChanged(nameof(CustomerNote));
        }
    }

    /// <summary>
    /// Notifies both parents, the customer's CustomerNoteAttachments and the note's
    /// NoteAttachments, because the attachment appears in each list.
    /// </summary>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        RaiseParentCollectionChanged(context, _CustomerId, typeof(CustomerEntity), nameof(CustomerEntity.CustomerNoteAttachments));
        RaiseParentCollectionChanged(context, _CustomerNoteId, typeof(CustomerNoteEntity), nameof(CustomerNoteEntity.NoteAttachments));
    }

    #endregion

    #region Private members

    private byte[] _data;
    /// <summary>
    /// An empty Guid in either parent id means that link is unset.
    /// </summary>
    private Guid _CustomerId;
    private Guid _CustomerNoteId;
    private Guid _Id;
    private string _FileName;
    private DateTime _CreatedOn;
    private string _CreatedBy;
    private int? _FileSize;

    #endregion
}
