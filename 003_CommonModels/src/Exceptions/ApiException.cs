using System;
using RestSharp;

namespace Common.Exceptions
{
    /// <summary>
    /// A failed API call: its HTTP status was not accepted, or its body carried an error code.
    /// </summary>
    public class ApiException : Exception
    {
        public ApiException(IRestResponse response)
            : this(response, $"{(int) response.StatusCode} {response.StatusDescription}")
        {
        }

        public ApiException(IRestResponse response, string message)
            : base(message)
        {
            Response = response;
        }

        public IRestResponse Response { get; }
    }
}
