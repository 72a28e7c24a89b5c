/*
 * Observable signature value for a form field. Json.NET serializes the signer, date and file name,
 * while the image bytes in Data are excluded and must be carried some other way. Every setter goes
 * through SetProperty with an explicit property name.
 */
using System;
using Newtonsoft.Json;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class FormSignatureValue : ObservableObject 
    {
        public const string SignatureDefaultFileName = "Signature.jpg";

        private DateTime? _signedDate;
        private string _signedBy;
        private string _fileName;
        private byte[] _data;

        public string SubFieldId => "image";

        [JsonProperty]
        public DateTime? SignedDate 
        {
            get { return this._signedDate; }
            set { SetProperty(ref _signedDate, value, "SignedDate"); }
        }

        [JsonProperty]
        public string SignedBy
        {
            get { return this._signedBy; }
            set { SetProperty(ref _signedBy, value, "SignedBy"); }
        }
            
        [JsonProperty]
        public string FileName
        {
            get { return this._fileName; }
            set { SetProperty(ref _fileName, value, "FileName"); }
        }

        [JsonIgnore]
        public byte[] Data 
        {
            get { return this._data; }
            set { SetProperty(ref _data, value, "Data"); }
        }

		public FormSignatureValue()
		{
            // A new signature starts with the default file name, and a deserialized FileName
            // replaces it through the setter.
            FileName = SignatureDefaultFileName;
		}
	}
}
