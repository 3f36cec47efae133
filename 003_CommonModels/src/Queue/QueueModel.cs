/*
 * Holds one queue record as flat string properties that RestSharp fills by matching each
 * DeserializeAs name to a key in the response. Whatever the server sends for keys such as
 * ringtime, wrapuptime, holdtime or maximum_queued stays text, so callers convert it themselves
 * and must cope with null when a key is absent. No property has [DataMember], so with the class
 * marked [DataContract], serializers that honour that contract write none of them. The class holds
 * no logic and shares no state.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Common.Models.Queue
{
    [DataContract]
	public class QueueModel
	{
		[DeserializeAs(Name = "dnumber")]
		public string Dnumber { get; set; }
		
		[DeserializeAs(Name = "play_start")]
		public string PlayStart { get; set; }
		
		[DeserializeAs(Name = "recordgroup")]
		public string Recordgroup { get; set; }
		
		[DeserializeAs(Name = "music")]
		public string Music { get; set; }
		
		[DeserializeAs(Name = "events")]
		public string Events { get; set; }
		
		[DeserializeAs(Name = "answer")]
		public string Answer { get; set; }
		
		[DeserializeAs(Name = "owner")]
		public string Owner { get; set; }
		
		[DeserializeAs(Name = "play_position")]
		public string PlayPosition { get; set; }
		
		/// <summary>
		/// Type is a plain string; no enum or check limits which values it may hold.
		/// </summary>
		[DeserializeAs(Name = "type")]
		public string Type { get; set; }
		
		[DeserializeAs(Name = "ringtime")]
		public string Ringtime { get; set; }
		
		[DeserializeAs(Name = "customer")]
		public string Customer { get; set; }
		
		[DeserializeAs(Name = "priority")]
		public string Priority { get; set; }
		
		[DeserializeAs(Name = "play_message")]
		public string PlayMessage { get; set; }
		
		[DeserializeAs(Name = "callerid")]
		public string Callerid { get; set; }
		
		[DeserializeAs(Name = "wrapuptime")]
		public string Wrapuptime { get; set; }
		
		[DeserializeAs(Name = "play_interval")]
		public string PlayInterval { get; set; }
		
		[DeserializeAs(Name = "screen")]
		public string Screen { get; set; }
		
		[DeserializeAs(Name = "last")]
		public string Last { get; set; }
		
		[DeserializeAs(Name = "maximum_queued")]
		public string MaximumQueued { get; set; }
		
		[DeserializeAs(Name = "missed_logout")]
		public string MissedLogout { get; set; }
		
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
		
		[DeserializeAs(Name = "dtype")]
		public string Dtype { get; set; }
		
		[DeserializeAs(Name = "no_destinations")]
		public string NoDestinations { get; set; }
		
		[DeserializeAs(Name = "allow_forwards")]
		public string AllowForwards { get; set; }
		
		[DeserializeAs(Name = "callback")]
		public string Callback { get; set; }
		
		[DeserializeAs(Name = "strategy")]
		public string Strategy { get; set; }
		
		[DeserializeAs(Name = "name")]
		public string Name { get; set; }
		
		[DeserializeAs(Name = "panel")]
		public string Panel { get; set; }
		
		[DeserializeAs(Name = "id")]
		public string Id { get; set; }
		
		/// <summary>
		/// Like the others, Holdtime is not converted here; parse it before any arithmetic.
		/// </summary>
		[DeserializeAs(Name = "holdtime")]
		public string Holdtime { get; set; }
	}
}
