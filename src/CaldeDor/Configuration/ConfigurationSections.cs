/*
 * Picks the configuration section that a saved value goes into.
 */
namespace CaldeDor.Configuration
{
    public enum ConfigurationSections
    {
        /// <summary>
        /// Explicit numbers keep stored values stable if members are reordered.
        /// </summary>
        AppSetting = 0,
        ConnectionString = 1
    }
}
