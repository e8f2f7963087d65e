/*
 * Shared constants for the library, grouped into nested classes by purpose.
 */
namespace CaldeDor
{
    public static class GlobalConstants
    {
        /// <summary>
        /// A status value of zero.
        /// </summary>
        public const int Success = 0;

        /// <summary>
        /// The shared namespace that the DataContract attributes in this library refer to.
        /// </summary>
        public const string DefaultNamespace = "ws.vendor.example";
        /// <summary>
        /// A prefix for embedded resource names; a resource file name is appended after the
        /// trailing dot.
        /// </summary>
        public const string EmbededResources = "CaldeDor.Resources.";
        
        /// <summary>
        /// Key strings used for configuration lookups.
        /// </summary>
        public static class ConfigurationKeys
        {
            public const string IsDevelopment = "IsDevelopment";
            public const string SystemUser = "SystemUser";
            public const string SystemID = "SystemID";
            /// <summary>
            /// These two keys start with a lowercase letter, unlike the others.
            /// </summary>
            public const string LogLevel = "logLevel";
            public const string LogPath = "logPath";
        }
        
        /// <summary>
        /// Names of custom HTTP headers.
        /// </summary>
        public static class HeaderKeys
        {
            public const string ServerTimeStamp = "X-STS";
            public const string ServerID = "X-SID";
        }

        /// <summary>
        /// Security-related constants: a salt string and two file names.
        /// </summary>
        public static class Security
        {
            public const string ShaSolt = "YOUR_SHA_SALT_HERE";

            public const string Puk = "puk.xml";
            public const string Prk = "prk.xml";
        }
    }
}
