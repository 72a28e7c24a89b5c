/*
 * Records the runtime Type of an attachment; the holder can set it.
 */
using System;

namespace JalneTia
{
	public interface IAttachment
	{
		Type AttachmentType { get; set; }
	}
}
