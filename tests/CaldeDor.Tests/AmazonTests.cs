/*
 * Integration tests for AmazonS3Shim against a local s3rver process. S3Fixture, shared by the test
 * class through IClassFixture, reads the proxy port from the aws element of app.config, locates
 * the stubs folder, and starts s3rver with a fresh temp data folder and two buckets from
 * AmazonS3Shim.Bucket. It then blocks until the port accepts connections; Dispose stops the server
 * and deletes the data.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using CaldeDor.Amazon;
using CaldeDor.Amazon.Configuration;
using Xunit;

namespace CaldeDor.Tests
{
    /// <summary>The caller's section that holds an <see cref="AmazonCredentialsElement"/>.</summary>
    public class AmazonSection : ConfigurationSection
    {
        /// <summary>
        /// Maps the credentials child element to the typed element read by the credentials test.
        /// </summary>
        [ConfigurationProperty("credentials")]
        public AmazonCredentialsElement Credentials => (AmazonCredentialsElement)this["credentials"];
    }

    /// <summary>Starts the s3rver stand-in from stubs/ on the port of the aws proxy in app.config.</summary>
    public class S3Fixture : IDisposable
    {
        private readonly Process server;
        private readonly string dataDir = Path.Combine(Path.GetTempPath(), "s3rver-" + Guid.NewGuid().ToString("N"));

        public S3Fixture()
        {
            var config = XDocument.Load(AppDomain.CurrentDomain.SetupInformation.ConfigurationFile);
            var port = (int)config.Root.Element("aws").Element("proxy").Attribute("port");
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test output folder until one holds stubs/package.json, the folder
            // whose node_modules supplies the s3rver binary.
            while (!File.Exists(Path.Combine(dir.FullName, "stubs", "package.json")))
                dir = dir.Parent;
            Directory.CreateDirectory(dataDir);
            server = Process.Start(new ProcessStartInfo
            {
                FileName = Path.Combine(dir.FullName, "stubs", "node_modules", ".bin", "s3rver"),
                Arguments = $"-d \"{dataDir}\" -a 127.0.0.1 -p {port} -s" +
                            $" --configure-bucket {AmazonS3Shim.Bucket.DispatchManifestTemplates}" +
                            $" --configure-bucket {AmazonS3Shim.Bucket.DispatchManifestTemplatesDev}",
                UseShellExecute = false
            });
            // Tries to connect up to 101 times, 100 ms apart: the filter lets the failure at i =
            // 100 escape, so a server that never opens its port fails the fixture after about ten
            // seconds.
            for (var i = 0; ; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) break;
                }
                catch (SocketException) when (i < 100)
                {
                    Thread.Sleep(100);
                }
            }
        }

        public void Dispose()
        {
            // Waiting for exit before deleting lets the process release its files in dataDir.
            server.Kill();
            server.WaitForExit();
            Directory.Delete(dataDir, true);
        }
    }

    public class AmazonTests : IClassFixture<S3Fixture>
    {
        [Fact]
        public void S3_Get()
        {
            AmazonS3Shim.Initialize("S3RVER", "S3RVER", "us-east-1");
            var bytes = Encoding.UTF8.GetBytes("manifest,1\n");
            using (var client = AmazonS3Shim.CreateClient())
                client.PutObject(new PutObjectRequest
                {
                    BucketName = AmazonS3Shim.Bucket.DispatchManifestTemplates,
                    Key = "templates/a.csv",
                    InputStream = new MemoryStream(bytes)
                });

            // The same key is read twice because each returned stream is disposed after its check.
            using (var file = AmazonS3Shim.GetFile(AmazonS3Shim.Bucket.DispatchManifestTemplates, "templates/a.csv"))
                Assert.Equal(bytes, file.ToArray());
            using (var file = AmazonS3Shim.GetFile(AmazonS3Shim.Bucket.DispatchManifestTemplates, "templates/a.csv"))
                Assert.Equal("manifest,1\n", new StreamReader(file).ReadToEnd());

            // A key absent from the other bucket must surface as AmazonS3Exception.
            Assert.Throws<AmazonS3Exception>(() => AmazonS3Shim.GetFile(AmazonS3Shim.Bucket.DispatchManifestTemplatesDev, "missing"));
        }

        [Fact]
        public void Credentials_FromConfigElement_AndCopy()
        {
            var element = ((AmazonSection)ConfigurationManager.GetSection("amazon")).Credentials;
            // The config values go through the constructor and then the copy constructor, so the
            // asserts check that the copy keeps every field.
            var copy = new AmazonCredentials(new AmazonCredentials(element.AccessKeyId, element.SecretKeyId, element.RegionEndpoint));

            Assert.Equal("KEYID", copy.AwsAccessKeyId);
            Assert.Equal("SECRET", copy.SecretKeyId);
            Assert.Same(RegionEndpoint.EUWest1, copy.RegionEndpoint);
        }
    }
}
