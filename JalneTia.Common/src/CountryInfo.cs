namespace JalneTia
{
    /// <summary>
    /// The country of a company profile, carried beside its id for display and phone numbers.
    /// </summary>
    public class CountryInfo
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string PhoneCode { get; set; }
    }
}
