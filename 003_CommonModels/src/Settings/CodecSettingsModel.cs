/*
 * Holds a codec list and an encoding type. The empty constructor leaves Codecs null.
 */
using System.Collections.Generic;

namespace Common.Models.Settings {
    public class CodecSettingsModel {
        public CodecSettingsModel() {

        }
        public List<int> Codecs { get; set; }

        public int EncodingType { get; set; }
    }
}
