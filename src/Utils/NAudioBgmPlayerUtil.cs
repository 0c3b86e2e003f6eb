/*
 * Singleton background-music player that loops one track. Each Play builds a fresh
 * MediaFoundationReader and WaveOutEvent and stores the URL. When playback stops while _isPlaying
 * is set, the same URL is played again. Dispose stops playback and clears _isPlaying.
 */
using NAudio.Wave;

namespace 录音转文字.Utils
{
    /// <summary>
    /// 背景音播放Util  NAudio实现
    /// </summary>
    public class NAudioBgmPlayerUtil
    {
        private static readonly NAudioBgmPlayerUtil instance = new NAudioBgmPlayerUtil();
        public static NAudioBgmPlayerUtil Instance { get { return instance; } }

        private IWavePlayer player;
        private MediaFoundationReader reader;
        private bool _isPlaying = false;
        private string _url;

        private NAudioBgmPlayerUtil()
        {
            player = new WaveOutEvent();
        }
   

        public void Play(string url)
        {
            _url = url;
            // A player that is still playing or paused is unhooked before Stop, so stopping it for
            // a new track does not loop back into Play.
            if(player.PlaybackState != PlaybackState.Stopped)
            {
                // 换曲时旧播放器的停止不再触发循环
                player.PlaybackStopped -= OnPlaybackStopped;
                player?.Stop();
            }
            player?.Dispose();
            reader?.Dispose();

            // MediaFoundationReader accepts a file path or URL; unreadable input throws here and
            // propagates to the caller.
            reader = new MediaFoundationReader(url);
            player = new WaveOutEvent();
            player.Init(reader);
            player.PlaybackStopped += OnPlaybackStopped;
            player?.Play();
            _isPlaying = true;
        }

        public void Dispose()
        {
            if (player != null)
            {
                player?.Stop();
                player?.Dispose();
                _isPlaying = false;
            }
        }

        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            // 处理循环逻辑
            if (_isPlaying)
            {
                // Reaching the end of the track also raises PlaybackStopped, so this restart is
                // what makes the music loop.
                Play(_url);
            }
        }
    }
}
