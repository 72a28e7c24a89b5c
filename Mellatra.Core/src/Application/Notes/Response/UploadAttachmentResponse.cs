using System.Collections.Generic;
using Mellatra.Core.Data.Repositories.Common.Errors;

namespace Mellatra.Core.Application.Notes.Response;

/// <summary>
/// Outcome of an upload; on a non-200 response only IsSuccess is set and the other properties stay
/// null.
/// </summary>
public class UploadAttachmentResponse
{
    /// <summary>
    /// Flag value indicating whether or not the attachment upload request completed sucessfully
    /// </summary>
    public bool IsSuccess { get; set; }
    /// <summary>
    /// If an error occured, this Id will be the attachmentId that was given in the request. 
    /// If no errors were encountered
    /// this is the upload attachment ID that can be used to intialise the note attachment in the interface.
    /// </summary>
    public Guid? TemporaryAttachmentId { get; set; }
    /// <summary>
    /// The upload errors, if any were encountered.
    /// </summary>
    public IEnumerable<IError> Errors { get; set; }
}
