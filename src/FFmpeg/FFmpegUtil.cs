/*
 * Runs ffmpeg.exe from the application folder as a windowless child process to cut, join,
 * re-encode, re-level, convert, mix, de-silence or re-tag audio files. Each processing method
 * builds one command line, starts ffmpeg with standard error redirected and drained
 * asynchronously, and blocks the calling thread until the process exits. Exit code 0 leads to
 * Finish, which either plays the result or reports completion according to type. Any other code
 * waits 500 ms and then, on the UI dispatcher, closes the loading indicator, stops playback and
 * shows a failure box. Most methods first call DeletePath for 试听.mp3; Format, ExtractAudio and Md5
 * skip it and pass type "2".
 */
using 录音转文字.Utils;
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace 录音转文字.FFmpeg
{
    public class FFmpegUtil
    {
        /// <summary>
        /// Every method starts this executable. The name is appended without a separator, so this
        /// relies on BaseDirectory already ending with one, as it normally does.
        /// </summary>
        private static string ffmpegPath = AppDomain.CurrentDomain.BaseDirectory + "ffmpeg.exe";
        /// <summary>
        /// 裁剪音频方法.
        /// </summary>
        /// <param name="inputFile">输入路径</param>
        /// <param name="outputFile">输出路径</param>
        /// <param name="start_time">开始时间</param>
        /// <param name="end_time">结束时间</param>
        public static void CutAudio(string inputFile, string outputFile, string start_time, string end_time, string type = "0")
        {
            // Deletes the preview file 试听.mp3 first. -y lets ffmpeg overwrite an existing output
            // instead of stopping to ask.
            DeletePath();
            // -ss and -to come after the input, so they act on the output: ffmpeg reads from the
            // start and keeps only the span between the two times. For example, "00:00:05" and
            // "00:00:12" give a 7-second clip. Both times are inserted unquoted, so they must not
            // contain spaces.
            string arguments = "-y -i \"" + inputFile + "\" -ss " + start_time + " -to " + end_time + " \"" + outputFile + "\" ";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments, // 执行的ffmpeg命令
                    UseShellExecute = false, // 设置为false，以便重定向输出流
                    RedirectStandardError = true, // 重定向标准错误流
                    CreateNoWindow = true // 不创建窗口
                }
            };
            // Start throws if ffmpegPath does not lead to a runnable file, and the exception
            // passes to the caller.
            myProcess.Start();
            // Keeps ffmpeg's progress output on standard error draining. If that stream were
            // redirected but never read, a full pipe could stall the process before WaitForExit
            // returns. No ErrorDataReceived handler is attached, so the lines are read and
            // dropped.
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            // Success is judged by the exit code alone. Code 0 hands the caller's type to Finish,
            // and any nonzero code, such as ffmpeg rejecting an argument, takes the failure
            // branch.
            if (myProcess.ExitCode == 0)
            {
                Finish(type, outputFile);
            }
            else
            {
                // Pauses 500 ms, the same as Finish, and then does all window work inside
                // Dispatcher.Invoke, because the window belongs to the UI thread. Invoke waits for
                // that work, so the modal message box must be dismissed before this method
                // returns.
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }

            myProcess.Close();
            myProcess.Dispose();
        }

        /// <summary>
        /// 对音频进行拼接,本方法需要使用异步.
        /// </summary>
        /// <param name="inputFile1">输入路径1</param>
        /// <param name="inputFile2">输入路径2</param>
        /// <param name="outputFile">输出路径</param>
        public static async Task Splicing(string inputFile1, string inputFile2, string outputFile, string second, string type = "0")
        {
            // The body has no await, so ffmpeg runs and is waited on synchronously. The returned
            // Task is already complete when the caller gets it, and the same holds for Extract.
            DeletePath();
            // Feeds three inputs in order: inputFile1, a silent source from the lavfi aevalsrc
            // generator lasting second seconds, and inputFile2. concat with n=3, v=0 and a=1 joins
            // their audio end to end into [aout], which -map sends to the output. For example,
            // second "1.5" gives file1, then 1.5 seconds of silence, then file2.
            string arguments = "-y -i \"" + inputFile1 + "\" -f lavfi -i \"aevalsrc=0:d=" + second + "\" -i \"" + inputFile2 + "\" -filter_complex \"[0:a][1:a][2:a]concat=n=3:v=0:a=1[aout]\" -map \"[aout]\" \"" + outputFile + "\"";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                Finish(type, outputFile);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }
            myProcess.Close();
            myProcess.Dispose();
        }

        /// <summary>
        /// 提取音频.
        /// </summary>
        /// <param name="inputFilePath">输入路径</param>
        /// <param name="outputFilePath">输出路径</param>
        public static async Task Extract(string inputFilePath, string outputFilePath, string sampleRate, string bitRate, string channels, string type = "0")
        {
            DeletePath();
            // Re-encodes with the given sample rate, bitrate and channel count, and a "k" is
            // appended to bitRate. For example, sampleRate "16000", bitRate "64" and channels "1"
            // produce -ar 16000 -b:a 64k -ac 1, a 16 kHz, 64 kbit/s mono file.
            string arguments = "-y -i \"" + inputFilePath + "\" -ar " + sampleRate + " -b:a " + bitRate + "k -ac " + channels + " \"" + outputFilePath + "\"";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                Finish(type, outputFilePath);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }

            myProcess.Close();
            myProcess.Dispose();
        }

        /// <summary>
        /// 音量增减
        /// </summary>
        public static void Volume(string inputFilePath, string outputFilePath, string volume, string type = "0")
        {
            DeletePath();
            // The volume value goes into the filter unchanged, so either a factor or a decibel
            // gain works. For example, "0.5" halves the amplitude and "6dB" raises it by 6
            // decibels.
            string arguments = "-y -i \"" + inputFilePath + "\" -af \"volume=" + volume + "\" \"" + outputFilePath + "\"";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                Finish(type, outputFilePath);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }
            myProcess.Close();
            myProcess.Dispose();
        }


        /// <summary>
        /// 格式转化
        /// </summary>
        public static void Format(string inputFilePath, string outputFilePath)
        {
            // No codec or format options are given, so ffmpeg picks the container and encoder from
            // the output file's extension. DeletePath is not called here.
            string arguments = "-y -i \"" + inputFilePath + "\" \"" + outputFilePath + "\"";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                // The fixed type "2" is not "1", so Finish only reports completion and never plays
                // the result; ExtractAudio and Md5 do the same.
                Finish("2", outputFilePath);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }
            myProcess.Close();
            myProcess.Dispose();
        }


        /// <summary>
        /// 添加背景音乐.
        /// </summary>
        /// <param name="inputFilePath">人声录音</param>
        /// <param name="inputBackgroundPath">背景音频</param>
        /// <param name="bgmVolume">音量控制</param>
        /// <param name="delaySeconds">延迟</param>
        public static void AddBgm(string inputFilePath, string inputBackgroundPath, string outputFilePath, string audioVolume, string bgmVolume, int delaySeconds, int duration, string type = "0")
        {
            DeletePath();
            // adelay expects milliseconds, so a delay of 3 seconds becomes 3000.
            int delay = delaySeconds * 1000;
            // Input 0 is the background and input 1 is the voice. bgmVolume applies to the
            // background, and audioVolume applies to the voice. The background loops endlessly and
            // is cut by atrim=00:{duration}, which means start 0 and end at duration seconds. The
            // voice is delayed on both channels ("3000|3000"). amix with duration=longest runs to
            // the end of the longer stream. The graph is unquoted, so no value may contain spaces.
            string arguments = string.Format("-i  \"{0}\" -vn -i  \"{1}\"  -vn -y  -filter_complex [0:a]volume={2}[d0];[d0]aloop=loop=-1:size=2e+09[aconcat];[aconcat]atrim=00:{3}[acut];[1]adelay={4}|{5},volume={6}[del1];[acut][del1]amix=2:duration=longest  \"{7}\"", inputBackgroundPath, inputFilePath, bgmVolume, duration, delay, delay, audioVolume, outputFilePath);
            // With delaySeconds 3 and duration 60, the looped background is cut at 60 seconds and
            // the voice starts at 3 seconds. The mix then lasts until whichever ends later: 60
            // seconds, or the voice length plus 3.
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                Finish(type, outputFilePath);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }
            myProcess.Close();
            myProcess.Dispose();
        }

        /// <summary>
        /// 提取音频
        /// </summary>
        public static void ExtractAudio(string inputFilePath, string outputFilePath)
        {
            // -vn drops any video stream and libmp3lame encodes the audio as MP3, so a video file
            // can be used as input.
            string arguments = "-y -i \"" + inputFilePath + "\" -vn -acodec libmp3lame \"" + outputFilePath + "\"";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                Finish("2", outputFilePath);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }
            myProcess.Close();
            myProcess.Dispose();
        }

        /// <summary>
        /// 音频缩减
        /// </summary>
        /// <param name="pauseMilliseconds">停顿时间（毫秒，最小）</param>
        public static void Shorten(string inputFilePath, string outputFilePath, int pauseMilliseconds, string type = "0")
        {
            DeletePath();
            // silenceremove takes seconds, so 500 milliseconds becomes "0.5" whatever the machine's
            // culture.
            string pause = (pauseMilliseconds * 0.001).ToString(CultureInfo.InvariantCulture);
            // stop_periods=-1 applies the removal to silences throughout the file, not only at its
            // end. Audio below -55 dB counts as silence, and the pause length sets how long such a
            // stretch must last before it is trimmed.
            string arguments = " -y -i \"" + inputFilePath + "\" -af silenceremove=stop_periods=-1:stop_duration=" + pause + ":stop_threshold=-55dB \"" + outputFilePath + "\" ";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                Finish(type, outputFilePath);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }
            myProcess.Close();
            myProcess.Dispose();
        }
        /// <summary>
        /// md5修改
        /// </summary>
        public static void Md5(string inputFilePath, string outputFilePath)
        {
            // The 32 hex digits of a new GUID, with hyphens stripped, give a value that differs on
            // every call.
            string md5 = Guid.NewGuid().ToString().Replace("-", "");
            // The value is stored as a metadata entry named md5, so repeated runs on the same
            // input carry different tags.
            string arguments = "-y -i \"" + inputFilePath + "\" -metadata md5=" + md5 + " \"" + outputFilePath + "\"";
            Process myProcess = new Process
            {
                StartInfo =
                {
                    FileName = ffmpegPath,
                    Arguments = arguments,
                    UseShellExecute = false,
                    RedirectStandardError = true,
                    CreateNoWindow = true
                }
            };
            myProcess.Start();
            myProcess.BeginErrorReadLine();
            myProcess.WaitForExit();
            if (myProcess.ExitCode == 0)
            {
                Finish("2", outputFilePath);
            }
            else
            {
                Thread.Sleep(500);
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.StopPlay(null, null);
                    MessageBox.Show("生成失败！");
                });
            }
            myProcess.Close();
            myProcess.Dispose();
        }

        public static void DeletePath()
        {
            // Hands NAudioUtil.DeletePath the path of 试听.mp3 in the application folder and waits
            // for it to finish on the UI thread. The processing methods call this before ffmpeg
            // starts writing.
            Application.Current.Dispatcher.Invoke(() =>
            {
                NAudioUtil.DeletePath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "试听.mp3"));
            });
        }

        private static void Finish(string type, string output)
        {
            Thread.Sleep(500);
            // Only the exact string "1" means preview. On the UI thread, the loading indicator
            // closes, the stop button appears and NAudioUtil.Instance.Play receives the output
            // path. For example, CutAudio with type "1" plays the new clip straight away.
            if ("1" == type)
            {
                Application.Current.Dispatcher.Invoke(() =>
                {
                    var mainWindow = MainWindow.Instance;
                    mainWindow.CloseLoading();
                    mainWindow.ShowStopPlayButton();
                    NAudioUtil.Instance.Play(output);
                });
            }
            else
            {
                // Every other type, including the default "0" and the "2" used by Format,
                // ExtractAudio and Md5, closes the loading indicator and shows the completion
                // message, which blocks until dismissed.
                Application.Current.Dispatcher.Invoke(() =>
                {
                    MainWindow.Instance.CloseLoading();
                    MessageBox.Show("下载完成！");
                });
            }
        }

    }
}
