// Stand-in for the media part of the Ozeki VoIP SDK, which no package registry serves: only the members
// this project's files call, written from those callers. This machine has no audio or video device, so every
// device list is empty and every GetDefaultDevice/GetDevice answers null.
using System.Collections.Generic;

namespace Ozeki.Media
{
    public class AudioDeviceInfo
    {
        public string ProductName { get; set; }
    }

    public class VideoDeviceInfo
    {
        public string Name { get; set; }

        public string DeviceID { get; set; }
    }

    /// <summary>A sound output device. None exists here, so no instance is ever handed out.</summary>
    public class Speaker
    {
        private Speaker(AudioDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
            Volume = 1;
        }

        public AudioDeviceInfo DeviceInfo { get; }

        /// <summary>0 (silent) to 1 (full).</summary>
        public float Volume { get; set; }

        public static List<AudioDeviceInfo> GetDevices() => new List<AudioDeviceInfo>();

        public static Speaker GetDefaultDevice() => null;

        public static Speaker GetDevice(AudioDeviceInfo deviceInfo) => null;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }

    /// <summary>A sound input device. None exists here, so no instance is ever handed out.</summary>
    public class Microphone
    {
        private Microphone(AudioDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
            Volume = 1;
        }

        public AudioDeviceInfo DeviceInfo { get; }

        /// <summary>0 (silent) to 1 (full).</summary>
        public float Volume { get; set; }

        public bool Muted { get; set; }

        public static List<AudioDeviceInfo> GetDevices() => new List<AudioDeviceInfo>();

        public static Microphone GetDefaultDevice() => null;

        public static Microphone GetDevice(AudioDeviceInfo deviceInfo) => null;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }

    /// <summary>A video input device. None exists here, so no instance is ever handed out.</summary>
    public class WebCamera
    {
        private WebCamera(VideoDeviceInfo deviceInfo)
        {
            DeviceInfo = deviceInfo;
        }

        public VideoDeviceInfo DeviceInfo { get; }

        public static List<VideoDeviceInfo> GetDevices() => new List<VideoDeviceInfo>();

        public static WebCamera GetDefaultDevice() => null;

        public static WebCamera GetDevice(string deviceId) => null;

        public void Start()
        {
        }

        public void Stop()
        {
        }
    }

    public enum MediaType
    {
        Audio,
        Video
    }

    public class Resolution
    {
        public Resolution(int width, int height)
        {
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }
    }

    /// <summary>Quality of the outgoing video; Undefined (0) leaves the soft phone's default in place.</summary>
    public enum VideoQuality
    {
        Undefined,
        Low,
        Medium,
        High
    }

    public enum CodecMediaType
    {
        Audio,
        Video
    }

    /// <summary>RTP payload types: the static numbers of the RTP audio/video profile, dynamic ones from 96.</summary>
    public enum CodecPayloadType
    {
        PCMU = 0,
        GSM = 3,
        PCMA = 8,
        G722 = 9,
        G729 = 18,
        H263 = 34,
        theora = 96,
        H264Low = 97,
        TelephoneEvent = 101
    }

    /// <summary>A codec the soft phone offers; the soft phone's EnableCodec/DisableCodec switch Enabled.</summary>
    public class CodecInfo
    {
        public CodecInfo(CodecPayloadType payloadType, CodecMediaType mediaType)
        {
            PayloadType = (int)payloadType;
            MediaType = mediaType;
            Enabled = true;
        }

        public int PayloadType { get; }

        public CodecMediaType MediaType { get; }

        public bool Enabled { get; set; }

        public override string ToString() => ((CodecPayloadType)PayloadType).ToString();
    }
}

namespace Ozeki.Camera
{
    public class WebCameraInfo
    {
        public string Name { get; set; }
    }

    public static class WebCameraFactory
    {
        public static List<WebCameraInfo> GetDevices() => new List<WebCameraInfo>();
    }
}
