/*
 * A plain data holder keyed by LoginId; every reading is nullable, so a missing value stays null
 * rather than zero.
 */
namespace JalneTia
{
    /// <summary>
    /// A staff member's last reported position.
    /// </summary>
    public class LoginLocationInfo
    {
        public Guid LoginId { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
        public double? Speed { get; set; }
        public double? Course { get; set; }
        public double? Accuracy { get; set; }
        public DateTime? LastUpdated { get; set; }
    }
}
