using System;
using System.Collections.Generic;
using RestSharp;

namespace Common.Models.Api
{
    /// <summary>
    /// One API request: where it goes and what it carries; StartRequest marks when the first try was made.
    /// </summary>
    public class BaseRequestModel
    {
        public string ServerUrl { get; set; }
        public string ApiMethodUrl { get; set; }
        public Method RequestType { get; set; }
        public IDictionary<string, object> Parameters { get; set; }
        public IDictionary<string, string> UrlSegments { get; set; }
        public IDictionary<string, string> Headers { get; set; }
        public DateTime? StartRequest { get; set; }
    }

    /// <summary>
    /// The API's answer envelope.
    /// </summary>
    public class BaseResponseModel
    {
    }

    /// <summary>
    /// The API's answer envelope with its data.
    /// </summary>
    public class BaseResponseModel<T> : BaseResponseModel
    {
        public T Data { get; set; }
    }
}
