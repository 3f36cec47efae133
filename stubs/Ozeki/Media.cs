// Stand-in for the media part of the Ozeki VoIP SDK, which no package registry serves: only the members
// this project's files call. This machine has no audio or video device, so every device list is empty.
using System.Collections.Generic;

namespace Ozeki.Media
{
    public class AudioDeviceInfo
    {
        public string ProductName { get; set; }
    }

    public class Speaker
    {
        public static List<AudioDeviceInfo> GetDevices()
        {
            return new List<AudioDeviceInfo>();
        }
    }

    public class Microphone
    {
        public static List<AudioDeviceInfo> GetDevices()
        {
            return new List<AudioDeviceInfo>();
        }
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
        public static List<WebCameraInfo> GetDevices()
        {
            return new List<WebCameraInfo>();
        }
    }
}
