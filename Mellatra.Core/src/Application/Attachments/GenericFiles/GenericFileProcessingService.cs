/*
 * Checks a local attachment file against the configured size limit and an extension blacklist,
 * then loads its bytes into a successful response. Failures are signalled by throwing the two
 * attachment exceptions, which the inherited ProcessFileAsync turns into failed responses.
 */
using Mellatra.Core.Application.Attachments.Abstracts;
using Mellatra.Core.Application.Attachments.GenericFiles.Exceptions;
using Mellatra.Core.Application.Attachments.GenericFiles.Interfaces;
using Mellatra.Core.Application.Attachments.Interfaces;
using Mellatra.Core.Application.Attachments.Models;
using Mellatra.Core.Application.Files.LocalStorage.Interfaces;
using Mellatra.Core.Infrastructure.Files.Interfaces;
using Mellatra.Core.Models.Attachments;

namespace Mellatra.Core.Application.Attachments.GenericFiles;

public class GenericFileProcessingService : BaseFileProcessingService, IGenericFileProcessingService
{
    private readonly IAttachmentConfigurationService _attachmentConfigurationService;
    private readonly IFileConfiguration _fileConfiguration;
    private readonly ILocalFileStorageService _localFileStorageService;
    
    public GenericFileProcessingService(IAttachmentConfigurationService attachmentConfigurationService, 
        IFileConfiguration fileConfiguration, ILocalFileStorageService localFileStorageService, 
        IExceptionService exceptionService) : base(exceptionService)
    {
        _attachmentConfigurationService = attachmentConfigurationService;
        _fileConfiguration = fileConfiguration;
        _localFileStorageService = localFileStorageService;
    }
    
    protected override Task<AttachmentProcessResponse> DoProcessFileAsync(FileProcessRequest request)
    {
        var fileInfo = new FileInfo(request.AssetPath);
        // The byte length is narrowed to int to compare with MaximumFileSize and fill FileSize;
        // reading it throws if the file is missing, and the base class reports that as Unknown.
        int fileSize = (int)fileInfo.Length;
        // Path.GetExtension keeps the leading dot, so "Report.PDF" yields ".pdf" and blacklist
        // entries need the dot to match.
        string extension = Path.GetExtension(request.FileName).ToLower();

        if (fileSize > _attachmentConfigurationService.MaximumFileSize)
            throw new OversizeAttachmentFileException();
        
        // Runs after the size check, so a file that is both oversized and blacklisted reports
        // Oversized.
        if (_fileConfiguration.BlacklistedFileExtensions.Any(blacklistedExtension => blacklistedExtension
                .Equals(extension, StringComparison.OrdinalIgnoreCase)))
        {
            throw new NotSupportedAttachmentFileException();
        }

        return Task.FromResult(new AttachmentProcessResponse()
        {
            Success = true,
            Data = _localFileStorageService.LoadFile(request.AssetPath),
            FileName = request.FileName,
            MimeType = request.MimeType,
            FileSize = fileSize
        });
    }
}
