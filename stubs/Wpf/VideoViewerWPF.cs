// Stand-in for VideoViewerWPF of the Ozeki VoIP SDK, which no package registry serves. It is written from this
// project's callers (VideoBehaviour, the SIP view), not from the library itself. It has no video source, so it
// draws nothing and Start/Stop/Clear do nothing.
using System.Windows;

namespace Ozeki.Media
{
    public class VideoViewerWPF : FrameworkElement
    {
        public void Start()
        {
        }

        public void Stop()
        {
        }

        public void Clear()
        {
        }
    }
}
