namespace JalneTia
{
    /// <summary>
    /// An answer to "how did you hear about us" at sign-up; ids 0 and 99 mean none was given.
    /// </summary>
    public class TrialSource
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public int SortOrder { get; set; }

        public override string ToString() => DisplayName;
    }
}
