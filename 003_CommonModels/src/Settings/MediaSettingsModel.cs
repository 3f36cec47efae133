using Common.Concrete;

namespace Common.Models.Settings {
    /// <summary>
    /// Media related user settings
    /// </summary>
    public class MediaSettingsModel {

        /// <summary>
        /// Speaker device name
        /// </summary>
        public string SelectedSpeakerName { get; set; }

        /// <summary>
        /// Speaker volume
        /// </summary>
        public float SpeakerVolume { get; set; }

        /// <summary>
        /// Microphone device name
        /// </summary>
        public string SelectedMicrophoneName { get; set; }

        /// <summary>
        /// Camera device name
        /// </summary>
        public string SelectedCameraName { get; set; }

        public MediaSettingsModel() {

            // Volume is a float, and the default of 0.5 is the midpoint of a 0 to 1 range.
            SpeakerVolume = 0.5f;

            // The first device found becomes the default. With no devices the name stays null, and
            // building this model queries the hardware every time.
            var speakers = Ozeki.Media.Speaker.GetDevices();
            SelectedSpeakerName = speakers.Count > 0 ? speakers[0].ProductName : null;
            var microphones = Ozeki.Media.Microphone.GetDevices();
            SelectedMicrophoneName = microphones.Count > 0 ? microphones[0].ProductName : null;
            var cameras = Ozeki.Camera.WebCameraFactory.GetDevices();
            // Cameras are identified by Name, while speakers and microphones use ProductName.
            SelectedCameraName = cameras.Count > 0 ? cameras[0].Name : null;
        }
    }
}
