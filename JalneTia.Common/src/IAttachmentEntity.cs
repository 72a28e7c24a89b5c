/*
 * Describes a stored attachment: id, file name, nullable size, temporary path, raw bytes and a
 * Base64 string form, preview flag, creator details, and a read-only download type.
 */
using System;

namespace JalneTia
{
	public interface IAttachmentEntity
	{
		Guid Id { get; set; }

		string FileName { get; set; }

		int? FileSize { get; set; }

		string TemporaryPath { get; set; }

		byte[] Data { get; set; }

		string DataBase64String { get; set; }

		bool PreviewAvailable { get; set; }

		string CreatedBy { get; set; }

		DateTime CreatedOn { get; set; }

		DownloadableAttachmentType DownloadableAttachmentType { get; }
	}
}
