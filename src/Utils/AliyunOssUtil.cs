/*
 * Uploads a local file to a fixed OSS bucket and returns a signed URL to it, optionally showing
 * the main window's upload-loading dialog meanwhile.
 */
using Aliyun.OSS;
using System;
using System.Windows;

namespace 录音转文字.Utils
{
    public static class AliyunOssUtil
    {
        public static string bucketName = "webtts";
        private const string accessKeyId = "YOUR_OSS_ACCESS_KEY_ID";
        private const string accessKeySecret = "YOUR_OSS_ACCESS_KEY_SECRET";
        private const string endpoint = "oss-cn-qingdao.aliyuncs.com";
        /// <summary>
        /// The dialog calls go through Dispatcher.Invoke so this can run off the UI thread, and
        /// PutObject blocks until the upload ends. On any failure the dialog is closed, the
        /// exception text is shown, and the exception is rethrown, so callers still see it.
        /// </summary>
        public static Uri upload(string objectName, string localFilename, bool isShowLoading = true)
        {
            Uri filePath;
            try
            {
                if (isShowLoading)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {

                        DialogUtil.ShowLoadingUploadDialog();
                    });
                }
                var client = new OssClient(endpoint, accessKeyId, accessKeySecret);
                client.PutObject(bucketName, objectName, localFilename);
                // The returned Uri is a signed link to the object just uploaded rather than a
                // plain bucket path.
                filePath = client.GeneratePresignedUri(bucketName, objectName);
                if (isShowLoading)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DialogUtil.CloseLoadingUploadDialog();
                    });
                }
                return filePath;
            }catch(Exception ex)
            {
                if (isShowLoading)
                {
                    Application.Current.Dispatcher.Invoke(() =>
                    {
                        DialogUtil.CloseLoadingUploadDialog();
                    });
                }
                MessageBox.Show(ex.ToString());
                throw;
            }
           
        }

    }
}
