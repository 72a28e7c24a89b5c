/*
 * Carries one uploaded form file's identity and bytes, exposing the bytes as Base64 text for
 * transport.
 */
using System;
using Newtonsoft.Json;

namespace JalneTia
{
    public class FormUploadFile
    {
        public Guid FormId { get; set; }

        public string FieldId { get; set; }

        public string FileName { get; set; }

        public string SubFieldId { get; set; }

        public string DataBase64String
        {
            get
            {
                if (Data != null)
                    return Convert.ToBase64String(Data);

                return null;
            }
            set
            {
                // Works both ways; for example, bytes 1, 2, 3 give "AQID". Null stays null, and
                // malformed text throws FormatException.
                Data = value != null ? Convert.FromBase64String(value) : null;
            }
        }

        [JsonIgnore]
        public byte[] Data { get; set; }
    }
}
