/*
 * Holds a named group of attachment parameters in an observable collection and builds a caption by
 * formatting a prefix with that name.
 */
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class LinkedFileSource : ObservableObject
    {
        private string _name;
        private string _captionPrefix;
        public string Name
        {
            get => _name;
            set => SetProperty(ref _name, value);
        }
        
        private FastObservableCollection<AttachmentParams> _files = new FastObservableCollection<AttachmentParams>();
        public FastObservableCollection<AttachmentParams> Files => _files;

        /// <summary>
        /// The prefix is used as the format string with Name as its argument, so a prefix of "{0}
        /// links" and a Name of "Docs" gives "Docs links".
        /// </summary>
        public string Caption => string.Format(CaptionPrefix, Name);

        public string CaptionPrefix
        {
            get
            {
                // A null or empty stored prefix falls back to the shared resource caption.
                if (string.IsNullOrEmpty(_captionPrefix))
                {
                    return AppStrings.LinkedFilesCaption;
                }
                return _captionPrefix;
            }
            set => _captionPrefix = value;
        }
    }
}
