using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia;

/// <summary>
/// Note entity tied to a parent of type TParentEntity, whose attachments of type TAttachmentType
/// point back at it through a Guid property found by name.
/// </summary>
public abstract class BaseNoteEntity<TParentEntity, TAttachmentType> : BaseNoteEntity
    where TParentEntity : Entity
    where TAttachmentType : Entity, IAttachmentEntity
{
    #region Properties
    private Guid _parentId;
    /// <summary>
    /// Used to identify the entity type which the attachment is assocaited with and by convenion to
    /// then identify the key on that type.
    /// </summary>
    protected virtual string AttachmentForeignKeyName
    {
        get
        {
            // By convention the attachment's foreign key is this note's entity type name plus
            // "Id"; renaming the note type breaks the lookup in NoteAttachments.
            string typeName = StringHelper.GetEntityTypeName(this);
            return typeName + "Id";
        }
    }
    /// <summary>
    /// Gets or sets the parent id
    /// </summary>
    public Guid ParentId
    {
        get { return _parentId; }

        set
        {
            // An unchanged id returns early, so no change notifications fire for a no-op
            // assignment.
            if (_parentId == value)
                return;

            //Get our old/ligitimate parent(if any) for property changed notifications.
            Entity oldParent = DomainContext?.FindEntityByKey(typeof(TParentEntity), _parentId);

            //Get new parent (if any) for property changed notifications
            Entity newParent = DomainContext?.FindEntityByKey(typeof(TParentEntity), value);

            // The order is all "changing" notifications, then the field write, then all "changed"
            // notifications, so listeners see state before and after.
            RaisePropertyChanging("ParentId");
            RaisePropertyChanging("Parent");

            // The parent's notes collection is named after its entity type plus "Notes"; with no
            // parent the name is just "Notes", but it is only raised on a non-null parent.
            string oldParentNotesProperty = (oldParent != null ? StringHelper.GetEntityTypeName(oldParent) : null) + "Notes";
            string newParentNotesProperty = (newParent != null ? StringHelper.GetEntityTypeName(newParent) : null) + "Notes";

            oldParent?.RaisePropertyChanging(oldParentNotesProperty);
            newParent?.RaisePropertyChanging(newParentNotesProperty);

            _parentId = value;

            RaisePropertyChanged("ParentId");
            RaisePropertyChanged("Parent");

            oldParent?.RaisePropertyChanged(oldParentNotesProperty);
            newParent?.RaisePropertyChanged(newParentNotesProperty);

            OnParentIdChanged();
            OnParentChanged();
        }
    }
    /// <summary>
    /// Gets or sets the parent.
    /// </summary>
    /// <value>
    /// The parent of this note.
    /// </value>
    public new TParentEntity Parent
    {
        get
        {
            // A detached note or an unset (empty Guid) parent id has no parent.
            if (DomainContext == null || ParentId == default)
                return null;

            return DomainContext.FindEntityByEntityKey<TParentEntity>(new EntityKey(typeof(TParentEntity), ParentId));
        }

        set
        {
            if (Parent == value)
                return;

            if (value != null)
            {
                // A parent can only be assigned when both entities belong to the same domain
                // context.
                if (value.DomainContext == null || DomainContext == null || value.DomainContext != DomainContext)
                    throw new Exception(NavigationPropertyDomainContextError);

                ParentId = (Guid)value.Key;
            }
            else
            {
                ParentId = default;
            }

            // ParentId already raises "Parent" when it changes, so this raise comes on top of
            // those.
            RaisePropertyChanged("Parent");
        }
    }
    protected override Entity ParentEntity
    {
        get => Parent;
        set => Parent = (TParentEntity)value;
    }
    /// <summary>
    /// Gets the note attachments.
    /// </summary>
    /// <value>
    /// The note information.
    /// </value>
    public override IEnumerable<Entity> NoteAttachments
    {
        get
        {
            List<TAttachmentType> unsortedNoteAttachments = [];
            // A detached note, or a context with no set for the attachment type, yields no
            // attachments.
            IEntitySet es = DomainContext?.GetEntitySet(typeof(TAttachmentType));

            if (es == null)
                return [];

            foreach (TAttachmentType noteAttachment in es)
            {
                // The foreign key is read by reflection each time; an attachment type lacking that
                // property gives null and never matches.
                Guid? noteAttachmentNotePropertyValue = noteAttachment.GetType().GetProperty(AttachmentForeignKeyName)?.GetValue(noteAttachment) as Guid?;
                if (noteAttachmentNotePropertyValue == (Guid)Key)
                {
                    unsortedNoteAttachments.Add(noteAttachment);
                }
            }

            IEnumerable<IAttachmentEntity> sortedNoteAttachments = unsortedNoteAttachments;
            OnSortNoteAttachments(unsortedNoteAttachments, ref sortedNoteAttachments);

            // The cast back is needed because sorting works on IAttachmentEntity while the result
            // is typed as Entity.
            return sortedNoteAttachments.Select(a => (TAttachmentType)a);
        }
    }
    #endregion
    #region Methods
    /// <summary>
    /// Called when the parent id property changes.
    /// </summary>
    protected virtual void OnParentIdChanged()
    {
    }
    /// <summary>
    /// Called when the parent property changes.
    /// </summary>
    protected virtual void OnParentChanged()
    {
    }
    /// <summary>
    /// Called when the note attachments are sorted.
    /// </summary>
    /// <param name="sortedNoteAttachments">The sorted note attachments.</param>
    protected void OnSortNoteAttachments(IEnumerable<IAttachmentEntity> noteAttachments, ref IEnumerable<IAttachmentEntity> sortedNoteAttachments)
    {
        // Attachments come back oldest first by CreatedOn.
        sortedNoteAttachments = noteAttachments.OrderBy(na => na.CreatedOn);
    }

    /// <summary>
    /// Called when CUD events have been rejected from the data service and the
    /// corresponding parent collection change notifications need raising.
    /// </summary>
    /// <param name="context">The context.</param>
    protected override void OnRaiseParentCollectionChangeNotifications(DomainContext context)
    {
        // The parent's collection property is named after this note type plus "s".
        RaiseParentCollectionChanged(context, ParentId, typeof(TParentEntity), StringHelper.GetEntityTypeName(GetType()) + "s");
    }
    #endregion
}
