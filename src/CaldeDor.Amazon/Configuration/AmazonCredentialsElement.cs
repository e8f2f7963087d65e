using System.Configuration;

namespace CaldeDor.Amazon.Configuration
{
    public class AmazonCredentialsElement : ConfigurationElement
    {
        private const string AccessKeyIdPropertyName = "accessKeyId";
        /// <summary>
        /// AWS Access Key Id.
        /// </summary>
        [ConfigurationProperty(AccessKeyIdPropertyName, IsRequired = true)]
        public string AccessKeyId
        {
            get { return base[AccessKeyIdPropertyName].ToString(); }
        }

        private const string SecretKeyIdPropertyName = "secretKeyId";
        /// <summary>
        /// AWS secret key id.
        /// </summary>
        [ConfigurationProperty(SecretKeyIdPropertyName, IsRequired = true)]
        public string SecretKeyId
        {
            get { return base[SecretKeyIdPropertyName].ToString(); }
        }

        private const string RegionEndpointPropertyName = "regionEndpoint";
        /// <summary>
        /// The AWS Region Endpoint. Required for endpoint signing of requests.
        /// </summary>
        [ConfigurationProperty(RegionEndpointPropertyName, IsRequired = true)]
        public string RegionEndpoint
        {
            get { return base[RegionEndpointPropertyName].ToString(); }
        }
    }
}
