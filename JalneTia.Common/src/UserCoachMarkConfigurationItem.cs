/*
 * Stores one coach mark's key, as an enum name, and whether it is active.
 */
namespace JalneTia
{
    public class UserCoachMarkConfigurationItem
    {
        public string SurpressionKey { get; set; }
        public bool IsActive { get; set; }
    }
}
