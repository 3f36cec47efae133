/*
 * Carries one conference record as RestSharp deserializes it, binding each property to a lowercase
 * payload key through DeserializeAs, so a key like play_music fills PlayMusic. Every field is a
 * string, counts, limits and pins included, and none is checked or converted here, so callers
 * parse values such as Maximum or Count themselves and must expect null when a key is absent.
 */
using System.Runtime.Serialization;
using RestSharp.Deserializers;

namespace Common.Models.Conference
{
    /// <summary>
    /// DataContract appears without any DataMember marks, so a DataContractSerializer would write
    /// no properties of this class; the DeserializeAs names apply only to RestSharp.
    /// </summary>
    [DataContract]
    public class ConferenceModel
    {
        [DeserializeAs(Name = "id")]
        public string Id { get; set; }

        [DeserializeAs(Name = "display")]
        public string Display { get; set; }

        [DeserializeAs(Name = "customer")]
        public string Customer { get; set; }

        /// <summary>
        /// Kept as text like Count below, so a non-numeric or missing value reaches the caller
        /// unchanged and any conversion to a number happens outside this class.
        /// </summary>
        [DeserializeAs(Name = "maximum")]
        public string Maximum { get; set; }

        [DeserializeAs(Name = "callerid")]
        public string Callerid { get; set; }

        [DeserializeAs(Name = "count")]
        public string Count { get; set; }

        [DeserializeAs(Name = "code")]
        public string Code { get; set; }

        [DeserializeAs(Name = "play_music")]
        public string PlayMusic { get; set; }

        [DeserializeAs(Name = "repeats")]
        public string Repeats { get; set; }

        [DeserializeAs(Name = "first")]
        public string First { get; set; }

        [DeserializeAs(Name = "adminpin")]
        public string Adminpin { get; set; }

        [DeserializeAs(Name = "machine")]
        public string Machine { get; set; }

        [DeserializeAs(Name = "dialplan")]
        public string Dialplan { get; set; }

        [DeserializeAs(Name = "duration")]
        public string Duration { get; set; }

        [DeserializeAs(Name = "language")]
        public string Language { get; set; }

        [DeserializeAs(Name = "record_name")]
        public string RecordName { get; set; }

        [DeserializeAs(Name = "timezone")]
        public string Timezone { get; set; }

        [DeserializeAs(Name = "play_join")]
        public string PlayJoin { get; set; }

        [DeserializeAs(Name = "talkpin")]
        public string Talkpin { get; set; }

        [DeserializeAs(Name = "wait_music")]
        public string WaitMusic { get; set; }
        
        [DeserializeAs(Name = "description")]
        public string Description { get; set; }
        
        [DeserializeAs(Name = "panel")]
        public string Panel { get; set; }
        
        [DeserializeAs(Name = "listenpin")]
        public string Listenpin { get; set; }
        
        [DeserializeAs(Name = "owner")]
        public string Owner { get; set; }
    }
}
