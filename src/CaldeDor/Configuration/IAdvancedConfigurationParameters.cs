namespace CaldeDor.Configuration
{
    public interface IAdvancedConfigurationParameters
    {
        /// <summary>
        /// Specifies where the configuration files are located.
        /// </summary>
        /// <value>
        /// If it is <c>null</c>. The configuration paths are located in the current execution folder.
        /// </value>
        string FilePath { get; }
    }
}
