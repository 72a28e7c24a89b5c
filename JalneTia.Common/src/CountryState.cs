namespace JalneTia
{
    /// <summary>
    /// A state or territory of a sign-up country, with the time zone it keeps, so the device's
    /// time zone can preselect it, and whether marketing consent is asked for there.
    /// </summary>
    public class CountryState
    {
        public int Id { get; set; }
        public string DisplayName { get; set; }
        public string TimeZone { get; set; }
        public bool GdprOptIn { get; set; }

        public override string ToString() => DisplayName;
    }
}
