namespace JalneTia
{
    /// <summary>
    /// Holds the set of file sources to be checked for validity.
    /// </summary>
    public class LinkedFileSources
    {       
        /// <summary>
        /// An array of file sources that can be linked to queried to determined if they point to a valid file
        /// </summary>
        public LinkedFileSource[] FileSources { get; set; }   
    }
}
