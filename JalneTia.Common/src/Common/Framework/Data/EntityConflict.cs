namespace JalneTia
{
    /// <summary>
    /// The server's answer when a submitted entity clashes with its stored copy: either it was
    /// deleted there, or it was changed since it was loaded.
    /// </summary>
    public class EntityConflict
    {
        public bool IsDeleted { get; set; }
    }
}
