/*
 * Holds an AWS access key id, secret key and region, all fixed once constructed; the region is
 * given as a system name and resolved to a RegionEndpoint.
 */
using Amazon;

namespace CaldeDor.Amazon
{
    /// <summary>
    /// Enables storage of Amazon credentials
    /// </summary>
    public class AmazonCredentials
    {
        /// <summary>
        /// Passing null throws here; the copied region goes back through its system name.
        /// </summary>
        public AmazonCredentials(AmazonCredentials credentials) : this(credentials.AwsAccessKeyId, credentials.SecretKeyId, credentials.RegionEndpoint.SystemName)
        {

        }

        public AmazonCredentials(string awsAccessKeyId, string secretKeyId, string regionEndpoint)
        {
            AwsAccessKeyId = awsAccessKeyId;
            SecretKeyId = secretKeyId;
            RegionEndpoint = RegionEndpoint.GetBySystemName(regionEndpoint);
        }

        public string AwsAccessKeyId { get; private set; }

        public string SecretKeyId { get; private set; }

        public RegionEndpoint RegionEndpoint { get; private set; }
    }
}
