/*
 * Interface exposing the FilePickParams used when picking a bill PDF.
 */
namespace JalneTia.Common.Application.Bills.Interfaces;

public interface IBillPdfFilePickParams
{
	FilePickParams FilePickParams { get; }
}
