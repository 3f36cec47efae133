/*
 * Describes one phone line, joining fields read from the server with properties set in code.
 * RestSharp fills the raw fields through DeserializeAs names, and [DataMember] marks the same
 * ones, so DataContract-aware serializers leave out the derived properties and the settable ones
 * below that carry no attribute. Label, Filter, IsDnD and IsAccessible are recomputed on every
 * read from Registered, Dnd, Description, Name and CallerIdInternal.
 */
using Common.Models.Drag;
using Common.Enums;
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System;
using System.Runtime.Serialization;

namespace Common.Models.PhoneLine
{
    [DataContract]
    public class PhoneLineModel : DraggableModel
    {
        [DataMember(Name = "name")]
        [DeserializeAs(Name = "name")]
        public string Name { get; set; }
        
        [DataMember(Name = "description")]
        [DeserializeAs(Name = "description")]
        public string Description { get; set; }

        [DataMember(Name = "dnd")]
        [DeserializeAs(Name = "dnd")]
        public string Dnd { get; set; }

        [DataMember(Name = "expect_registered")]
        [DeserializeAs(Name = "expect_registered")]
        public string ExpectRegistered { get; set; }

        [DataMember(Name = "registered")]
        [DeserializeAs(Name = "registered")]
        public int Registered { get; set; }

        [DataMember(Name = "callerid_internal")]
        [DeserializeAs(Name = "callerid_internal")]
        public string CallerIdInternal { get; set; }

        public bool IsRegistered
        {
            get { return Registered == 1; }
        }

        /// <summary>
        /// Registered is compared against exactly 1 and 0, so any other value, such as 2, makes
        /// IsRegistered and IsNotRegistered both false; a missing registered key leaves 0, which
        /// reads as not registered.
        /// </summary>
        public bool IsNotRegistered
        {
            get { return Registered == 0; }
        }

        public bool IsExpectRegistered
        {
            get { return ExpectRegistered == "1"; }
        }

        public string OnCallWith { get; set; }

        /// <summary>
        /// Tests CallParty, not OnCallWith, so setting only OnCallWith leaves this false.
        /// </summary>
        public bool IsOnCall
        {
            get { return !String.IsNullOrEmpty(CallParty); }
        }

        /// <summary>
        /// Example: CallerIdInternal null, Name "201", Description "Desk", Dnd "1" and Registered 1
        /// give 201 "Desk" (DND). The ?? falls back only on null, so an empty CallerIdInternal
        /// yields an empty prefix rather than Name.
        /// </summary>
        public string Label
        {
            get
            {
                return (CallerIdInternal ?? Name) + LabelDescription + LabelDnD;
            }
        }

        public string LabelDescription
        {
            get { return String.IsNullOrEmpty(Description) ? string.Empty : " \"" + Description + "\""; }
        }

        public string LabelDnD
        {
            get { return IsDnD == false ? string.Empty : " (DND)"; }
        }

        public string Filter
        {
            get
            {
                return CallerIdInternal ?? Name;
            }
        }

        public Direction Direction { get; set; }
        public string CallParty { get; set; }

        /// <summary>
        /// A line with Registered 0 never reports DND even when Dnd is "1", so its label drops the
        /// (DND) suffix.
        /// </summary>
        public bool IsDnD
        {
            get { return Dnd == "1" && !IsNotRegistered; }
        }

        public bool IsAccessible
        {
            get { return !IsDnD && !IsNotRegistered; }
        }
        
        [DataMember(Name = "password")]
        [DeserializeAs(Name = "password")]
        public string Password { get; set; }
        
        [DataMember(Name = "id")]
        [DeserializeAs(Name = "id")]
        public int Id { get; set; }
        
        [DataMember(Name = "display")]
        [DeserializeAs(Name = "display")]
        public string Display { get; set; }
        
        [DataMember(Name = "owner")]
        [DeserializeAs(Name = "owner")]
        public int Owner { get; set; }

        public bool IsCloseAvailable { get; set; }
    }
}
