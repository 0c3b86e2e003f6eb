/*
 * Singleton audio player that reports the end of playback by setting Delegate_PlayStopped.Send to
 * "0", but only for synthesized audio. Play records whether the track is synthesized and clears
 * _isSwitchPlayer. Dispose stops the player and sets _isSwitchPlayer so that OnPlaybackStopped
 * ignores stop events afterwards.
 */
using NAudio.Wave;
using 录音转文字.Common;

namespace 录音转文字.Utils
{
    /// <summary>
    /// 音频播放Util  NAudio实现
    /// </summary>
    public class NAudioPlayerUtil
    {
        private static readonly NAudioPlayerUtil instance = new NAudioPlayerUtil();
        public static NAudioPlayerUtil Instance { get { return instance; } }

        private IWavePlayer player;
        private MediaFoundationReader reader;
        private bool _isPlaying = false;

        /// <summary>
        /// Starts true so that no stop is reported before the first Play.
        /// </summary>
        private bool _isSwitchPlayer = true;
        /// <summary>
        /// Set per call from Play's isSynth; only synthesized tracks report their stop.
        /// </summary>
        private bool _isSynth = false;

        private NAudioPlayerUtil()
        { 
           
            player = new WaveOutEvent();
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="uri"></param>
        public void Play(string url,bool isSynth=false)
        {
            _isSwitchPlayer = false;
            _isSynth = isSynth;
            // An active player is unhooked, stopped and disposed along with its reader before the
            // new one is built, so switching tracks reports no stop.
            if (player.PlaybackState != PlaybackState.Stopped)
            {
                // 换播时旧播放器停止，不再通知
                player.PlaybackStopped -= OnPlaybackStopped;
                player?.Stop();
                player?.Dispose();
                reader?.Dispose();
            }
            reader = new MediaFoundationReader(url);
            player = new WaveOutEvent();
            player.Init(reader);
            player.PlaybackStopped += OnPlaybackStopped;
            player?.Play();
            _isPlaying = true;
        }

        public void Dispose()
        {
            if(player!=null)
            {
                player?.Stop();
                player?.Dispose();
                _isPlaying = false;
                _isSwitchPlayer = true;
            }
        }

        /// <summary>
        /// Stops are ignored for audio that is not synthesized, after Dispose, or before anything
        /// was played; only a natural stop of a synthesized track gets through.
        /// </summary>
        private void OnPlaybackStopped(object sender, StoppedEventArgs e)
        {
            if (!_isSynth)
            {
                return;
            }
            if (_isSwitchPlayer)
            {
                return;
            }
            
            if (_isPlaying)
            {
                Delegate_PlayStopped.Send = "0";
            }
        }
    }
}
