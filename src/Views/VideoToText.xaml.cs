/*
 * Lets the user queue up to eight video files, turn each into text through a cloud
 * speech-recognition service, and then preview, copy or save the results. Files enter
 * RecordingLists by drag and drop, by a multi-select file dialog or by a folder dialog. Each
 * accepted path whose MediaInfo size and duration are not "0" becomes a Recording with the next
 * id, and the first item switches the view from the upload area to the list. StartConvert checks
 * the login and membership settings, then a worker thread uploads each selected file to object
 * storage, creates a recognition task for its URL and polls that task once a second until it
 * succeeds or fails. Polling stores the raw result and a bracket-stripped text on the Recording,
 * which the preview, copy and download actions read; downloads go to the output folder kept in the
 * "VideoPath" setting.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TencentCloud.Asr.V20190614;
using TencentCloud.Asr.V20190614.Models;
using TencentCloud.Common;
using TencentCloud.Common.Profile;
using 录音转文字.Common;
using 录音转文字.Models;
using 录音转文字.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using DataFormats = System.Windows.DataFormats;
using DragEventArgs = System.Windows.DragEventArgs;
using FolderBrowserDialog = System.Windows.Forms.FolderBrowserDialog;
using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
using iTextSharp.text;
using iTextSharp.text.pdf;
using UserControl = System.Windows.Controls.UserControl;
using Path = System.IO.Path;

namespace 录音转文字.Views;

/// <summary>
/// VideoToText.xaml 的交互逻辑
/// </summary>
public partial class VideoToText : UserControl
{
    /// <summary>
    /// Looks up the open MainWindow once, while the control is being constructed. The loading
    /// overlay, the login popup and the VIP popup all go through this field, so a MainWindow must
    /// already be open by then; otherwise the field stays null.
    /// </summary>
    private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;
    
    public VideoToText()
    {
        InitializeComponent();
        // Runs after InitializeComponent because it writes to the outPath element, which exists
        // only once the XAML has loaded.
        InitOutPath();
    }
    
    /// <summary>
    /// The queue shown in the list. Items are only appended or removed, so ids rise in list order
    /// and a new id is the last id plus one. It becomes the list's ItemsSource only once it holds
    /// an item, and every adding path stops at eight items.
    /// </summary>
    private ObservableCollection<Recording> RecordingLists = new ObservableCollection<Recording>();

    #region 拖拽上传
    /// <summary>
    /// Accepts dropped files and folders. Only the top-level files of a dropped folder are taken,
    /// because Directory.GetFiles does not recurse. The eight-item check runs before each path or
    /// folder file is examined, so the warning appears only while another candidate remains;
    /// filling the eighth slot with the last candidate shows nothing.
    /// </summary>
    private void Recording_Drop(object sender, DragEventArgs e)
    {
        // Drops that carry no file list, such as dragged text, are ignored before the loading
        // overlay is shown.
        if (!e.Data.GetDataPresent(DataFormats.FileDrop)) return;
        
        // The overlay is closed on every exit from here: at the eight-item return and after the
        // loop.
        _mainWindow.ShowLoadingProcessing();
        string[] files = (string[])e.Data.GetData(DataFormats.FileDrop);
        foreach (string path in files)
        {
            // This return skips the end of the method, so the view switch and the overlay close
            // are done here instead. The count is already eight, so the inner check always passes.
            if (RecordingLists.Count == 8)
            {
                if (RecordingLists.Count != 0)
                {
                    addRecording.Visibility = Visibility.Collapsed;
                    showRecordingLists.Visibility = Visibility.Visible;
                    recordingLists.ItemsSource = RecordingLists;
                }
                _mainWindow.CloseLoadingProcessing();
                MessageBox.Show("最多同时上传8个文件！");
                return;
            }
                
            if (File.Exists(path))
            {
                Console.WriteLine("拖拽的文件："+Path.GetFileName(path));
                // The extension is compared in lower case, so a file ending in ".MP4" is taken too.
                string type = Path.GetExtension(Path.GetFileName(path)).ToLowerInvariant();
                if (type == ".mp4" || type == ".avi" || type == ".mov" || type == ".wmv" || type == ".flv"
                    || type == ".mkv")
                {
                    // Example: with ids 1, 2 and 5 in the list, the new item gets 6. Removing the
                    // last item lets its id be handed out again, and an empty list starts again at
                    // 1.
                    int id = 1;
                    if (RecordingLists.Count != 0)
                    {
                        id = RecordingLists.Last().id+1;
                    }
                    string name = Path.GetFileName(path);
                    string size = MediaInfo.GetMediaSize(path);
                    // When MediaInfo reports the size or the duration as the string "0", the file
                    // is skipped without a message and the next path is tried.
                    if ("0" == size)
                    {
                        continue;
                    }
                    else
                    {
                        string time = MediaInfo.GetVideoTime(path);
                        if ("0" == time)
                        {
                            continue;
                        }
                        else
                        {
                            Recording recording = new Recording(
                                id,
                                name,
                                path,
                                size,
                                time,
                                "-1",
                                "待转换",
                                "0",
                                "",
                                ""
                            );
                            RecordingLists.Add(recording);
                            // Always true right after the Add, so the view switches as soon as the
                            // first file is accepted.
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
            else if (Directory.Exists(path))
            {
                Console.WriteLine("拖拽的文件夹："+Path.GetDirectoryName(path));
                string[] folderFiles = Directory.GetFiles(path);
                // An empty folder adds nothing; the paths dropped after it are still processed.
                if (folderFiles.Length == 0)
                {
                    continue;
                }
                for (int i = 0; i < folderFiles.Length; i++)
                {
                    // Same limit as for single files, checked per file inside the folder. A folder
                    // with many videos fills the queue to eight and then ends the whole drop,
                    // including any paths dropped after it.
                    if (RecordingLists.Count == 8)
                    {
                        if (RecordingLists.Count != 0)
                        {
                            addRecording.Visibility = Visibility.Collapsed;
                            showRecordingLists.Visibility = Visibility.Visible;
                            recordingLists.ItemsSource = RecordingLists;
                        }
                        _mainWindow.CloseLoadingProcessing();
                        MessageBox.Show("最多同时上传8个文件！");
                        return;
                    }
                    // Files in the folder without one of the six video extensions are passed over
                    // without a message.
                    string type = Path.GetExtension(Path.GetFileName(folderFiles[i])).ToLowerInvariant();
                    if (type == ".mp4" || type == ".avi" || type == ".mov" || type == ".wmv" || type == ".flv"
                        || type == ".mkv")
                    {
                        int id = 1;
                        if (RecordingLists.Count != 0)
                        {
                            id = RecordingLists.Last().id+1;
                        }
                        string name = Path.GetFileName(folderFiles[i]);
                        string size = MediaInfo.GetMediaSize(folderFiles[i]);
                        if ("0" == size)
                        {
                            continue;
                        }
                        else
                        {
                            string time = MediaInfo.GetVideoTime(folderFiles[i]);
                            if ("0" == time)
                            {
                                continue;
                            }
                            else
                            {
                                Recording recording = new Recording(
                                    id,
                                    name,
                                    folderFiles[i],
                                    size,
                                    time,
                                    "-1",
                                    "待转换",
                                    "0",
                                    "",
                                    ""
                                );
                                RecordingLists.Add(recording);
                            }
                        }
                    }
                }
                // For a folder, the view switch is done once, after all of its files.
                if (RecordingLists.Count != 0)
                {
                    addRecording.Visibility = Visibility.Collapsed;
                    showRecordingLists.Visibility = Visibility.Visible;
                    recordingLists.ItemsSource = RecordingLists;
                }
            }
        }

        _mainWindow.CloseLoadingProcessing();
        // Checks the whole queue, not just this drop. If earlier items are already queued, a drop
        // that adds nothing shows no message.
        if (RecordingLists.Count == 0) MessageBox.Show("请选择视频文件");
    }
    #endregion
    #region 选择文件
    /// <summary>
    /// The dialog's filter limits the choice to the six video extensions, so no extension check
    /// follows. The loading overlay is shown before the dialog opens and is also closed on cancel.
    /// </summary>
    private void ChooseRecordingFile(object sender, RoutedEventArgs e)
    {
        _mainWindow.ShowLoadingProcessing();
        OpenFileDialog dialog = new OpenFileDialog();
        dialog.RestoreDirectory = true;
        dialog.Multiselect = true;
        dialog.Filter = "视频文件|*.mp4;*.avi;*.mov;*.wmv;*.flv;*.mkv;";
        dialog.Title = "录音转文字-选择视频文件";
        string[] filePaths;
        // ShowDialog returns a nullable bool, and its Value is false when the dialog is cancelled
        // or closed.
        if (dialog.ShowDialog().Value)
        {
            filePaths = dialog.FileNames;
        }
        else
        {
            _mainWindow.CloseLoadingProcessing();
            return;
        }

        for (int i = 0; i < filePaths.Length; i++)
        {
            // Files up to the eighth are kept. The rest of the selection is dropped with a
            // warning.
            if (RecordingLists.Count == 8)
            {
                if (RecordingLists.Count != 0)
                {
                    addRecording.Visibility = Visibility.Collapsed;
                    showRecordingLists.Visibility = Visibility.Visible;
                    recordingLists.ItemsSource = RecordingLists;
                }
                _mainWindow.CloseLoadingProcessing();
                MessageBox.Show("最多同时上传8个文件！");
                return;
            }
            
            int id = 1;
            if (RecordingLists.Count != 0)
            {
                id = RecordingLists.Last().id+1;
            }
            string name = Path.GetFileName(filePaths[i]);
            // A file whose size or duration comes back as "0" is skipped without telling the user.
            string size = MediaInfo.GetMediaSize(filePaths[i]);
            if ("0" == size)
            {
                continue;
            }
            else
            {
                string time = MediaInfo.GetVideoTime(filePaths[i]);
                if ("0" == time)
                {
                    continue;
                }
                else
                {
                    Recording recording = new Recording(
                        id,
                        name,
                        filePaths[i],
                        size,
                        time,
                        "-1",
                        "待转换",
                        "0",
                        "",
                        ""
                    );
                    RecordingLists.Add(recording);
                }
            }



        }
        // Unlike the drop handler, no message is shown when nothing ends up queued.
        _mainWindow.CloseLoadingProcessing();
        if (RecordingLists.Count != 0)
        {
            addRecording.Visibility = Visibility.Collapsed;
            showRecordingLists.Visibility = Visibility.Visible;
            recordingLists.ItemsSource = RecordingLists;
        }
    }
    /// <summary>
    /// Takes the top-level files of one chosen folder and filters them by the same six extensions
    /// as the drop handler.
    /// </summary>
    private void ChooseRecordingFiles(object sender, RoutedEventArgs e)
    {
        _mainWindow.ShowLoadingProcessing();
        FolderBrowserDialog dialog = new FolderBrowserDialog();
        dialog.Description = "录音转文字-选择包含视频文件夹";
        dialog.RootFolder = System.Environment.SpecialFolder.Desktop;
        string[] filePaths;

        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            filePaths = Directory.GetFiles(dialog.SelectedPath);
        }
        else
        {
            _mainWindow.CloseLoadingProcessing();
            return;
        }
        
        // An empty folder only closes the overlay; no message is shown.
        if (filePaths.Length == 0)
        {
            _mainWindow.CloseLoadingProcessing();
            return;
        }
        
        for (int i = 0; i < filePaths.Length; i++)
        {
            if (RecordingLists.Count == 8)
            {
                if (RecordingLists.Count != 0)
                {
                    addRecording.Visibility = Visibility.Collapsed;
                    showRecordingLists.Visibility = Visibility.Visible;
                    recordingLists.ItemsSource = RecordingLists;
                }
                _mainWindow.CloseLoadingProcessing();
                MessageBox.Show("最多同时上传8个文件！");
                return;
            }
            
            string type = Path.GetExtension(Path.GetFileName(filePaths[i])).ToLowerInvariant();
            if (type == ".mp4" || type == ".avi" || type == ".mov" || type == ".wmv" || type == ".flv"
                || type == ".mkv")
            {
                int id = 1;
                if (RecordingLists.Count != 0)
                {
                    id = RecordingLists.Last().id+1;
                }
                string name = Path.GetFileName(filePaths[i]);
                string size = MediaInfo.GetMediaSize(filePaths[i]);
                if ("0" == size)
                {
                    continue;
                }
                else
                {
                    string time = MediaInfo.GetVideoTime(filePaths[i]);
                    if ("0" == time)
                    {
                        continue;
                    }
                    else
                    {
                        Recording recording = new Recording(
                            id,
                            name,
                            filePaths[i],
                            size,
                            time,
                            "-1",
                            "待转换",
                            "0",
                            "",
                            ""
                        );
                        RecordingLists.Add(recording);
                    }
                }
            }
            
        }
        _mainWindow.CloseLoadingProcessing();
        if (RecordingLists.Count != 0)
        {
            addRecording.Visibility = Visibility.Collapsed;
            showRecordingLists.Visibility = Visibility.Visible;
            recordingLists.ItemsSource = RecordingLists;
        }
    }

    #endregion
    #region 初始化输出路径
    /// <summary>
    /// Shows the saved output folder, or the desktop when the "VideoPath" setting is null or empty.
    /// The desktop fallback is not written back to the setting.
    /// </summary>
    private void InitOutPath()
    {
        string path = UserInfo.GetSettingString("VideoPath");
        if ("" == path || path == null)
        {
            outPath.Text = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
        }
        else
        {
            outPath.Text = path;
        }
    }
    /// <summary>
    /// Stores the chosen folder under "VideoPath", so InitOutPath restores it next time. Cancelling
    /// changes nothing.
    /// </summary>
    private void ChooseOutPath(object sender, RoutedEventArgs e)
    {
        FolderBrowserDialog dialog = new FolderBrowserDialog();
        dialog.Description = "录音转文字-选择文件夹作为保存路径";
        dialog.RootFolder = System.Environment.SpecialFolder.Desktop;

        if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            string path = dialog.SelectedPath;
            UserInfo.UpdateSettingString("VideoPath", path);
            outPath.Text = path;
        }
    }

    #endregion
    #region 操作文件
    /// <summary>
    /// Matches by id rather than by reference. Ids are unique within the list, so at most one item
    /// is removed. Polling for a task already created keeps going, but the worker thread skips a
    /// file that is no longer in the list.
    /// </summary>
    private void Action_Delete(object sender, RoutedEventArgs e)
    {
        var recording = (sender as FrameworkElement).DataContext as Recording;

        Recording remove = RecordingLists.FirstOrDefault(r => r.id == recording.id);
        if (remove != null)
        {
            RecordingLists.Remove(remove);

            // Emptying the list brings back the upload area. ItemsSource stays bound to the same
            // collection.
            if (RecordingLists.Count() == 0)
            {
                addRecording.Visibility = Visibility.Visible;
                showRecordingLists.Visibility = Visibility.Collapsed;
            }
        }
    }

    /// <summary>
    /// When the item's text is empty, a fixed notice is shown instead of an empty preview window.
    /// </summary>
    private void Action_Preview(object sender, RoutedEventArgs e)
    {
        var recording = (sender as FrameworkElement).DataContext as Recording;
        if (recording.text == "")
        {
            DialogUtil.ShowPreViewTextDialog("该视频无文字信息！");
            return;
        }
        DialogUtil.ShowPreViewTextDialog(recording.text);
    }

    /// <summary>
    /// Writes the item's output in the first checked format, in the order TXT, Word, PDF, SRT;
    /// nothing is written if none is checked. The file name is the part of the video name before
    /// its first dot, so "talk.part1.mp4" gives "talk.txt". For TXT, PDF and SRT, an existing file
    /// of that name is replaced. Errors are reported in a message box.
    /// </summary>
    private void Action_Download(object sender, RoutedEventArgs e)
    {
        var recording = (sender as FrameworkElement).DataContext as Recording;

        string content = recording.text;
        // The folder is read when the button is pressed, so a folder chosen after the conversion
        // still applies.
        string folderPath = outPath.Text;

        if (txt.IsChecked == true)
        {
            try
            {
                string fileName = recording.name.Split('.')[0]+".txt";

                // A missing output folder is created first, so a folder deleted after it was
                // chosen still works here.
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }

                using (StreamWriter writer = File.CreateText(Path.Combine(folderPath, fileName)))
                {
                    writer.Write(content);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存文件时发生错误：" + ex.Message);
            }
        }else if (word.IsChecked == true)
        {
            try
            {
                string fileName = recording.name.Split('.')[0]+".docx";
            
                if (!Directory.Exists(folderPath))
                {
                    Directory.CreateDirectory(folderPath);
                }
            
                string filePath = Path.Combine(folderPath, fileName);

                // Saving as .docx drives an installed Microsoft Word through COM interop. A new
                // Word instance starts, a blank document gets the text as its whole range, the
                // document is saved to filePath, and then it is closed and Word quits.
                Microsoft.Office.Interop.Word._Application wordApp = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Documents wordDocs = wordApp.Documents;
                // Type.Missing fills each optional COM parameter passed by ref, so Word uses its
                // default for that parameter.
                object missing = Type.Missing;
                Microsoft.Office.Interop.Word._Document wordDoc = wordDocs.Add(ref missing, ref missing, ref missing, ref missing);
                missing = Type.Missing;
                wordDoc.Range(ref missing, ref missing).Text = content;
                object saveFileName = filePath;
                missing = Type.Missing;
                wordDoc.SaveAs2(ref saveFileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                missing = Type.Missing;
                wordDoc.Close(ref missing, ref missing, ref missing);
                missing = Type.Missing;
                wordApp.Quit(ref missing,ref missing,ref missing);
                Console.WriteLine("Word文件保存成功！");
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存Word文件时发生错误：" + ex.Message);
            }
        }else if (pdf.IsChecked == true)
        {
            try
            {
                string fileName = recording.name.Split('.')[0]+".pdf";
                string filePath = Path.Combine(folderPath, fileName);
                // iTextSharp builds an A4 document with the whole text as one paragraph. The
                // document is opened before content is added, as iTextSharp requires, and is
                // closed before the writer.
                var doc = new Document(PageSize.A4);
                var writer = PdfWriter.GetInstance(doc, new FileStream(filePath, FileMode.Create));
                doc.Open();
                doc.Add(new Paragraph(content));
                doc.Close();
                writer.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show("保存PDF文件时出现错误：" + ex.Message);
            }
        }else if (srt.IsChecked == true)
        {
            try
            {
                // SRT is built from result, the raw recognition output that still holds the
                // bracketed segments removed from text. Encoding.UTF8 makes the StreamWriter write
                // a byte-order mark first.
                string fileName = recording.name.Split('.')[0]+".srt";
                string filePath = Path.Combine(folderPath, fileName);
                
                using (var writer = new StreamWriter(filePath, false, Encoding.UTF8))
                {
                    // 每段识别结果一条字幕：序号、时间轴、句子、空行
                    writer.Write(SrtUtil.ToSrt(recording.result));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("下载SRT文件时出现错误：" + ex.Message);
            }
        }
    }
    
    /// <summary>
    /// Opens the folder that holds the source video by starting the path up to its last backslash.
    /// A path without a backslash makes Substring throw, and the catch shows the full exception
    /// text.
    /// </summary>
    private void Action_OpenFolder(object sender, RoutedEventArgs e)
    {
        try
        {
            var recording = (sender as FrameworkElement).DataContext as Recording;
            Console.WriteLine(recording.path);
            Process.Start(recording.path.Substring(0,recording.path.LastIndexOf("\\")));
        }
        catch (Exception exception)
        {
            MessageBox.Show(exception.ToString());
        }
    }
    
    /// <summary>
    /// After confirmation, empties the queue and unbinds the list. Tasks already created keep
    /// polling and update Recording objects that are no longer shown, and the worker thread skips
    /// queued files that are no longer in the list.
    /// </summary>
    private void RemoveRecordingFiles(object sender, RoutedEventArgs e)
    {
        var result = System.Windows.MessageBox.Show("确定清除所有文件？", "录音转文字", MessageBoxButton.YesNo);
        if(result != MessageBoxResult.Yes)
            return;
        RecordingLists.Clear();
        recordingLists.ItemsSource = null;
        addRecording.Visibility = Visibility.Visible;
        showRecordingLists.Visibility = Visibility.Collapsed;
    }
    #endregion
    #region 开始
    /// <summary>
    /// Requires a non-empty "userid" setting, else the login popup opens. Then either "vipStatus"
    /// or "isinsvip" must be "1", else the VIP popup opens.
    /// </summary>
    private async void StartConvert(object sender, RoutedEventArgs e)
    {
        if (UserInfo.GetSettingString("userid") == null || "" == UserInfo.GetSettingString("userid"))
        {
            _mainWindow.ShowLoginPopup(null, null);
            return;
        }
        if (UserInfo.GetSettingString("vipStatus") != "1" && UserInfo.GetSettingString("isinsvip") != "1")
        {
            _mainWindow.ShowVipPopup(null, null);
            return;
        }
        
        if (RecordingLists.Count == 0)
        {
            MessageBox.Show("请先选择文件！");
            return;
        }
        
        // The button is enabled again right after the thread starts, not when the conversions
        // finish. Items whose Action is "1" are not submitted again, nor are items in state "0",
        // which an earlier click is still converting. The rest are marked "0" here, before the
        // thread starts, so another click skips them too.
        convertBtn.IsEnabled = false;
        List<Recording> recordings = RecordingLists.Where(r => "1" != r.Action && "0" != r.convertStatus).ToList();
        recordings.ForEach(r => ChangeConvertStatus(r, "0"));
        // The worker thread gets its own list of the selected items, so files added after the
        // click wait for the next click.
        Thread thread = new Thread(() =>
        {
            for (int i = 0; i < recordings.Count; i++)
            {
                // Items deleted from the list meanwhile are skipped.
                if (RecordingLists.Contains(recordings[i]))
                {
                    // Upload and task creation run one file after another on this worker thread.
                    // Only the polling runs separately. A failure puts the item back to "-1".
                    try
                    {
                        // Returns after the first status check of the new task, because polling
                        // reaches its first await only after that check. The remaining checks run
                        // in the background while the next file uploads.
                        Upload(recordings[i],recordings[i].path);
                    }
                    catch (Exception)
                    {
                        // Catches failures in the upload and in task creation. Failures while
                        // polling, including the first check, are handled inside
                        // DescribeTaskStatus.
                        MessageBox.Show(recordings[i].path+"解析失败");
                        ChangeConvertStatus(recordings[i],"-1");
                    }
                }

            }
        });
        thread.Start();
        convertBtn.IsEnabled = true;
    }
    /// <summary>
    /// The first argument is the Recording itself, so deleting or clearing rows meanwhile cannot
    /// move a status to another row. Status "1" also sets action to "1" to mark the item finished.
    /// Any status other than "-1", "0" or "1" changes nothing.
    /// </summary>
    private void ChangeConvertStatus(Recording recording,string status)
    {
        if ("-1" == status)
        {
            recording.convertStatus = "-1";
            recording.convertStatusToolTip = "待转换";
        }
        if ("0" == status)
        {
            recording.convertStatus = "0";
            recording.convertStatusToolTip = "转换中";
        }
        if ("1" == status)
        {
            recording.convertStatus = "1";
            recording.convertStatusToolTip = "转换完成";
            recording.action = "1";
        }
    }
    
    /// <summary>
    /// Uploads the file to object storage and starts recognition on the returned URL. The object
    /// key is "web2/music/", then year/month/day without zero padding (a month of 3 gives "/3/"),
    /// then the user id joined directly to the seconds since 1970. Year, month and day come from
    /// local time and the seconds from UTC. TotalSeconds is a double, so its text can carry a
    /// fractional part. The key always ends in ".mp3", whatever the video's format.
    /// </summary>
    private void Upload(Recording recording,string filePath)
    {
        DateTime dateTime = DateTime.Now;
        Uri uriUrl = AliyunOssUtil.upload("web2/music/" + dateTime.Year.ToString() + "/" +
                                         dateTime.Month.ToString() + "/" +
                                         dateTime.Day.ToString() + "/" +
                                         APP.UserId +
                                         (DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds.ToString() +
                                         ".mp3", filePath, false);
        // The task id that getTaskId returns is not used here, because getTaskId starts the
        // polling itself.
        getTaskId(recording,uriUrl.ToString());
        
    }
    /// <summary>
    /// Creates a recording-file recognition task for the uploaded file's URL with the "16k_zh"
    /// engine model and one channel. It then reads Data.TaskId from the response, starts polling
    /// for that id and returns it. A null or empty URL returns "" without creating a task. A failed
    /// request, or a response without Data or TaskId, throws to the caller.
    /// </summary>
    public string getTaskId(Recording recording,string url)
    {
        if (url == "" || url == null) return "";

        //实例化一个认证对象，入参需要传入腾讯云账户 SecretId 和 SecretKey，此处还需注意密钥对的保密
        //代码泄露可能会导致 SecretId 和 SecretKey 泄露，并威胁账号下所有资源的安全性
        //密钥可前往官网控制台 https://console.cloud.tencent.com/cam/capi 进行获取
        Credential cred = new Credential
        {
            SecretId = "YOUR_SECRET_ID",
            SecretKey = "YOUR_SECRET_KEY"
        };
        //实例化一个client选项，可选的，没有特殊需求可以跳过
        ClientProfile clientProfile = new ClientProfile();
        //实例化一个http选项，可选的，没有特殊需求可以跳过
        HttpProfile httpProfile = new HttpProfile
        {
            Endpoint = "asr.tencentcloudapi.com"
        };

        clientProfile.HttpProfile = httpProfile;
        
        var client = new AsrClient(cred, "", clientProfile);

            var req = new CreateRecTaskRequest
            {
                EngineModelType = "16k_zh",
                ChannelNum = 1,
                SpeakerDiarization = 0,
                SpeakerNumber = 0,
                ResTextFormat = 0,
                SourceType = 0,
                Url = url
            };
            // 通过client对象调用想要访问的接口，需要传入请求对象
            string json = AbstractModel.ToJsonString(client.CreateRecTaskSync(req));
            // The SDK response is turned back into JSON text and parsed again so its fields can be
            // read by name.
            JObject jsonObject = (JObject)JsonConvert.DeserializeObject(json);
            string taskId = jsonObject["Data"]["TaskId"].ToString();
            DescribeTaskStatus(recording,taskId);
            return taskId;
    }

    /// <summary>
    /// 查询任务结果
    /// </summary>
    public async void DescribeTaskStatus(Recording recording,string taskId)
    {
        // A new credential and client are built on every poll, since each round is a fresh call of
        // this method.
        Credential cred = new Credential
        {
            SecretId = "YOUR_SECRET_ID",
            SecretKey = "YOUR_SECRET_KEY"
        };
        
        ClientProfile clientProfile = new ClientProfile();
        //实例化一个http选项，可选的，没有特殊需求可以跳过
        HttpProfile httpProfile = new HttpProfile
        {
            Endpoint = "asr.tencentcloudapi.com"
        };

        clientProfile.HttpProfile = httpProfile;
        
        var client = new AsrClient(cred, "", clientProfile);
        // An exception in the status call or while reading Data.Status or Data.Result ends
        // polling for this task, and the item goes back to pending.
        try
        {
            // TaskId goes through Int64 and is then cast to ulong. Task id text that is not a
            // number throws and ends in the catch below.
            var req = new DescribeTaskStatusRequest
            {
                TaskId = (ulong)Convert.ToInt64(taskId)
            };

            // 返回的resp是一个DescribeTaskStatusResponse的实例，与请求对象对应
            JObject jsonObject =
                (JObject)JsonConvert.DeserializeObject(AbstractModel.ToJsonString(client.DescribeTaskStatusSync(req)));
            // A status of "2" stores the result and finishes the item, and "3" reports a failure
            // and resets the item. Any other value leads to another check one second later, with
            // no limit on the number of rounds.
            if (jsonObject["Data"]["Status"].ToString() == "2")
            {
                string text = jsonObject["Data"]["Result"].ToString();
                recording.result = text;
                // Removes every non-empty bracketed run, so "[x]hi [y]there" becomes "hi there".
                // The unstripped form stays in result for SRT output.
                text = Regex.Replace(text, @"\[[^\]]+\]", "");
                recording.text = text;
                ChangeConvertStatus(recording,"1");
                return;
            }else if (jsonObject["Data"]["Status"].ToString() == "3")
            {
                MessageBox.Show(recording.path+"解析失败");
                ChangeConvertStatus(recording,"-1");
                return;
            }

            // This is the first await, so everything above it runs synchronously on the caller's
            // thread. The recursive call is not awaited, and each round catches its own errors.
            await Task.Delay(1000);
            DescribeTaskStatus(recording,taskId);
        }
        catch
        {
            MessageBox.Show(recording.path+"解析失败");
            ChangeConvertStatus(recording,"-1");
        }
    }
    /// <summary>
    /// Copies the converted text to the clipboard when the row is clicked, but only once the item's
    /// status is "1". For any other item the click does nothing.
    /// </summary>
    private void Copy(object sender, MouseButtonEventArgs e)
    {
        var recording = (sender as FrameworkElement).DataContext as Recording;
        if (recording.convertStatus == "1")
        {
            Clipboard.SetText(recording.text);
        }
    }
    #endregion
}
