/*
 * Supplies file picker options limited to PDF files, building a new options object on every read.
 */
using Microsoft.Maui.Storage;
using JalneTia.Common.Application.Bills.Interfaces;

namespace JalneTia.Common.Application.Bills;

public class BillPdfFilePickParams : IBillPdfFilePickParams
{
    public FilePickParams FilePickParams => new()
    {
        FileTypes = FilePickerFileType.Pdf
    };
}
