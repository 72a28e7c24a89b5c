/*
 * Supplies fixed attachment limits: images are capped at a 2560-pixel longest edge, and files at
 * 20971520 bytes (20 MiB).
 */
using Mellatra.Core.Application.Attachments.Interfaces;

namespace Mellatra.Core.Application.Attachments;

public class AttachmentConfigurationService : IAttachmentConfigurationService
{
    public int ImageMaximumLongEdge => 2560;
    public int MaximumFileSize => 20971520;
}
