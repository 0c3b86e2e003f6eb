/*
 * Lets a signed-in VIP user pick or drag in an image, sends it to an OCR web endpoint and shows
 * the recognized text. Both entry points run the same login and VIP checks, then call
 * generalBasic, which fetches an access token, posts the base64 image and returns the raw JSON
 * reply. The handlers parse that reply, join the recognized lines into the text box and call
 * ChangeStatus to swap from the upload panel to the result panel. The main window is shared by
 * every handler for its login popup, VIP popup and loading overlay.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using 录音转文字.Utils;

namespace 录音转文字.Views {
    public partial class PictureToText : UserControl {

        /// <summary>
        /// Resolved once, when the control is constructed, as the first open window of type
        /// MainWindow; it is null if no such window exists at that moment.
        /// </summary>
        private MainWindow _mainWindow = System.Windows.Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        public PictureToText() {
            InitializeComponent();
        }

        private async void ChoosePicture(object sender, RoutedEventArgs e) {
            //检查登录状态
            if (UserInfo.GetSettingString("userid") == null || "".Equals(UserInfo.GetSettingString("userid"))) {
                _mainWindow.ShowLoginPopup(null, null); 
                return;
            }
            //检查Vip状态
            if (!"1".Equals(UserInfo.GetSettingString("vipStatus")) && !"1".Equals(UserInfo.GetSettingString("isinsvip"))) {
                _mainWindow.ShowVipPopup(null, null);
                return;
            }

            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Filter = "视频文件|*.png;*.jpg;*.jpeg;*.bmp;";
            openFileDialog.Title = "录音转文字-选择图片";
            // ShowDialog returns a nullable bool, and a cancelled dialog returns false, which ends
            // the handler before any request is made.
            if (openFileDialog.ShowDialog() == false) { return; }
            try {
                // The overlay shown here is closed on the no-text path, on the error path and
                // inside the line loop below.
                _mainWindow.ShowLoading();
                string result = await generalBasic(openFileDialog.FileName);
                Console.WriteLine(result);
                JObject keyValuePairs = JObject.Parse(result);
                // A reply without words_result_num makes the indexer return null, so ToString
                // throws and the catch block reports the error.
                if ("0".Equals(keyValuePairs["words_result_num"].ToString())) {
                    MessageBox.Show($"转换失败，原因:未检测到文字！");
                    _mainWindow.CloseLoading();
                    return;
                }
                JArray txts = (JArray)keyValuePairs["words_result"];
                string value = "";
                // Lines are joined with no separator, so "Hello" and "World" become "HelloWorld".
                foreach (JToken item in txts) {
                    string txt = item["words"].ToString();
                    value += txt;
                    _mainWindow.CloseLoading();
                }
                this.text.Text = value;
                ChangeStatus("1");
            } catch (Exception ex) {
                MessageBox.Show($"转换失败，原因:{ex.Message}");
                _mainWindow.CloseLoading();
                return;
            }
        }

        /// <summary>
        /// Same checks and the same reply handling as ChoosePicture, but the path comes from the
        /// drag data instead of a dialog.
        /// </summary>
        private async void Picture_Drop(object sender, DragEventArgs e) {
            //检查登录状态
            if (UserInfo.GetSettingString("userid") == null || "".Equals(UserInfo.GetSettingString("userid"))) {
                _mainWindow.ShowLoginPopup(null, null);
                return;
            }
            //检查Vip状态
            if (!"1".Equals(UserInfo.GetSettingString("vipStatus")) && !"1".Equals(UserInfo.GetSettingString("isinsvip"))) {
                _mainWindow.ShowVipPopup(null, null);
                return;
            }
            if (e.Data.GetDataPresent(DataFormats.FileDrop)) {
                string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (files != null && files.Length > 0) {
                    // 处理文件路径
                    string filePath = files[0];
                    // A path that does not exist ends the handler without any message.
                    if (File.Exists(filePath)) {
                        // Lowercasing lets ".PNG" or ".Jpg" match the allowed list.
                        string extension = Path.GetExtension(Path.GetFileName(filePath)).ToLowerInvariant();
                        if (".png" != extension && ".jpg" != extension && ".jpeg" != extension && ".bmp" != extension) {
                            MessageBox.Show("请选择图片");
                            return;
                        }
                        try {
                            _mainWindow.ShowLoading();
                            string result = await generalBasic(filePath);
                            Console.WriteLine(result);
                            JObject keyValuePairs = JObject.Parse(result);
                            if ("0".Equals(keyValuePairs["words_result_num"].ToString())) {
                                MessageBox.Show($"转换失败，原因:未检测到文字！");
                                _mainWindow.CloseLoading();
                                return;
                            }
                            JArray txts = (JArray)keyValuePairs["words_result"];
                            string value = "";
                            foreach (JToken item in txts) {
                                string txt = item["words"].ToString();
                                value += txt;
                                _mainWindow.CloseLoading();
                            }
                            this.text.Text = value;
                            ChangeStatus("1");
                        } catch (Exception ex) {
                            MessageBox.Show($"转换失败，原因:{ex.Message}");
                            _mainWindow.CloseLoading();
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A new token is requested on every call. The method returns the response body unparsed,
        /// so callers must handle both success and error JSON.
        /// </summary>
        public static async System.Threading.Tasks.Task<string> generalBasic(string picturePath) {
            string token = await Token_BaiDu.getBaiDuToken();

            // 通用文字识别
            string url = Common.APP.BaseUrl_baiduAip + "/rest/2.0/ocr/v1/general_basic?access_token=" + token;
            System.Text.Encoding encoding = System.Text.Encoding.UTF8;
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = "post";
            request.KeepAlive = true;
            String image = getFileBase64(picturePath);
            // Base64 text can contain '+', '/' and '=', which have special meaning in a
            // form-encoded body, so the image is URL-encoded before it is sent as the image field.
            String body = "image=" + HttpUtility.UrlEncode(image);
            byte[] bodyBytes = encoding.GetBytes(body);
            // The length must be set before GetRequestStreamAsync opens the body stream, and it
            // must match the bytes written next.
            request.ContentLength = bodyBytes.Length;
            using (System.IO.Stream requestStream = await request.GetRequestStreamAsync()) {
                requestStream.Write(bodyBytes, 0, bodyBytes.Length);
            }

            using HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync();
            using System.IO.Stream responseStream = response.GetResponseStream();
            using System.IO.StreamReader reader = new System.IO.StreamReader(responseStream, System.Text.Encoding.UTF8);
            return await reader.ReadToEndAsync();
        }

        public static string getFileBase64(string fileName) {
            // FileShare.ReadWrite allows the image to be opened even while another process holds
            // it open for writing.
            FileStream filestream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            // The whole file is read into one buffer, so memory use grows with the image size.
            byte[] bytes = new byte[filestream.Length];
            filestream.Read(bytes, 0, (int)filestream.Length);
            string base64 = Convert.ToBase64String(bytes);
            filestream.Close();
            return base64;
        }

        /// <summary>
        /// "0" shows the upload panel and hides the results, and any other value does the reverse.
        /// </summary>
        private void ChangeStatus(string status) {
            if ("0".Equals(status)) {
                addRecording.Visibility = Visibility.Visible;
                showRecordingLists.Visibility = Visibility.Collapsed;
            } else {
                addRecording.Visibility = Visibility.Collapsed;
                showRecordingLists.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Returns to the upload panel but keeps the recognized text in the box.
        /// </summary>
        private void GoBack(object sender, MouseButtonEventArgs e) {
            ChangeStatus("0");
        }

        private void clear(object sender, RoutedEventArgs e) {
            // The text is cleared and the upload panel restored only when the user answers Yes.
            MessageBoxResult result = MessageBox.Show("是否确定清空记录？", "录音转文字", MessageBoxButton.YesNo);
            if (result == MessageBoxResult.Yes) {
                text.Text = string.Empty;
                ChangeStatus("0");
            }
        }

        private void Copy(object sender, RoutedEventArgs e) {
            // 设置剪贴板文本为 TextBox 的文本
            System.Windows.Clipboard.SetText(text.Text);
        }
    }
}
