using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace JalneTia;

/// <summary>
/// Base entity type for a note.
/// </summary>
public abstract class BaseNoteEntity : Entity
{
    #region Members
    Guid _id;
    DateTime _createdOn;
    string _createdBy;
    string _note;
    #endregion
    #region Properties
    /// <summary>
    /// Gets the key.
    /// </summary>
    public override object Key => Id;

    /// <summary>
    /// Gets or sets the id.
    /// </summary>
    [JsonProperty, DataMember]
    public Guid Id
    {
        get { return _id; }

        set
        {
            if (_id == value)
                return;

            // The key cannot change once the entity is attached to a domain context, as the
            // context tracks it by key.
            if (DomainContext != null)
                throw new Exception(KeyPropertyChangeError);

            RaisePropertyChanging("Id");

            _id = value;

            RaisePropertyChanged("Id");

            OnIdChanged();
        }
    }
    /// <summary>
    /// Gets or sets the created on.
    /// </summary>
    [JsonProperty, DataMember]
    public DateTime CreatedOn
    {
        get { return _createdOn; }

        set
        {
            if (_createdOn == value)
                return;

            RaisePropertyChanging("CreatedOn");

            _createdOn = value;

            RaisePropertyChanged("CreatedOn");

            OnCreatedOnChanged();
        }
    }
    /// <summary>
    /// Gets or sets the created by.
    /// </summary>
    [JsonProperty, DataMember]
    public string CreatedBy
    {
        get { return _createdBy; }

        set
        {
            if (_createdBy == value)
                return;

            RaisePropertyChanging("CreatedBy");

            _createdBy = value;

            RaisePropertyChanged("CreatedBy");

            OnCreatedByChanged();
        }
    }
    /// <summary>
    /// Gets or sets the note.
    /// </summary>
    [JsonProperty, DataMember]
    public string Note
    {
        get { return _note; }

        set
        {
            if (_note == value)
                return;

            RaisePropertyChanging("Note");

            _note = value;

            RaisePropertyChanged("Note");
            ReloadDescription = true;

            OnNoteChanged();
        }
    }
    /// <summary>
    /// Setting this true forces Description to be rebuilt on its next read.
    /// </summary>
    bool _reloadDescription;
    public bool ReloadDescription
    {
        get { return _reloadDescription; }
        set
        {
            // SetProperty returns false when the value is unchanged, so no notification is raised
            // then.
            if (!SetProperty(ref _reloadDescription, value))
                return;

            if (value)
                RaisePropertyChanged(nameof(Description));
        }
    }
    string _description;
    public string Description
    {
        get
        {
            // The description is cached and rebuilt only when empty or when a reload was
            // requested, since counting attachments scans the whole attachment set.
            if (string.IsNullOrEmpty(_description) || ReloadDescription)
                _description = StringHelper.GetNoteDescription(Note, NoteAttachments.Count());

            // Reading clears the reload flag, so one request gives exactly one rebuild.
            ReloadDescription = false;
            return _description;
        }
    }
    /// <summary>
    /// Gets the note attachments.
    /// </summary>
    /// <value>
    /// The note information.
    /// </value>
    public abstract IEnumerable<Entity> NoteAttachments { get; }
    /// <summary>
    /// Gets or sets the parent.
    /// </summary>
    /// <value>
    /// The parent of this note.
    /// </value>
    public Entity Parent
    {
        get => ParentEntity;
        set => ParentEntity = value;
    }
    /// <summary>
    /// The parent as the typed note holds it; Parent reads and writes through it.
    /// </summary>
    protected abstract Entity ParentEntity { get; set; }
    #endregion
    #region Methods
    /// <summary>
    /// Called when the id property changes.
    /// </summary>
    protected virtual void OnIdChanged()
    {
    }
    /// <summary>
    /// Called when the created on property changes.
    /// </summary>
    protected virtual void OnCreatedOnChanged()
    {
    }
    /// <summary>
    /// Called when the created by property changes.
    /// </summary>
    protected virtual void OnCreatedByChanged()
    {
    }
    /// <summary>
    /// Called when the note property changes.
    /// </summary>
    protected virtual void OnNoteChanged()
    {
    }
    #endregion
}
