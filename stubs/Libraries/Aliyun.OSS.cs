// Stand-in for Aliyun.OSS.SDK, which no registry here serves. OssClient keeps each object as a
// file under %TEMP%\oss\<endpoint>\<bucket>\<key>, and the presigned URI is that file's address,
// so whatever reads the URI reads the stored copy back.
using System;
using System.IO;

namespace Aliyun.OSS
{
    public class OssClient
    {
        private readonly string _root;

        public OssClient(string endpoint, string accessKeyId, string accessKeySecret)
        {
            _root = Path.Combine(Path.GetTempPath(), "oss", endpoint);
        }

        public void PutObject(string bucketName, string key, string fileToUpload)
        {
            string objectPath = ObjectPath(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(objectPath));
            File.Copy(fileToUpload, objectPath, true);
        }

        public Uri GeneratePresignedUri(string bucketName, string key)
        {
            return new Uri(ObjectPath(bucketName, key));
        }

        private string ObjectPath(string bucketName, string key)
        {
            return Path.GetFullPath(Path.Combine(_root, bucketName, key));
        }
    }
}
