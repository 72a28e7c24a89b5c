/*
 * Holds the coach mark entries; the getter creates an empty list on first read, so
 * ConfigurationItems never returns null even after null is set.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalneTia
{
    public class UserCoachMarkSettings
    {
        List<UserCoachMarkConfigurationItem> _configurationItems;
        public List<UserCoachMarkConfigurationItem> ConfigurationItems
        {
            get => _configurationItems ??= new List<UserCoachMarkConfigurationItem>();
            set => _configurationItems = value;
        }
    }
}
