namespace CaldeDor.Configuration
{
    /// <summary>
    /// A configuration Provider that handles encrypted configuration sections.
    /// </summary>
    public class EncryptedConfigurationManagerProvider : ConfigurationManagerProvider
    {
        #region Member Variables
        private static string _connectionString;
        private static readonly object instanceLock = new object();
        private readonly string _encryptedSettingNameTail = string.Empty;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedConfigurationManagerProvider"/> class.
        /// </summary>
        /// <param name="encryptedSettingNameTail">The matching 'key' section of the connectionstring. Example: connectionstring 'HRIS' gets 'HRIS' + encryptedSettingNameTail.  If '^' the hash in the app settings must be '^ABC' prefixed to ABC.</param>
        public EncryptedConfigurationManagerProvider(string encryptedSettingNameTail)
        {
            _encryptedSettingNameTail = encryptedSettingNameTail;
        }


        #endregion

        #region Overrides
        /// <summary>
        /// Gets the connection string.
        /// </summary>
        /// <param name="key">The key - only the first requested key is read, its value is then cached.</param>
        /// <param name="parameters">Optional parameters used when looking up the requested key - not used in <see cref="EncryptedConfigurationManagerProvider"/>.</param>
        /// <returns></returns>
        public override string ConnectionString(string key, IAdvancedConfigurationParameters parameters = null)
        {
            lock (instanceLock)
            {
                if (string.IsNullOrWhiteSpace(_connectionString))
                {
                    _connectionString = ConfigurationReader.GetConnectionString(key, _encryptedSettingNameTail);
                }
                return _connectionString;
            }
        }
        #endregion Overrides
    }
}
