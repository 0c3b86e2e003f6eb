/*
 * Lets the user queue up to eight audio files, turn them into text with the Tencent Cloud speech
 * recognition service, and then copy or save the results. Files come in by drag and drop, by a
 * file dialog or by a folder dialog. Each path goes through the same size and duration checks,
 * gets the next id and is appended to RecordingLists, which the list view shows in place of the
 * empty-state panel. StartConvert marks the pending items and hands them to a worker thread.
 * There, Upload passes each file to AliyunOssUtil, getTaskId creates a recognition task for the
 * returned URL, and DescribeTaskStatus polls that task with a one-second pause between queries.
 * The final state and text are written back into the same Recording object, which the preview,
 * copy and download handlers read.
 */
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using TencentCloud.Asr.V20190614;
using TencentCloud.Common;
using TencentCloud.Common.Profile;
using 录音转文字.Common;
using 录音转文字.Models;
using 录音转文字.Utils;

namespace 录音转文字.Views
{
    /// <summary>
    /// RecordingToText.xaml 的交互逻辑
    /// </summary>
    public partial class RecordingToText : UserControl
    {

        /// <summary>
        /// The single list behind the view. Items are only appended or removed, so the last item
        /// holds the highest id, and every add path gives a new item that id plus one. Ids
        /// therefore stay unique within the list, which Action_Delete relies on. The id of a
        /// removed last item is reused, though: with ids 1, 2, 3, deleting 3 makes the next id 3
        /// again, while deleting 2 instead makes it 4.
        /// </summary>
        ObservableCollection<Recording> RecordingLists = new ObservableCollection<Recording>();
        /// <summary>
        /// Looked up once, from the windows open when this control is created. The loading overlay
        /// and the login and VIP popups all go through it, so a MainWindow must already exist by
        /// then.
        /// </summary>
        MainWindow mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        public RecordingToText()
        {
            InitializeComponent();
            // Fills the output folder box before any download can happen; downloads read the
            // folder from outPath.Text at click time.
            InitOutPath();
        }

        private void Recording_Drop(object sender, System.Windows.DragEventArgs e)
        {
            // Only file-drop data is handled; any other drag leaves the control unchanged and
            // shows no overlay.
            if (e.Data.GetDataPresent(System.Windows.DataFormats.FileDrop))
            {
                mainWindow.ShowLoadingProcessing();
                string[] droppedItems = (string[])e.Data.GetData(System.Windows.DataFormats.FileDrop);

                foreach (var item in droppedItems)
                {
                    // The cap is tested before each dropped item, so reaching eight stops the
                    // whole drop even if the remaining items are not audio. For example, with
                    // seven items queued and three audio files dropped, the first is added, the
                    // second triggers the warning and the third is never looked at. The list view
                    // is shown first so the items added so far are visible.
                    if (RecordingLists.Count == 8)
                    {
                        if (RecordingLists.Count != 0)
                        {
                            addRecording.Visibility = Visibility.Collapsed;
                            showRecordingLists.Visibility = Visibility.Visible;
                            recordingLists.ItemsSource = RecordingLists;
                        }

                        mainWindow.CloseLoadingProcessing();
                        MessageBox.Show("最多同时上传8个文件！");
                        return;
                    }


                    // A dropped path is either a file or a folder; anything else is passed over
                    // without a message.
                    if (File.Exists(item))
                    {
                        Console.WriteLine("拖拽的文件：" + Path.GetFileName(item));
                        string extension = Path.GetExtension(Path.GetFileName(item)).ToLowerInvariant();
                        // The extension must be one of seven, including the dot, in any case, so
                        // ".MP3" is taken too.
                        if (!(extension != ".mp3" && extension != ".m4a" && extension != ".aac" && extension != ".flac" && extension != ".ac3" && extension != ".ape" && extension != ".wav"))//.mp3, .m4a, .aac, .flac, .ac3, .ape, and .wav
                        {
                            int id = 1;
                            if (RecordingLists.Count != 0)
                            {
                                id = RecordingLists.Last().id + 1;
                            }
                            string name = Path.GetFileName(item);
                            // MediaInfo returns strings, and a size or duration of "0" counts as
                            // an unreadable file. Such a file is skipped with no message, so a
                            // drop made up only of such files ends with the prompt below if the
                            // list is still empty.
                            string size = MediaInfo.GetMediaSize(item);
                            if (size != "0")
                            {
                                string duration = MediaInfo.GetVideoTime(item);
                                if (duration != "0")
                                {
                                    // A new item starts with "-1" and the 待转换 tooltip, the same
                                    // pair ChangeConvertStatus sets for a waiting item, so its
                                    // convertStatus does not exclude it in StartConvert.
                                    Recording recordingFile = new Recording(id, name, item, size, duration, "-1", "待转换", "0", "", "");
                                    RecordingLists.Add(recordingFile);
                                    if (RecordingLists.Count != 0)
                                    {
                                        addRecording.Visibility = Visibility.Collapsed;
                                        showRecordingLists.Visibility = Visibility.Visible;
                                        recordingLists.ItemsSource = RecordingLists;
                                    }
                                }
                            }
                        }
                    }
                    else if (Directory.Exists(item))
                    {
                        Console.WriteLine("拖拽的文件夹：" + Path.GetDirectoryName(item));
                        // GetFiles lists only the folder's own files, not those in subfolders, and
                        // each one is then filtered by extension like a single dropped file.
                        var files = System.IO.Directory.GetFiles(item);
                        // An empty folder adds nothing; the rest of the drop goes on.
                        if (files.Length == 0)
                        {
                            continue;
                        }
                        for (int i = 0; i < files.Length; i++)
                        {
                            // The cap also applies inside a folder: a folder with more audio files
                            // than free places fills the list, and the drop ends there.
                            if (RecordingLists.Count == 8)
                            {
                                if (RecordingLists.Count != 0)
                                {
                                    addRecording.Visibility = Visibility.Collapsed;
                                    showRecordingLists.Visibility = Visibility.Visible;
                                    recordingLists.ItemsSource = RecordingLists;
                                }
                                mainWindow.CloseLoadingProcessing();
                                MessageBox.Show("最多同时上传8个文件！");
                                return;
                            }

                            string extension = Path.GetExtension(Path.GetFileName(files[i])).ToLowerInvariant();
                            if (!(extension != ".mp3" && extension != ".m4a" && extension != ".aac" && extension != ".flac" && extension != ".ac3" && extension != ".ape" && extension != ".wav"))//.mp3, .m4a, .aac, .flac, .ac3, .ape, and .wav
                            {
                                int id = 1;
                                if (RecordingLists.Count != 0)
                                {
                                    id = RecordingLists.Last().id + 1;
                                }
                                string name = Path.GetFileName(files[i]);
                                string size = MediaInfo.GetMediaSize(files[i]);
                                if (size != "0")
                                {
                                    string duration = MediaInfo.GetVideoTime(files[i]);
                                    if (duration != "0")
                                    {
                                        Recording recordingFile = new Recording(id, name, files[i], size, duration, "-1", "待转换", "0", "", "");
                                        RecordingLists.Add(recordingFile);
                                    }
                                }
                            }
                        }
                        // After each folder, the list view is shown if anything is queued, whether
                        // or not this folder added an item.
                        if (RecordingLists.Count != 0)
                        {
                            addRecording.Visibility = Visibility.Collapsed;
                            showRecordingLists.Visibility = Visibility.Visible;
                            recordingLists.ItemsSource = RecordingLists;
                        }

                    }



                }
                // The prompt appears only when nothing is queued at all; if earlier items exist
                // and this drop adds none, no message appears.
                mainWindow.CloseLoadingProcessing();
                if (RecordingLists.Count == 0)
                {
                    MessageBox.Show("请选择音频文件");
                }

            }
        }

        private void ChooseRecordingFile(object sender, RoutedEventArgs e)
        {
            // The overlay goes up before the dialog opens, so it has to be closed on every way
            // out: on cancel, at the cap, and at the normal end.
            mainWindow.ShowLoadingProcessing();
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            // This filter is the only extension check on this path; the loop below hands every
            // chosen file straight to MediaInfo.
            openFileDialog.Filter = "音频文件|*.mp3;*.m4a;*.aac;*.flac;*.ac3;*.ape;*.wav;"; // 设置文件类型过滤器
            openFileDialog.Title = "录音转文字-选择音频文件"; // 设置对话框标题

            string[] recordingPaths = null;
            if (openFileDialog.ShowDialog() == true)
            {

                recordingPaths = openFileDialog.FileNames;

            }
            else
            {
                mainWindow.CloseLoadingProcessing();
                return;
            }


            for (int i = 0; i < recordingPaths.Length; i++)
            {
                // Chosen files after the list reaches eight are dropped, with a single warning.
                if (RecordingLists.Count == 8)
                {
                    if (RecordingLists.Count != 0)
                    {
                        addRecording.Visibility = Visibility.Collapsed;
                        showRecordingLists.Visibility = Visibility.Visible;
                        recordingLists.ItemsSource = RecordingLists;
                    }
                    mainWindow.CloseLoadingProcessing();
                    MessageBox.Show("最多同时上传8个文件！");
                    return;
                }
                int id = 1;
                if (RecordingLists.Count != 0)
                {
                    id = RecordingLists.Last().id + 1;
                }
                string name = Path.GetFileName(recordingPaths[i]);
                string size = MediaInfo.GetMediaSize(recordingPaths[i]);
                if (size != "0")
                {
                    string duration = MediaInfo.GetVideoTime(recordingPaths[i]);
                    if (duration != "0")
                    {
                        Recording recordingFile = new Recording(id, name, recordingPaths[i], size, duration, "-1", "待转换", "0", "", "");
                        RecordingLists.Add(recordingFile);
                    }
                }
            }
            mainWindow.CloseLoadingProcessing();
            if (RecordingLists.Count != 0)
            {
                addRecording.Visibility = Visibility.Collapsed;
                showRecordingLists.Visibility = Visibility.Visible;
                recordingLists.ItemsSource = RecordingLists;
            }
        }

        private void ChooseRecordingFiles(object sender, RoutedEventArgs e)
        {
            mainWindow.ShowLoadingProcessing();
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.Description = "录音转文字-选择包含音频文件夹"; // 设置对话框描述
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop; // 设置根文件夹

            string[] recordingPaths = null;
            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string selectedFolderPath = folderBrowserDialog.SelectedPath;
                // Only the folder's top-level files are returned. They are filtered by extension
                // below, since a folder may hold anything.
                recordingPaths = System.IO.Directory.GetFiles(selectedFolderPath);
            }
            else
            {
                mainWindow.CloseLoadingProcessing();
                return;
            }

            // An empty folder just closes the overlay and returns, with no message.
            if (recordingPaths.Length == 0)
            {
                mainWindow.CloseLoadingProcessing();
                return;
            }

            for (int i = 0; i < recordingPaths.Length; i++)
            {
                // As with a drop, the cap is tested before each file, so non-audio files that come
                // after the eighth item still trigger the warning.
                if (RecordingLists.Count == 8)
                {
                    if (RecordingLists.Count != 0)
                    {
                        addRecording.Visibility = Visibility.Collapsed;
                        showRecordingLists.Visibility = Visibility.Visible;
                        recordingLists.ItemsSource = RecordingLists;
                    }
                    mainWindow.CloseLoadingProcessing();
                    MessageBox.Show("最多同时上传8个文件！");
                    return;
                }

                string extension = Path.GetExtension(Path.GetFileName(recordingPaths[i])).ToLowerInvariant();
                if (!(extension != ".mp3" && extension != ".m4a" && extension != ".aac" && extension != ".flac" && extension != ".ac3" && extension != ".ape" && extension != ".wav"))//.mp3, .m4a, .aac, .flac, .ac3, .ape, and .wav
                {
                    int id = 1;
                    if (RecordingLists.Count != 0)
                    {
                        id = RecordingLists.Last().id + 1;
                    }
                    string name = Path.GetFileName(recordingPaths[i]);
                    string size = MediaInfo.GetMediaSize(recordingPaths[i]);
                    if (size != "0")
                    {
                        string duration = MediaInfo.GetVideoTime(recordingPaths[i]);
                        if (duration != "0")
                        {
                            Recording recordingFile = new Recording(id, name, recordingPaths[i], size, duration, "-1", "待转换", "0", "", "");
                            RecordingLists.Add(recordingFile);
                        }
                    }
                }
            }
            mainWindow.CloseLoadingProcessing();

            if (RecordingLists.Count != 0)
            {
                addRecording.Visibility = Visibility.Collapsed;
                showRecordingLists.Visibility = Visibility.Visible;
                recordingLists.ItemsSource = RecordingLists;
            }

        }

        private void InitOutPath()
        {
            string result = UserInfo.GetSettingString("RecordingPath");

            // The folder saved by ChooseOutPath is used when present. A missing or empty setting
            // falls back to the user's desktop, which is shown but not saved.
            if ("" == result || result == null)
            {
                outPath.Text = System.Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
            else
            {
                outPath.Text = result;
            }
        }

        private void ChooseOutPath(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.FolderBrowserDialog folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
            folderBrowserDialog.Description = "录音转文字-选择文件夹作为保存路径"; // 设置对话框描述
            folderBrowserDialog.RootFolder = Environment.SpecialFolder.Desktop; // 设置根文件夹

            if (folderBrowserDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string selectedFolderPath = folderBrowserDialog.SelectedPath;
                outPath.Text = selectedFolderPath;
                // Saved so that InitOutPath shows the same folder the next time this control is
                // created.
                UserInfo.UpdateSettingString("RecordingPath", selectedFolderPath);

            }
        }



        private void Action_Delete(object sender, RoutedEventArgs e)
        {
            // Each row carries its Recording as DataContext. The item is found again in the list
            // by id, and nothing happens if it is no longer there.
            Recording recording = (sender as FrameworkElement).DataContext as Recording;
            Recording deleteRecording = RecordingLists.FirstOrDefault(r => r.id == recording.id);
            if (deleteRecording != null)
            {
                RecordingLists.Remove(deleteRecording);
                // When the last item is removed, the empty-state panel comes back; ItemsSource
                // stays bound to the now empty collection.
                if (RecordingLists.Count() == 0)
                {
                    addRecording.Visibility = Visibility.Visible;
                    showRecordingLists.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void Action_Preview(object sender, RoutedEventArgs e)
        {
            Recording recording = (sender as FrameworkElement).DataContext as Recording;
            // An empty text shows a fixed notice instead of a blank dialog.
            if (recording.text == "")
            {
                DialogUtil.ShowPreViewTextDialog("该音频无文字信息！");
                return;
            }
            DialogUtil.ShowPreViewTextDialog(recording.text);
        }

        private async void Action_Download(object sender, RoutedEventArgs e)
        {
            Recording recording = (sender as FrameworkElement).DataContext as Recording;
            string content = recording.text;
            // The format comes from the first checked option in the order txt, Word, PDF, SRT;
            // with none checked, the click does nothing. The content is whatever recording.text
            // holds at the moment of the click.
            string folderPath = outPath.Text;
            if (txt.IsChecked == true)
            {
                try
                {
                    // The name is the part of the audio name before its first dot, so
                    // "talk.part1.mp3" gives "talk.txt", and two items with that prefix write to
                    // the same file. The other formats build their names the same way.
                    string fileName = recording.name.Split('.')[0] + ".txt";

                    // 确保目录存在
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    // 保存文本文件
                    string filePath = Path.Combine(folderPath, fileName);
                    // CreateText replaces an existing file of that name and writes UTF-8 without a
                    // byte order mark.
                    using (StreamWriter writer = File.CreateText(filePath))
                    {
                        await writer.WriteAsync(content);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("保存文件时发生错误：" + ex.Message);
                }
            }
            else if (word.IsChecked == true)
            {
                try
                {
                    string fileName = recording.name.Split('.')[0] + ".docx";

                    // 确保目录存在
                    if (!Directory.Exists(folderPath))
                    {
                        Directory.CreateDirectory(folderPath);
                    }

                    string filePath = Path.Combine(folderPath, fileName);
                    // Starts an instance of Word through COM automation, so Word must be
                    // installed. Quit below ends that instance after the document is saved and
                    // closed. The text is put into the whole-document range as plain text, with no
                    // formatting.
                    Microsoft.Office.Interop.Word.Application wordApp = new Microsoft.Office.Interop.Word.Application();
                    Microsoft.Office.Interop.Word.Document doc = wordApp.Documents.Add();

                    // 写入纯文本内容
                    doc.Range().Text = content;

                    object filePathObj = filePath;  // 将 filePath 声明为一个变量
                    // SaveAs2 takes its file name by reference as an object, which is why a boxed
                    // copy of filePath is used.
                    doc.SaveAs2(ref filePathObj);

                    doc.Close();
                    wordApp.Quit();

                    Console.WriteLine("Word文件保存成功！");
                }
                catch (Exception ex)
                {
                    MessageBox.Show("保存Word文件时发生错误：" + ex.Message);
                }
            }
            else if (pdf.IsChecked == true)
            {
                try
                {
                    string fileName = recording.name.Split('.')[0] + ".pdf";

                    // This branch does not create the folder, so a missing folder makes the
                    // FileStream throw, and the catch reports it; FileMode.Create overwrites an
                    // existing PDF.
                    string filePath = Path.Combine(folderPath, fileName);
                    iTextSharp.text.Document document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                    iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, new FileStream(filePath, FileMode.Create));

                    // The document has to be opened before content is added, and closing it writes
                    // the page out to the stream.
                    document.Open();
                    document.Add(new iTextSharp.text.Paragraph(content));
                    document.Close();
                    writer.Close();

                }
                catch (Exception ex)
                {
                    MessageBox.Show("保存PDF文件时出现错误：" + ex.Message);
                }


            }
            else if (srt.IsChecked == true) // srt格式
            {
                try
                {
                    string fileName = recording.name.Split('.')[0] + ".srt";
                    string filePath = Path.Combine(folderPath, fileName);

                    // Built from recording.result, the raw output kept before the bracketed
                    // timestamps were removed, not from the stripped text. Encoding.UTF8 writes a
                    // byte order mark at the start of the file.
                    using (StreamWriter sw = new StreamWriter(filePath, false, Encoding.UTF8))
                    {
                        // Each segment of the recognition result becomes one numbered block: the
                        // index, its time range, its text, then a blank line.
                        sw.Write(SrtUtil.ToSrt(recording.result));
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show("下载SRT文件时出现错误：" + ex.Message);
                }
            }
        }

        private void Action_OpenFolder(object sender, RoutedEventArgs e)
        {
            try
            {
                Recording recording = (sender as FrameworkElement).DataContext as Recording;
                Console.WriteLine(recording.path);
                // Opens the folder holding the source audio, not the output folder. The folder is
                // the path up to its last backslash; a path with no backslash makes Substring
                // throw, and the catch shows the full exception text.
                System.Diagnostics.Process.Start(recording.path.Substring(0, recording.path.LastIndexOf("\\")));
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show(ex.ToString());
            }
        }

        private void RemoveRecordingFiles(object sender, RoutedEventArgs e)
        {
            MessageBoxResult result = MessageBox.Show("确定清除所有文件？", "录音转文字", MessageBoxButton.YesNo);
            if (result != MessageBoxResult.Yes)
            {
                return;
            }
            // Items already being converted keep polling after the clear and write into objects
            // that are no longer shown. The worker loop skips any item not yet started, since it
            // is no longer in the list.
            RecordingLists.Clear();
            // Every add path sets ItemsSource again when it shows the list.
            recordingLists.ItemsSource = null;
            addRecording.Visibility = Visibility.Visible;
            showRecordingLists.Visibility = Visibility.Collapsed;
        }

        private async void StartConvert(object sender, RoutedEventArgs e)
        {
            // A missing or empty user id opens the login popup and stops here.
            if (UserInfo.GetSettingString("userid") == null || "" == UserInfo.GetSettingString("userid"))
            {
                mainWindow.ShowLoginPopup(null, null);
                return;
            }
            // Conversion goes on when either the vipStatus or the isinsvip setting is "1";
            // otherwise the VIP popup opens.
            if ("1" != UserInfo.GetSettingString("vipStatus") && "1" != UserInfo.GetSettingString("isinsvip"))
            {
                mainWindow.ShowVipPopup(null, null);
                return;
            }
            if (RecordingLists.Count == 0)
            {
                MessageBox.Show("请先选择文件！");
                return;
            }
            convertBtn.IsEnabled = false;
            // Items whose Action is "1" have already finished, and items in state "0" are still
            // being converted by an earlier click; both are skipped. The rest are marked "0" here,
            // before the thread starts, so another click skips them too.
            List<Recording> recordings = RecordingLists.Where(r => "1" != r.Action && "0" != r.convertStatus).ToList();
            recordings.ForEach(r => ChangeConvertStatus(r, "0"));
            // 创建一个线程
            Thread thread = new Thread(() =>
            {

                // Items are handled in list order on this thread. Upload and task creation block
                // for each item in turn. The status polling for an item returns at its first
                // Task.Delay, so later items start while earlier ones are still being transcribed.
                // Items deleted from the list meanwhile are skipped.
                for (var i = 0; i < recordings.Count; i++)
                {
                    // Membership is tested when each item's turn comes. An item deleted or cleared
                    // while earlier items were uploading is never uploaded and keeps state "0" on
                    // its detached object.
                    if (RecordingLists.Contains(recordings[i]))
                    {
                        // If the upload or the task fails, the item goes back to "-1" and can be
                        // converted again.
                        try
                        {
                            // Upload runs the upload and the task creation synchronously on this
                            // thread, so exceptions from either step land in this catch, including
                            // a response without Data.TaskId.
                            Upload(recordings[i], recordings[i].path);
                        }
                        catch (Exception)
                        {
                            // MessageBox.Show blocks this worker thread until the message is
                            // closed, so the next item waits for the user.
                            MessageBox.Show(recordings[i].path + "解析失败");
                            ChangeConvertStatus(recordings[i], "-1");
                        }
                    }
                }
                
            });

            // 启动线程
            thread.Start();
            // This runs as soon as the thread starts, not when conversion ends. Items still in
            // progress stay in state "0", so another click does not start them again.
            convertBtn.IsEnabled = true;
        }

        /// <summary>
        /// The worker thread and the polling calls hold the Recording itself, so deleting or
        /// clearing rows meanwhile cannot move a result to another row.
        /// </summary>
        private void ChangeConvertStatus(Recording recording, String status)
        {
            // The three checks are independent and at most one matches; any other status string
            // leaves the item unchanged.
            if ("-1" == status) //待转换
            {
                recording.convertStatus = "-1";
                recording.convertStatusToolTip = "待转换";
            }
            if ("0" == status) //转换中
            {
                recording.convertStatus = "0";
                recording.convertStatusToolTip = "转换中";
            }
            if ("1" == status) //已转换
            {
                recording.convertStatus = "1";
                recording.convertStatusToolTip = "转换完成";
                // Setting action to "1" is what makes StartConvert skip this item on later runs.
                // The "-1" state leaves it unchanged, so failed items are tried again.
                recording.action = "1";
            }
        }

        private void Upload(Recording recording, String filePath)
        {
            DateTime now = DateTime.Now;

            int year = now.Year;
            int month = now.Month;
            int day = now.Day;
            // The object name is the local year, month and day without zero padding, then
            // APP.UserId joined directly to the UTC seconds since 1970, fraction included. It
            // always ends in ".mp3", whatever the source format. For example, on the 7th of March,
            // a user id of 42 and 1234.5 seconds give web2/music/<year>/3/7/421234.5.mp3.
            Uri url = AliyunOssUtil.upload("web2/music/" + year + "/" + month + "/" + day + "/" + APP.UserId + (DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds + ".mp3", filePath, false);
            // A null Uri makes ToString throw, which the worker's catch turns into a failure;
            // otherwise its text becomes the audio URL of the task.
            getTaskId(recording, url.ToString());
        }

        public string getTaskId(Recording recording, string url)
        {
            // An empty or null URL returns an empty id without creating a task or starting to
            // poll, so nothing here changes the item's status.
            if (url == "" || url == null)
            {
                return "";
            }
            Credential cred = new Credential
            {
                SecretId = "YOUR_SECRET_ID", // 替换为你的腾讯云SecretId
                SecretKey = "YOUR_SECRET_KEY" // 替换为你的腾讯云SecretKey
            };


            // 实例化一个client选项，可选的，没有特殊需求可以跳过
            ClientProfile clientProfile = new ClientProfile();
            // 实例化一个http选项，可选的，没有特殊需求可以跳过
            HttpProfile httpProfile = new HttpProfile();
            httpProfile.Endpoint = "asr.tencentcloudapi.com";
            clientProfile.HttpProfile = httpProfile;

            // An empty region string is passed, and the endpoint set above gives the service host.
            AsrClient client = new AsrClient(cred, "", clientProfile);


            TencentCloud.Asr.V20190614.Models.CreateRecTaskRequest req = new TencentCloud.Asr.V20190614.Models.CreateRecTaskRequest();
            // The task asks for the 16k Chinese engine on one channel, with no speaker separation,
            // and reads the audio from req.Url.
            req.EngineModelType = "16k_zh";
            req.ChannelNum = 1;//固定值
            req.SpeakerDiarization = 0;// 固定值
            req.SpeakerNumber = 0;// 固定值
            req.ResTextFormat = 0;// 固定值 0：识别结果文本(含分段时间戳) 1：识别结果详情（词级别，含标点和时间戳） 3：词级别粒度（不含标点，含时间戳）
            req.SourceType = 0;// 固定值
            req.Url = url;

            // Blocks the worker thread until the service answers; a network or API error throws
            // out of getTaskId to the caller.
            TencentCloud.Asr.V20190614.Models.CreateRecTaskResponse resp = client.CreateRecTaskSync(req);

            String str = AbstractModel.ToJsonString(resp);
            // The response is turned into JSON and parsed back so the id can be read by path. A
            // response with no Data makes the indexer below throw, and that exception also reaches
            // the caller.
            JToken jsonObject = (JObject)JsonConvert.DeserializeObject(str);
            //返回数据
            string taskId = jsonObject["Data"]["TaskId"].ToString();
            // The first status query runs here, before getTaskId returns. After its first
            // one-second wait, the polling goes on from thread-pool threads instead of this one.
            DescribeTaskStatus(recording, taskId);
            return taskId;

        }

        /// <summary>
        /// Polls one task until the service reports status 2 or 3 or a call fails. It is async
        /// void, so callers can neither await it nor see its exceptions. Each round builds a fresh
        /// client, queries once, and then either finishes or waits a second and starts another
        /// round.
        /// </summary>
        public async void DescribeTaskStatus(Recording recording, string taskId)
        {
            Credential cred = new Credential
            {
                SecretId = "YOUR_SECRET_ID", // 替换为你的腾讯云SecretId
                SecretKey = "YOUR_SECRET_KEY" // 替换为你的腾讯云SecretKey
            };


            // 实例化一个client选项，可选的，没有特殊需求可以跳过
            ClientProfile clientProfile = new ClientProfile();
            // 实例化一个http选项，可选的，没有特殊需求可以跳过
            HttpProfile httpProfile = new HttpProfile();
            httpProfile.Endpoint = "asr.tencentcloudapi.com";
            clientProfile.HttpProfile = httpProfile;

            AsrClient client = new AsrClient(cred, "", clientProfile);

            //返回数据
            try
            {
                TencentCloud.Asr.V20190614.Models.DescribeTaskStatusRequest req = new TencentCloud.Asr.V20190614.Models.DescribeTaskStatusRequest();
                // The id text goes through Int64 to ulong; text that is not a number throws
                // FormatException, which the catch below treats like a failed task.
                req.TaskId = (ulong)Convert.ToInt64(taskId);

                TencentCloud.Asr.V20190614.Models.DescribeTaskStatusResponse resp = client.DescribeTaskStatusSync(req);

                String str = AbstractModel.ToJsonString(resp);
                JToken jsonObject = (JObject)JsonConvert.DeserializeObject(str);
                // Any status other than 2 or 3 leads to another round.
                if (jsonObject["Data"]["Status"].ToString() == "2")//转换完成
                {
                    string result = jsonObject["Data"]["Result"].ToString();
                    // result keeps the raw output for the SRT download. text gets the same string
                    // with each bracketed run removed; the pattern needs at least one character
                    // inside the brackets, so "[]" stays. For example, "[0:0.000,0:1.500]  hello"
                    // becomes "  hello", with the leading spaces kept. The status is set only
                    // after both strings are stored, since Copy reads text once it sees "1".
                    recording.result = result;
                    // 使用正则表达式替换中括号及其内容为空字符串
                    result = Regex.Replace(result, @"\[[^\]]+\]", "");
                    recording.text = result;

                    ChangeConvertStatus(recording, "1");
                }
                else if (jsonObject["Data"]["Status"].ToString() == "3")//转换失败
                {
                    MessageBox.Show(recording.path + "解析失败");

                    ChangeConvertStatus(recording, "-1");
                }
                else
                {
                    await Task.Delay(1000);
                    // The recursive call is not awaited, so this round ends as soon as the next
                    // one reaches its own delay. There is no limit on the number of rounds while
                    // the status stays unfinished.
                    DescribeTaskStatus(recording, taskId);
                }
            }
            catch
            {
                // A failed status call or an answer without Data.Status ends the polling; the item
                // goes back to "-1" and can be converted again.
                MessageBox.Show(recording.path + "解析失败");
                ChangeConvertStatus(recording, "-1");
            }
        }

        private void Copy(object sender, MouseButtonEventArgs e)
        {
            Recording recording = (sender as FrameworkElement).DataContext as Recording;
            // Only a finished item is copied, and the clipboard gets the text with the bracketed
            // timestamps removed.
            if (recording.convertStatus == "1")
            {
                Clipboard.SetText(recording.text);
            }
        }
    }
}
