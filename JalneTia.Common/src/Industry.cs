namespace JalneTia
{
    /// <summary>
    /// A trade offered at sign-up, with the keywords that suggest it from a company name or
    /// e-mail address.
    /// </summary>
    public class Industry
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public int SortOrder { get; set; }
        public List<IndustryKeyword> Keywords { get; set; } = new();

        public override string ToString() => DisplayName;
    }
}
