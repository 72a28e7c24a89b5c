/*
 * Tracks the form being shown and the attachments queued for upload and deletion; the permission
 * flags read straight from Form, and only the two attachment lists are serialized, since every
 * other property is marked JsonIgnore.
 */
using Newtonsoft.Json;

namespace JalneTia;

/// <summary>
/// State manager essentially holds the state of the form entity that is being displayed for the end-user.
/// </summary>
public class FormStateManager
{
    [JsonIgnore]
    public FormEntity Form { get; set; } = null!;

    /// <summary>
    /// Form must be assigned before any of these Can flags is read.
    /// </summary>
    [JsonIgnore]
    public bool CanUpdateForm => Form.CanUpdate;

    [JsonIgnore]
    public bool CanApproveForm => Form.CanApprove;

    [JsonIgnore]
    public bool CanResetFormToDraft => Form.CanResetToDraft;

    [JsonProperty]
    public List<FormUploadFile> AttachmentsToUpload => _attachmentsToUpload;

    # region Private Properties

    private readonly List<FormUploadFile> _attachmentsToUpload = [];
    #endregion


    # region Public Methods

    [JsonProperty]
    public List<FormFileInfo> AttachmentsToDelete => _attachmentsToDelete;

    # region Private Properties
    private readonly List<FormFileInfo> _attachmentsToDelete = [];
    #endregion

    /// <summary>
    /// Empties both attachment queues but leaves Form unchanged.
    /// </summary>
    public void Reset()
    {
        AttachmentsToUpload.Clear();
        AttachmentsToDelete.Clear();
    }
    #endregion
}
