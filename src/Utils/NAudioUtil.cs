/*
 * Singleton preview player that keeps MainWindow's play controls in step: switching to a new URL
 * and every stop event both call MainWindow.StopPlay. Dispose also deletes 试听.mp3 from the
 * application directory. Play shows a generic failure message instead of throwing when the reader
 * or output cannot be opened.
 */
using NAudio.Wave;
using System;
using System.Linq;
using System.Windows;

namespace 录音转文字.Utils
{
    public class NAudioUtil
    {
        private static readonly NAudioUtil instance = new NAudioUtil();
        public static NAudioUtil Instance { get { return instance; } }
        /// <summary>
        /// Captured once when the singleton is built; it is null if no MainWindow is open at that
        /// moment.
        /// </summary>
        private MainWindow _mainWindow = Application.Current.Windows.Cast<Window>().FirstOrDefault(window => window is MainWindow) as MainWindow;

        private IWavePlayer player;
        private MediaFoundationReader reader;
        private bool _isPlaying = false;
        private string _url;

        private NAudioUtil()
        {
            player = new WaveOutEvent();
        }


        public void Play(string url)
        {
            try
            {
                _url = url;
                // The old handler is removed before Stop, so StopPlay is called once here
                // explicitly and not a second time from the event.
                if (player.PlaybackState != PlaybackState.Stopped)
                {
                    player.PlaybackStopped -= OnPlaybackStopped;
                    reader?.Dispose();
                    player?.Stop();
                    player?.Dispose();
                    _mainWindow.StopPlay(null, null);
                }

                reader = new MediaFoundationReader(url);
                player = new WaveOutEvent();
                player.Init(reader);
                player.PlaybackStopped += OnPlaybackStopped;
                player?.Play();
                _isPlaying = true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a bad URL or an unsupported format, releases the partly
                // built objects and shows one generic message.
                reader?.Dispose();
                player?.Stop();
                player?.Dispose();
                MessageBox.Show("生成失败！");
                return;
            }

        
        }

        public void Dispose()
        {
            if (player != null)
            {
                reader?.Dispose();
                player?.Stop();
                player?.Dispose();
                _isPlaying = false;
                // The reader is disposed before this delete so that its open handle does not block
                // deleting the preview file.
                DeletePath(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "试听.mp3"));
            }
        }
        /// <summary>
        /// Errors such as a locked file are ignored, so the deletion is best effort.
        /// </summary>
        public static void DeletePath(string path)
        {
            try
            {
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
            }
            catch(Exception ex)
            {

            }
        }

        /// <summary>
        /// Runs on natural end or on a playback error; it frees the reader and player and tells
        /// MainWindow that playback ended.
        /// </summary>
        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        { 
            reader?.Dispose();
            player?.Stop();
            player?.Dispose();
            _mainWindow.StopPlay(null,null);
        }
    }
}
