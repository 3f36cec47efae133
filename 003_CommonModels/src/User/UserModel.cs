/*
 * Holds one user account record, which RestSharp fills through DeserializeAs names and which
 * DataContract-aware serializers read and write through the matching DataMember names. Unlike the
 * string-only models beside it, it types identifiers, counts and role fields as int, so a key
 * missing from the response leaves them 0 instead of null. CurrentUser keeps one instance and
 * casts its Role to the Role enum. The login_, effective_ and auth_ groups hold separate ids,
 * customers, roles or user names side by side, and nothing here links or compares them.
 */
using Newtonsoft.Json;
using RestSharp.Deserializers;
using System.Runtime.Serialization;

namespace Common.Models.User
{
    [DataContract]
	public class UserModel
	{
		[DataMember(Name = "id")]
		[DeserializeAs(Name = "id")]
		public int Id { get; set; }
		
		[DataMember(Name = "effective_customer")]
		[DeserializeAs(Name = "effective_customer")]
		public int EffectiveCustomer { get; set; }
		
		[DataMember(Name = "login_customer")]
		[DeserializeAs(Name = "login_customer")]
		public int LoginCustomer { get; set; }
		
		[DataMember(Name = "timezone")]
		[DeserializeAs(Name = "timezone")]
		public string Timezone { get; set; }
		
		[DataMember(Name = "failed_count")]
		[DeserializeAs(Name = "failed_count")]
		public int FailedCount { get; set; }
		
		[DataMember(Name = "description")]
		[DeserializeAs(Name = "description")]
		public string Description { get; set; }
		
		[DataMember(Name = "company")]
		[DeserializeAs(Name = "company")]
		public string Company { get; set; }
		
		[DataMember(Name = "date_format")]
		[DeserializeAs(Name = "date_format")]
		public string DateFormat { get; set; }
		
		[DataMember(Name = "customer")]
		[DeserializeAs(Name = "customer")]
		public int Customer { get; set; }
		
		[DataMember(Name = "language")]
		[DeserializeAs(Name = "language")]
		public string Language { get; set; }
		
		[DataMember(Name = "login_username")]
		[DeserializeAs(Name = "login_username")]
		public string LoginUserName { get; set; }
		
		/// <summary>
		/// [JsonIgnore] makes Json.NET skip this property when writing and reading even though it
		/// has [DataMember]; RestSharp still fills it from auth_password through DeserializeAs.
		/// </summary>
		[DataMember(Name = "auth_password")]
		[DeserializeAs(Name = "auth_password")]
		[JsonIgnore]
		public string AuthPassword { get; set; }
		
		[DataMember(Name = "forename")]
		[DeserializeAs(Name = "forename")]
		public string Forename { get; set; }
		
		[DataMember(Name = "time_format")]
		[DeserializeAs(Name = "time_format")]
		public string TimeFormat { get; set; }
		
		[DataMember(Name = "surname")]
		[DeserializeAs(Name = "surname")]
		public string Surname { get; set; }
		
		[DataMember(Name = "source")]
		[DeserializeAs(Name = "source")]
		public string Source { get; set; }
		
		[DataMember(Name = "email")]
		[DeserializeAs(Name = "email")]
		public string Email { get; set; }
		
		[DataMember(Name = "effective_id")]
		[DeserializeAs(Name = "effective_id")]
		public int EffectiveId { get; set; }
		
		/// <summary>
		/// CurrentUser.Role casts this int straight to the Role enum, so a missing role key gives
		/// (Role)0 rather than the Role.User fallback, which applies only when UserModel itself is
		/// null.
		/// </summary>
		[DataMember(Name = "role")]
		[DeserializeAs(Name = "role")]
		public int Role { get; set; }
		
		[DataMember(Name = "telephone")]
		[DeserializeAs(Name = "telephone")]
		public string Telephone { get; set; }
		
		[DataMember(Name = "country")]
		[DeserializeAs(Name = "country")]
		public string Country { get; set; }
		
		[DataMember(Name = "effective_username")]
		[DeserializeAs(Name = "effective_username")]
		public string EffectiveUserName { get; set; }
		
		[DataMember(Name = "plan")]
		[DeserializeAs(Name = "plan")]
		public int Plan { get; set; }
		
		[DataMember(Name = "title")]
		[DeserializeAs(Name = "title")]
		public string Title { get; set; }
		
		[DataMember(Name = "auth_username")]
		[DeserializeAs(Name = "auth_username")]
		public string AuthUserName { get; set; }
		
		[DataMember(Name = "login_id")]
		[DeserializeAs(Name = "login_id")]
		public int LoginId { get; set; }
		
		[DataMember(Name = "fax")]
		[DeserializeAs(Name = "fax")]
		public string Fax { get; set; }
		
		[DataMember(Name = "username")]
		[DeserializeAs(Name = "username")]
		public string UserName { get; set; }
		
		/// <summary>
		/// ForbiddenFeatures stays one raw string; nothing here splits or parses it.
		/// </summary>
		[DataMember(Name = "forbidden_features")]
		[DeserializeAs(Name = "forbidden_features")]
		public string ForbiddenFeatures { get; set; }
		
		[DataMember(Name = "login_role")]
		[DeserializeAs(Name = "login_role")]
		public int LoginRole { get; set; }
		
		[DataMember(Name = "parent")]
		[DeserializeAs(Name = "parent")]
		public int Parent { get; set; }
		
		[DataMember(Name = "currency")]
		[DeserializeAs(Name = "currency")]
		public string Currency { get; set; }
	}
}
