/*
 * Sends REST API calls described by a BaseRequestModel through RestSharp and turns the JSON reply
 * into a response model. Each overload builds the address from the model's server URL, or
 * CurrentUser.ServerUrl when that is null, joined with the ApiPartUrl setting, then adds the
 * model's parameters, URL segments and headers. When an exception is thrown and the model has a
 * StartRequest time, the request is repeated after a one-second pause until RequestTryMinutes have
 * passed since that time; in every other failure case the result is null.
 */
using System;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Configuration;
using Common.Models.Api;
using Common.Models.User;
using Newtonsoft.Json;
using RestSharp;
using NLog;

namespace BLL.Concrete
{
    public class RequestHelper
    {
	    private static readonly Logger Log = LogManager.GetCurrentClassLogger();

	    /// <summary>
	    /// The pause before a failed request is sent again.
	    /// </summary>
	    private static readonly TimeSpan RetryDelay = TimeSpan.FromSeconds(1);

	    public static BaseResponseModel<T> SendRequest<T>(BaseRequestModel model)
	    {
		    try
		    {
				var client = new RestClient(new Uri(new Uri(model.ServerUrl ?? CurrentUser.ServerUrl), ConfigurationManager.AppSettings["ApiPartUrl"]));
				var request = new RestRequest(model.ApiMethodUrl, model.RequestType);

				if (model.Parameters != null)
					foreach (var param in model.Parameters)
						request.AddParameter(param.Key, param.Value);

				if (model.UrlSegments != null)
					foreach (var param in model.UrlSegments)
						request.AddUrlSegment(param.Key, param.Value);

				if (model.Headers != null)
					foreach (var header in model.Headers)
						request.AddHeader(header.Key, header.Value);


				var response = client.Execute(request);

				// Any status other than 200 returns null at once; only thrown exceptions reach the
				// retry path below.
				if (response.StatusCode != HttpStatusCode.OK)
					return null;

				return JsonConvert.DeserializeObject<BaseResponseModel<T>>(response.Content);
			}
		    catch (Exception e)
		    {
			    Log.Error(e.StackTrace);
				if (model.StartRequest == null)
				    return null;
			    // Example: with RequestTryMinutes set to 2 and StartRequest 30 seconds ago, 0:30
			    // is under 2:00, so it pauses a second and calls itself again; after 2 minutes it
			    // returns null. A missing setting converts to 0, so nothing is retried.
			    var time = DateTime.Now - model.StartRequest;
				var maxTime = TimeSpan.FromMinutes(Convert.ToInt32(ConfigurationManager.AppSettings["RequestTryMinutes"]));

			    // Each retry is a recursive call with the same model, after a pause. Retries continue
			    // until the window from StartRequest has passed.
			    if (time < maxTime)
				    Thread.Sleep(RetryDelay);
			    return time < maxTime ? SendRequest<T>(model) : null;
		    }
	    }

	    public static async Task<BaseResponseModel<T>> SendRequestAsync<T>(BaseRequestModel model)
		{
			try
			{
				var client = new RestClient(new Uri(new Uri(model.ServerUrl ?? CurrentUser.ServerUrl), ConfigurationManager.AppSettings["ApiPartUrl"]));
				var request = new RestRequest(model.ApiMethodUrl, model.RequestType);

				if (model.Parameters != null)
					foreach (var param in model.Parameters)
						request.AddParameter(param.Key, param.Value);

				if (model.UrlSegments != null)
					foreach (var param in model.UrlSegments)
						request.AddUrlSegment(param.Key, param.Value);
				if (model.Headers != null)
					foreach (var header in model.Headers)
						request.AddHeader(header.Key, header.Value);

				// ExecuteTaskAsync deserializes the body into response.Data itself, unlike the
				// synchronous overloads, which use JsonConvert on the raw content.
				var response = await client.ExecuteTaskAsync<BaseResponseModel<T>>(request).ConfigureAwait(false);

				return response.StatusCode != HttpStatusCode.OK ? null : response.Data;
			}
			catch (Exception e)
			{
				Log.Error(e.StackTrace);
				if (model.StartRequest == null)
					return null;
				var time = DateTime.Now - model.StartRequest;
				var maxTime = TimeSpan.FromMinutes(Convert.ToInt32(ConfigurationManager.AppSettings["RequestTryMinutes"]));

				if (time < maxTime)
					await Task.Delay(RetryDelay).ConfigureAwait(false);
				// The retry calls the synchronous SendRequest<T>, so any further attempts and
				// their pauses run blocking on the current thread.
				return time < maxTime ? SendRequest<T>(model) : null;
			}
		}

        public static BaseResponseModel SendRequest(BaseRequestModel model)
        {
	        try
	        {
		        var client = new RestClient(new Uri(new Uri(model.ServerUrl ?? CurrentUser.ServerUrl), ConfigurationManager.AppSettings["ApiPartUrl"]));
		        var request = new RestRequest(model.ApiMethodUrl, model.RequestType);

		        if (model.Parameters != null)
			        foreach (var param in model.Parameters)
				        request.AddParameter(param.Key, param.Value);

		        if (model.UrlSegments != null)
			        foreach (var param in model.UrlSegments)
				        request.AddUrlSegment(param.Key, param.Value);

		        if (model.Headers != null)
			        foreach (var header in model.Headers)
				        request.AddHeader(header.Key, header.Value);

		        var response = client.Execute(request);

		        // This overload does not check the status code; the body of any reply is
		        // deserialized into BaseResponseModel.
		        return JsonConvert.DeserializeObject<BaseResponseModel>(response.Content);
	        }
	        catch (Exception e)
	        {
		        Log.Error(e.StackTrace);
				if (model.StartRequest == null)
					return null;
				var time = DateTime.Now - model.StartRequest;
				var maxTime = TimeSpan.FromMinutes(Convert.ToInt32(ConfigurationManager.AppSettings["RequestTryMinutes"]));

				if (time < maxTime)
					Thread.Sleep(RetryDelay);
				return time < maxTime ? SendRequest(model) : null;
			}
		}
    }
}
