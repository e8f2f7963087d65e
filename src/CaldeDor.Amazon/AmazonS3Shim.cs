/*
 * Keeps one process-wide set of S3 credentials and region in static properties and reads S3
 * objects into memory with them. Initialize must run before CreateClient, which builds a new
 * client from whatever those properties hold at call time. GetFile uses a fresh client per call,
 * copies the object body into a MemoryStream in 8 KB chunks and returns it rewound.
 */
using Amazon;
using Amazon.S3;
using Amazon.S3.IO;
using Amazon.S3.Model;
using System;
using System.IO;

namespace CaldeDor.Amazon
{
    public class AmazonS3Shim
    {
        public static class Bucket
        {
            public static readonly string DispatchManifestTemplates = "dispatchmanifesttemplates";

            public static readonly string DispatchManifestTemplatesDev = "dispatchmanifesttemplates-dev";
        }

        public static string AWSAccessKey { get; set; }

        public static string AWSSecretKey { get; set; }

        /// <summary>
        /// Stored as a name and resolved anew on every CreateClient call.
        /// </summary>
        private static string RegionEndpointName { get; set; }

        public static void Initialize(string AWSAccessKey, string AWSSecretKey, string regionEndpoint)
        {
            AmazonS3Shim.AWSAccessKey = AWSAccessKey;
            AmazonS3Shim.AWSSecretKey = AWSSecretKey;
            RegionEndpointName = regionEndpoint;
        }

        public static IAmazonS3 CreateClient()
        {
            return AWSClientFactory.CreateAmazonS3Client(AWSAccessKey, AWSSecretKey, RegionEndpoint.GetBySystemName(RegionEndpointName));
        }

        /// <summary>
        /// Gets a Amazon S3 file as a memory stream.
        /// </summary>
        /// <param name="bucketName">The S3 bucket name</param>
        /// <param name="fileKey">The S3 file key for the file within the given bucket.</param>
        /// <returns>A Memory stream for the file.</returns>
        public static MemoryStream GetFile(string bucketName, string fileKey)
        {
            using (var client = CreateClient())
            {
                // The response is disposed when this block exits, so its body is copied out first.
                using (var fileResponse = client.GetObject(new GetObjectRequest { BucketName = bucketName, Key = fileKey }))
                {
                    byte[] buffer = new byte[8192];
                    var memoryStream = new MemoryStream();
                    try
                    {
                        int bytesRead;
                        while ((bytesRead = fileResponse.ResponseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            memoryStream.Write(buffer, 0, bytesRead);
                        }
                    }
                    catch
                    {
                        // On a failed read the partial stream is disposed and the error rethrown;
                        // on success the caller owns and must dispose it.
                        memoryStream.Dispose();
                        throw;
                    }
                    // Writing leaves the position at the end, so it is reset to 0 for the caller's
                    // reads.
                    memoryStream.Position = 0;
                    return memoryStream;
                }
            }
        }
    }
}
