/*
 * Identifies a form file by form id, field id, sub-field id and file name, without its contents.
 */
using System;

namespace JalneTia
{
    public class FormFileInfo
    {
        public Guid FormId { get; set; }

        public string FieldId { get; set; }

        public string FileName { get; set; }

        public string SubFieldId { get; set; }
    }
}
