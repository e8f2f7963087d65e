namespace CaldeDor
{
    public class Section : CachableConfiguration
    {
        /// <summary>
        /// Gets a configuration section using the configured configuration provider.
        /// </summary>
        /// <param name="sectionName">The name of the configuration section to retrieve.</param>
        /// <returns>An object representing the requested configuration section.  If the section does not exist, null is returned.</returns>
        public object GetSection(string sectionName)
        {
            return DraririxConfig.InternalProvider.GetSection(sectionName);
        }
    }
}
