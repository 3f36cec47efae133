using System;
using System.Collections.Generic;
using System.IO;
using System.Media;
using Ozeki.Media;
using Ozeki.VoIP;

namespace GUI.Models.SIP
{
    /// <summary>
    /// The softphone's media: the chosen microphone, speaker and camera, which run while a call's
    /// audio or the video is attached, and the local tones (ringtone, ringback, DTMF keys), which
    /// are generated here and played on the default sound output.
    /// </summary>
    public class MediaHandlers : IDisposable
    {
        #region Fields

        /// <summary>
        /// Sample rate of the generated tones (16-bit mono PCM).
        /// </summary>
        private const int SampleRate = 8000;

        /// <summary>
        /// Row and column frequencies of the DTMF keys.
        /// </summary>
        private static readonly int[] DtmfRows = { 697, 770, 852, 941 };
        private static readonly int[] DtmfColumns = { 1209, 1336, 1477, 1633 };

        private readonly object _sync = new object();

        private SoundPlayer _player;
        private string _playing;
        private bool _isRingtone;
        private bool _isRingback;
        private DtmfNamedEvents? _dtmf;
        private float _toneVolume = 1;

        private IPhoneCall _audioCall;
        private IPhoneCall _videoCall;
        private WebCamera _camera;
        private bool _isVideo;

        #endregion

        #region Constructors

        /// <summary>
        /// Starts with the system's default devices; each may be null where none exists.
        /// </summary>
        public MediaHandlers()
        {
            Microphone = Microphone.GetDefaultDevice();
            Speaker = Speaker.GetDefaultDevice();
            _camera = WebCamera.GetDefaultDevice();
        }

        #endregion

        #region Devices

        public Microphone Microphone { get; private set; }

        public Speaker Speaker { get; private set; }

        /// <summary>
        /// The devices present now: each read asks the system again, so a refresh sees new ones.
        /// </summary>
        public List<AudioDeviceInfo> Microphones => Microphone.GetDevices();

        public List<AudioDeviceInfo> Speakers => Speaker.GetDevices();

        public List<VideoDeviceInfo> Cameras => WebCamera.GetDevices();

        /// <summary>
        /// Uses another microphone, keeping the volume and mute of the current one; it runs at
        /// once when a call's audio is attached.
        /// </summary>
        public void ChangeMicrophone(AudioDeviceInfo deviceInfo)
        {
            lock (_sync)
            {
                var microphone = Microphone.GetDevice(deviceInfo);
                if (microphone == null || microphone == Microphone)
                {
                    return;
                }

                if (Microphone != null)
                {
                    microphone.Volume = Microphone.Volume;
                    microphone.Muted = Microphone.Muted;
                    Microphone.Stop();
                }

                Microphone = microphone;
                if (_audioCall != null)
                {
                    Microphone.Start();
                }
            }
        }

        /// <summary>
        /// Uses another speaker at the volume of the current one; it runs at once when a call's
        /// audio is attached.
        /// </summary>
        public void ChangeSpeaker(AudioDeviceInfo deviceInfo)
        {
            lock (_sync)
            {
                var speaker = Speaker.GetDevice(deviceInfo);
                if (speaker == null || speaker == Speaker)
                {
                    return;
                }

                if (Speaker != null)
                {
                    speaker.Volume = Speaker.Volume;
                    Speaker.Stop();
                }

                Speaker = speaker;
                if (_audioCall != null)
                {
                    Speaker.Start();
                }
            }
        }

        /// <summary>
        /// Uses another camera; it runs at once when a call takes the video.
        /// </summary>
        public void ChangeCamera(string deviceId)
        {
            lock (_sync)
            {
                var camera = WebCamera.GetDevice(deviceId);
                if (camera == null || camera == _camera)
                {
                    return;
                }

                _camera?.Stop();
                _camera = camera;
                UpdateCamera();
            }
        }

        /// <summary>
        /// Called when the speaker volume changes: the local tones follow it.
        /// </summary>
        public void CustomSpeaker_LevelChanged(Speaker sender, float level)
        {
            lock (_sync)
            {
                _toneVolume = Math.Max(0, Math.Min(1, level));
                // The tone playing is rebuilt at the new level.
                _playing = null;
                UpdateTone();
            }
        }

        #endregion

        #region Call media

        /// <summary>
        /// The call's audio goes through the microphone and the speaker, which run until it is
        /// detached.
        /// </summary>
        public void AttachAudio(IPhoneCall call)
        {
            lock (_sync)
            {
                _audioCall = call;
                Microphone?.Start();
                Speaker?.Start();
            }
        }

        public void DetachAudio()
        {
            lock (_sync)
            {
                if (_audioCall == null)
                {
                    return;
                }

                _audioCall = null;
                Microphone?.Stop();
                Speaker?.Stop();
            }
        }

        /// <summary>
        /// The call that gets the camera's picture while the video is on.
        /// </summary>
        public void AttachVideo(IPhoneCall call)
        {
            lock (_sync)
            {
                _videoCall = call;
                UpdateCamera();
            }
        }

        public void DetachVideo()
        {
            lock (_sync)
            {
                _videoCall = null;
                UpdateCamera();
            }
        }

        /// <summary>
        /// The user's switch for sending video.
        /// </summary>
        public void StartVideo()
        {
            lock (_sync)
            {
                _isVideo = true;
                UpdateCamera();
            }
        }

        public void StopVideo()
        {
            lock (_sync)
            {
                _isVideo = false;
                UpdateCamera();
            }
        }

        /// <summary>
        /// The camera runs while the video is on and a call takes its picture.
        /// </summary>
        private void UpdateCamera()
        {
            if (_isVideo && _videoCall != null)
            {
                _camera?.Start();
            }
            else
            {
                _camera?.Stop();
            }
        }

        #endregion

        #region Tones

        /// <summary>
        /// The incoming-call ring, repeated until stopped.
        /// </summary>
        public void StartRingtone()
        {
            lock (_sync)
            {
                _isRingtone = true;
                UpdateTone();
            }
        }

        public void StopRingtone()
        {
            lock (_sync)
            {
                _isRingtone = false;
                UpdateTone();
            }
        }

        /// <summary>
        /// The tone an outgoing call hears while the other side rings.
        /// </summary>
        public void StartRingback()
        {
            lock (_sync)
            {
                _isRingback = true;
                UpdateTone();
            }
        }

        public void StopRingback()
        {
            lock (_sync)
            {
                _isRingback = false;
                UpdateTone();
            }
        }

        /// <summary>
        /// The key's tone sounds until StopDtmf of the same key; meanwhile it covers a ring.
        /// </summary>
        public void StartDtmf(DtmfNamedEvents signal)
        {
            lock (_sync)
            {
                _dtmf = signal;
                UpdateTone();
            }
        }

        public void StopDtmf(DtmfNamedEvents signal)
        {
            lock (_sync)
            {
                if (_dtmf != signal)
                {
                    return;
                }

                _dtmf = null;
                UpdateTone();
            }
        }

        /// <summary>
        /// Ends all sound output: every tone and the speaker.
        /// </summary>
        public void StopWavPlayback()
        {
            lock (_sync)
            {
                _isRingtone = _isRingback = false;
                _dtmf = null;
                UpdateTone();
                Speaker?.Stop();
            }
        }

        /// <summary>
        /// Ends all sound input: the microphone is the only recorder.
        /// </summary>
        public void StopWavRecording()
        {
            lock (_sync)
            {
                Microphone?.Stop();
            }
        }

        /// <summary>
        /// Plays the tone wanted now (a key before the ring, the ring before ringback), or none.
        /// The sound output plays one sound at a time.
        /// </summary>
        private void UpdateTone()
        {
            string wanted = _dtmf != null ? _dtmf.ToString()
                : _isRingtone ? "Ringtone"
                : _isRingback ? "Ringback"
                : null;
            if (wanted == _playing)
            {
                return;
            }

            _player?.Stop();
            _player?.Dispose();
            _player = null;
            _playing = wanted;
            if (wanted == null || _toneVolume <= 0)
            {
                return;
            }

            try
            {
                _player = new SoundPlayer(BuildTone(wanted));
                _player.PlayLooping();
            }
            catch (Exception)
            {
                // No sound output: the call goes on silently.
                _player = null;
            }
        }

        /// <summary>
        /// One period of a tone as a WAV stream: pairs of frequencies, each sounding for its
        /// milliseconds, then the silence after it.
        /// </summary>
        private Stream BuildTone(string tone)
        {
            switch (tone)
            {
                case "Ringtone":
                    // Two short rings, then a pause.
                    return Wave((440, 480, 400, 200), (440, 480, 400, 2000));
                case "Ringback":
                    return Wave((440, 480, 2000, 4000));
                default:
                    var key = (int)_dtmf.Value;
                    // 0-9 are their own values, then *, #, A-D.
                    int row, column;
                    if (key == 0) { row = 3; column = 1; }
                    else if (key <= 9) { row = (key - 1) / 3; column = (key - 1) % 3; }
                    else if (key == 10) { row = 3; column = 0; }
                    else if (key == 11) { row = 3; column = 2; }
                    else { row = key - 12; column = 3; }
                    return Wave((DtmfRows[row], DtmfColumns[column], 1000, 0));
            }
        }

        private Stream Wave(params (int Low, int High, int OnMs, int OffMs)[] parts)
        {
            var samples = new List<short>();
            foreach (var part in parts)
            {
                var on = SampleRate * part.OnMs / 1000;
                for (var i = 0; i < on; i++)
                {
                    var t = (double)i / SampleRate;
                    var value = (Math.Sin(2 * Math.PI * part.Low * t) + Math.Sin(2 * Math.PI * part.High * t)) / 2;
                    samples.Add((short)(value * short.MaxValue * 0.5 * _toneVolume));
                }

                samples.AddRange(new short[SampleRate * part.OffMs / 1000]);
            }

            var stream = new MemoryStream();
            var writer = new BinaryWriter(stream);
            var dataLength = samples.Count * 2;
            writer.Write(new[] { 'R', 'I', 'F', 'F' });
            writer.Write(36 + dataLength);
            writer.Write(new[] { 'W', 'A', 'V', 'E', 'f', 'm', 't', ' ' });
            writer.Write(16);
            writer.Write((short)1);
            writer.Write((short)1);
            writer.Write(SampleRate);
            writer.Write(SampleRate * 2);
            writer.Write((short)2);
            writer.Write((short)16);
            writer.Write(new[] { 'd', 'a', 't', 'a' });
            writer.Write(dataLength);
            foreach (var sample in samples)
            {
                writer.Write(sample);
            }

            writer.Flush();
            stream.Position = 0;
            return stream;
        }

        #endregion

        /// <summary>
        /// Stops every tone and device and lets them go.
        /// </summary>
        public void Dispose()
        {
            lock (_sync)
            {
                StopWavPlayback();
                StopWavRecording();
                _audioCall = _videoCall = null;
                StopVideo();
            }
        }
    }
}
