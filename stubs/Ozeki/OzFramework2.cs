// Stand-in for OzFramework2 (shipped with the Ozeki VoIP SDK, which no package registry serves): only the
// member this project's files call, written from those callers.
using Ozeki.Media;

namespace OzFramework2
{
    /// <summary>One capture format a camera offers.</summary>
    public class VideoCapabilities
    {
        public VideoCapabilities(Resolution resolution)
        {
            Resolution = resolution;
        }

        public Resolution Resolution { get; }
    }
}
