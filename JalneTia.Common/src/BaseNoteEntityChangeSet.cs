using System.Diagnostics.CodeAnalysis;

namespace JalneTia;

/// <summary>
/// Base class for change sets associated with note entities.
/// </summary>
/// <typeparam name="TNoteEntity">The type of the note.</typeparam>
public class BaseNoteEntityChangeSet<TNoteEntity> : IEntityChangeSet
    where TNoteEntity : BaseNoteEntity
{
    #region Properties
    /// <summary>
    /// Gets or sets the current entity.
    /// </summary>
    public TNoteEntity CurrentEntity { get; set; }
    /// <summary>
    /// Gets or sets the original entity.
    /// </summary>
    public TNoteEntity OriginalEntity { get; set; }
    /// <summary>
    /// Gets or sets the current entity.
    /// </summary>
    Entity IEntityChangeSet.CurrentEntity
    {
        // The explicit interface members let callers use the change set without knowing the note
        // type; assigning an entity of another type throws an InvalidCastException.
        get { return CurrentEntity; }
        set { CurrentEntity = (TNoteEntity)value; }
    }
    /// <summary>
    /// Gets or sets the original entity.
    /// </summary>
    Entity IEntityChangeSet.OriginalEntity
    {
        get { return OriginalEntity; }
        set { OriginalEntity = (TNoteEntity)value; }
    }
    #endregion
}
