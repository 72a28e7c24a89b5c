namespace JalneTia
{
    /// <summary>
    /// A word that, found in a company name or e-mail address, suggests the industry it belongs to.
    /// </summary>
    public class IndustryKeyword
    {
        public int IndustryId { get; set; }
        public string Keyword { get; set; }
    }
}
