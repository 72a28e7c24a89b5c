namespace JalneTia
{
    /// <summary>
    /// A country offered at sign-up, as the sign-up data sends it: its code (ISO region, such as
    /// "AU") and phone code (such as "61"), its states when addresses there need one, with the
    /// word used for them, and whether marketing consent is asked for there.
    /// </summary>
    public class Country
    {
        public int Id { get; set; }
        public string Code { get; set; }
        public string DisplayName { get; set; }
        public string PhoneCode { get; set; }
        public string StateDescription { get; set; }
        public bool GdprOptIn { get; set; }
        public List<CountryState> States { get; set; } = new();

        public bool HasStates => States != null && States.Count > 0;

        public override string ToString() => DisplayName;
    }
}
