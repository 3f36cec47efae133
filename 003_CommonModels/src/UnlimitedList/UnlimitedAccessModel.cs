/*
 * Holds one unlimited-access record as string properties that RestSharp fills through their
 * DeserializeAs keys. The start and end of its window are split into separate strings, starthour,
 * startminute and startsecond against endhour, endminute and endsecond, so anyone comparing times
 * must parse and combine them. Nothing here checks that a start comes before its end or that the
 * values fall in range. Limits such as maximum_cost, maximum_seconds and minimum_profit are also
 * unparsed text. With [DataContract] and no [DataMember], DataContract-aware serializers carry
 * none of the properties.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.UnlimitedList
{
    [DataContract]
	public class UnlimitedAccessModel
	{
		[DeserializeAs(Name = "maximum_cost")]
		public string MaximumCost { get; set; }
		
		[DeserializeAs(Name = "id")]
		public string Id { get; set; }
		
		[DeserializeAs(Name = "months")]
		public string Months { get; set; }
		
		[DeserializeAs(Name = "timezone")]
		public string Timezone { get; set; }
		
		[DeserializeAs(Name = "maximum_seconds")]
		public string MaximumSeconds { get; set; }
		
		[DeserializeAs(Name = "days_month")]
		public string DaysMonth { get; set; }
		
		[DeserializeAs(Name = "minimum_percentage")]
		public string MinimumPercentage { get; set; }
		
		[DeserializeAs(Name = "panel")]
		public string Panel { get; set; }
		
		[DeserializeAs(Name = "endhour")]
		public string Endhour { get; set; }
		
		[DeserializeAs(Name = "callerid_external")]
		public string CalleridExternal { get; set; }
		
		[DeserializeAs(Name = "minimum_profit")]
		public string MinimumProfit { get; set; }
		
		[DeserializeAs(Name = "Cos")]
		public string Cos { get; set; }
		
		[DeserializeAs(Name = "name")]
		public string Name { get; set; }
		
		[DeserializeAs(Name = "startsecond")]
		public string Startsecond { get; set; }
		
		[DeserializeAs(Name = "customer")]
		public string Customer { get; set; }
		
		[DeserializeAs(Name = "callerid_internal")]
		public string CalleridInternal { get; set; }
		
		[DeserializeAs(Name = "startminute")]
		public string Startminute { get; set; }
		
		/// <summary>
		/// Locked is a string, so any flag it holds is tested by comparing text, not as a bool.
		/// </summary>
		[DeserializeAs(Name = "locked")]
		public string Locked { get; set; }
		
		[DeserializeAs(Name = "starthour")]
		public string Starthour { get; set; }
		
		[DeserializeAs(Name = "language")]
		public string Language { get; set; }
		
		[DeserializeAs(Name = "endminute")]
		public string Endminute { get; set; }
		
		[DeserializeAs(Name = "days_week")]
		public string DaysWeek { get; set; }
		
		[DeserializeAs(Name = "currency")]
		public string Currency { get; set; }
		
		[DeserializeAs(Name = "maximum_connectfee")]
		public string MaximumConnectfee { get; set; }
		
		[DeserializeAs(Name = "years")]
		public string Years { get; set; }
		
		[DeserializeAs(Name = "endsecond")]
		public string Endsecond { get; set; }
		
		[DeserializeAs(Name = "ring_after_answer")]
		public string RingAfterAnswer { get; set; }
		
		[DeserializeAs(Name = "dialplan")]
		public string Dialplan { get; set; }
		
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
	}
}
