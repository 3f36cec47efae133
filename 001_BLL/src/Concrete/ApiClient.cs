/*
 * Wraps an HTTP API with RestSharp. Each API operation builds a RestRequest in a matching
 * protected virtual Get...Request method, sends it through one of the Execute helpers and returns
 * the Data field of the CommonResponse envelope. Init must run first: it creates the RestClient,
 * whose base address joins ServerUrl with the ApiPartUrl app setting and whose authenticator adds
 * credentials to every request, and it creates the CancellationTokenSource that all async calls
 * share. HTTP statuses other than 200, 201 and 202 become an ApiException. In the common path, a
 * cancelled async call becomes OperationCanceledException, and a response entry with a code
 * outside 200–299 becomes an ApiException. The obsolete synchronous methods take the same path
 * without the cancellation token or logging.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Common.Annotations;
using Common.Enums;
using Common.Exceptions;
using Common.Extensions;
using Common.Models.Call;
using Common.Models.Cdrs;
using Common.Models.Conference;
using Common.Models.Feature;
using Common.Models.Huntgroup;
using Common.Models.IVR;
using Common.Models.Mailbox;
using Common.Models.Message;
using Common.Models.Number;
using Common.Models.PageGroup;
using Common.Models.PatternMenu;
using Common.Models.PhoneLine;
using Common.Models.Plugin;
using Common.Models.Queue;
using Common.Models.Settings;
using Common.Models.SIPAddress;
using Common.Models.UnlimitedList;
using Common.Models.User;
using NLog;
using RestSharp;
using RestSharp.Authenticators;
using RestSharp.Deserializers;

#endregion

namespace BLL.Concrete
{
    /// <summary>
    /// Client of OPS API
    /// </summary>
    public class ApiClient
    {
        /// <summary>
        /// Credentials stored by Init and by the property setters. ApiAuthenticator receives the
        /// values current when the client is built, so later changes here do not reach requests
        /// until Init runs again.
        /// </summary>
        private string _login;

        private string _password;

        /// <summary>
        /// Root address of the server; GetRestClient resolves the ApiPartUrl setting against it to
        /// form the client's base address.
        /// </summary>
        private Uri _serverUrl;

        /// <summary>
        /// Every async Execute call passes this token. Cancelling it ends in-flight requests
        /// through the TaskCanceledException path, which yields a null response or
        /// OperationCanceledException. A cancelled source stays cancelled until Init replaces it
        /// with a new one.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource;

        /// <summary>
        /// Returns the Data of the customs/get response for the given name, optionally scoped to a
        /// plan. An API error code throws ApiException and a cancelled call throws
        /// OperationCanceledException.
        /// </summary>
        [NotNull]
        public virtual async Task<CustomsModel> GetCustomsGetAsync(string name, int? plan)
        {
            RestRequest request = GetCustomsGetRequest(name, plan);
            IRestResponse<CommonResponse<CustomsModel>> response = await ExecuteCommonAsync<CustomsModel>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetCustomsGetRequest(string name, int? plan)
        {
            var request = new RestRequest("customs/get/");
            request.AddParameter("name", name);
            // The value parameter is always sent as 1, whatever name is requested.
            request.AddParameter("value", "1");
            if (plan.HasValue)
            {
                // Invariant culture formats the plan number the same way under any current
                // culture; when plan is null no plan parameter is sent.
                request.AddParameter("plan", plan.Value.ToString(CultureInfo.InvariantCulture));
            }

            return request;
        }

        #region Properties

        /// <summary>
        /// Changing Login, Password or ServerUrl after Init does not rebuild Client. The
        /// authenticator and the base address keep the values Init used.
        /// </summary>
        public string Login
        {
            get { return _login; }

            set { _login = value; }
        }

        public string Password
        {
            get { return _password; }

            set { _password = value; }
        }

        /// <summary>
        /// Адрес сервера
        /// </summary>
        public Uri ServerUrl
        {
            get { return _serverUrl; }

            set { _serverUrl = value; }
        }

        #endregion

        /// <summary>
        /// Must run before any request, because Client and CancellationTokenSource are only created
        /// here. It stores the credentials, parses serverUrl (a malformed string makes the Uri
        /// constructor throw UriFormatException) and builds the client from these values. Calling
        /// it again replaces both the client and the cancellation source.
        /// </summary>
        public void Init(string login, string password, string serverUrl)
        {
            _login = login;
            _password = password;
            _serverUrl = new Uri(serverUrl);
            Client = GetRestClient();
            CancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// Предоставляет экземпляр RestClient для работы с API
        /// </summary>
        protected RestClient Client { get; set; }

        /// <summary>
        /// Builds the client from the current property values. Derived classes can override either
        /// overload to change how the client is made.
        /// </summary>
        protected virtual RestClient GetRestClient()
        {
            return GetRestClient(ServerUrl, Login, Password);
        }

        protected virtual RestClient GetRestClient(Uri server, string login, string password)
        {
            // Resolves the ApiPartUrl app setting relative to the server address using standard
            // Uri rules. When the server path ends in a slash, the setting is appended to it;
            // otherwise the last path segment is replaced by it.
            return new RestClient(new Uri(server, ConfigurationManager.AppSettings["ApiPartUrl"]))
            {
                Authenticator = new ApiAuthenticator(login, password)
            };
        }

        #region Cdrs

       /// <summary>
       /// Lists call detail records. With every argument left at its default, the request carries
       /// no filters at all.
       /// </summary>
       [NotNull]
        public virtual async Task<IEnumerable<CdrsModel>> GetCdrsListAsync([CanBeNull] DateTime? start = null, [CanBeNull] DateTime? end = null, [CanBeNull] string calling = null, [CanBeNull] string called = null, CdrsStatus status = CdrsStatus.Full, CdrsDirection direction = CdrsDirection.All)
        {
            IRestRequest request = GetCdrsListRequest(start, end, calling, called, status, direction);
            IRestResponse<CommonResponse<List<CdrsModel>>> response = await ExecuteCommonAsync<List<CdrsModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetCdrsListRequest(DateTime? start, DateTime? end, string calling, string called, CdrsStatus status, CdrsDirection direction)
        {
            var request = new RestRequest("cdrs/list/");
            if (start.HasValue)
            {
                // Both bounds are converted to UTC before ToTimestamp, so a local DateTime and its
                // UTC equivalent give the same parameter. Unlike the message list, the end bound
                // here is sent exactly as given.
                request.AddParameter("start", start.Value.ToUniversalTime().ToTimestamp().ToString(CultureInfo.InvariantCulture));
            }

            if (end.HasValue)
            {
                request.AddParameter("end", end.Value.ToUniversalTime().ToTimestamp().ToString(CultureInfo.InvariantCulture));
            }

            // Null or empty numbers are left out. The calling number is sent as snumber and the
            // called number as dnumber.
            if (!string.IsNullOrEmpty(calling))
            {
                request.AddParameter("snumber", calling);
            }

            if (!string.IsNullOrEmpty(called))
            {
                request.AddParameter("dnumber", called);
            }

            // CdrsStatus.Full, like any value without a case here, adds no status parameter. Only
            // AnswerOnly and CancelOnly narrow the result.
            switch (status)
            {
                case CdrsStatus.AnswerOnly:
                    request.AddParameter("status", "answer");
                    break;
                case CdrsStatus.CancelOnly:
                    request.AddParameter("status", "cancel");
                    break;
            }

            // CdrsDirection.All, like any value without a case, adds no direction parameter; for
            // example, Out adds direction=out.
            switch (direction)
            {
                case CdrsDirection.In:
                    request.AddParameter("direction", "in");
                    break;
                case CdrsDirection.Out:
                    request.AddParameter("direction", "out");
                    break;
                case CdrsDirection.Internal:
                    request.AddParameter("direction", "internal");
                    break;
            }

            return request;
        }

        #endregion

        #region Execute methods

        /// <summary>
        /// Synchronous send used by ExecuteCommon. Only 200, 201 and 202 pass; any other status
        /// code, 204 included, is turned into an ApiException by the plain HandleError overload.
        /// </summary>
        protected virtual IRestResponse Execute(IRestRequest request)
        {
            IRestResponse response = Client.Execute(request);
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    return response;
                default:
                    throw HandleError(response);
            }
        }

        /// <summary>
        /// Untyped async send. It follows the same status rule as Execute but uses the shared
        /// cancellation token and returns null when the request is cancelled.
        /// </summary>
        protected virtual async Task<IRestResponse> ExecuteAsync(IRestRequest request)
        {
            try
            {
                // Non-success statuses throw ApiException out of the try block, because only
                // TaskCanceledException is caught.
                IRestResponse response = await Client.ExecuteTaskAsync(request, CancellationTokenSource.Token).ConfigureAwait(false);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                    case HttpStatusCode.Created:
                    case HttpStatusCode.Accepted:
                        return response;
                    default:
                        throw HandleError(response);
                }
            }
            catch (TaskCanceledException)
            {
                //Ignore abort
                return null;
            }
        }

        /// <summary>
        /// Typed counterpart of Execute. Overload resolution sends IRestResponse&lt;T&gt; to
        /// HandleError(IRestResponse), so this status check never looks at the envelope inside the
        /// body.
        /// </summary>
        protected virtual IRestResponse<T> Execute<T>(IRestRequest request) where T : new()
        {
            IRestResponse<T> response = Client.Execute<T>(request);
            switch (response.StatusCode)
            {
                case HttpStatusCode.OK:
                case HttpStatusCode.Created:
                case HttpStatusCode.Accepted:
                    return response;
                default:
                    throw HandleError(response);
            }
        }

        protected virtual async Task<IRestResponse<T>> ExecuteAsync<T>(IRestRequest request) where T : new()
        {
            try
            {
                // A cancelled request returns null instead of throwing. ExecuteCommonAsync relies
                // on HandleError to turn that null into OperationCanceledException, while callers
                // that skip error handling must check for null themselves.
                IRestResponse<T> response = await Client.ExecuteTaskAsync<T>(request, CancellationTokenSource.Token).ConfigureAwait(false);
                switch (response.StatusCode)
                {
                    case HttpStatusCode.OK:
                    case HttpStatusCode.Created:
                    case HttpStatusCode.Accepted:
                        return response;
                    default:
                        throw HandleError(response);
                }
            }
            catch (TaskCanceledException)
            {
                //Ignore abort
                return null;
            }
        }

        /// <summary>
        /// NLog logger for this class. Within this class, only ExecuteCommonAsync&lt;T&gt; writes
        /// to it, logging the failing response before throwing.
        /// </summary>
        protected readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Adds the envelope check to the synchronous path. After the HTTP status passes, the first
        /// response entry with a code outside 200–299 becomes an ApiException. There is no logging
        /// and no cancellation token on this path.
        /// </summary>
        protected virtual IRestResponse<CommonResponse<T>> ExecuteCommon<T>(IRestRequest request)
        {
            IRestResponse<CommonResponse<T>> response = Execute<CommonResponse<T>>(request);
            Exception ex = HandleError<T>(response);
            if (ex != null)
            {
                throw ex;
            }

            return response;
        }

        /// <summary>
        /// Passing false for isHandleException skips the envelope check, so API error codes and a
        /// cancelled (null) response reach the caller. The Calls methods use this to read the code
        /// themselves instead of getting an exception.
        /// </summary>
        protected virtual async Task<IRestResponse<CommonResponse<T>>> ExecuteCommonAsync<T>(IRestRequest request, bool isHandleException = true)
        {
            IRestResponse<CommonResponse<T>> response = await ExecuteAsync<CommonResponse<T>>(request).ConfigureAwait(false);
            if (isHandleException)
            {
                Exception ex = HandleError<T>(response);
                if (ex != null)
                {
                    // Logs the whole response object, which is null when the call was cancelled.
                    Logger.Error(response);
                    throw ex;
                }
            }

            return response;
        }

        /// <summary>
        /// Same flow as the generic version for endpoints whose data is not read. Failures here are
        /// not logged, and the error message leaves out the entry's key.
        /// </summary>
        protected virtual async Task<IRestResponse<CommonResponse>> ExecuteCommonAsync(IRestRequest request, bool isHandleException = true)
        {
            IRestResponse<CommonResponse> response = await ExecuteAsync<CommonResponse>(request).ConfigureAwait(false);
            if (isHandleException)
            {
                Exception ex = HandleError(response);
                if (ex != null)
                {
                    throw ex;
                }
            }

            return response;
        }

        #endregion

        #region Error handlers

        /// <summary>
        /// Fallback for HTTP status failures. It wraps the raw response in ApiException without
        /// reading the envelope.
        /// </summary>
        protected virtual Exception HandleError(IRestResponse response)
        {
            return new ApiException(response);
        }

        protected virtual Exception HandleError(IRestResponse<CommonResponse> response)
        {
            // A null response comes from a cancelled request in ExecuteAsync, so cancellation
            // is reported as such instead of reaching the caller as a null response.
            if (response == null)
            {
                return new OperationCanceledException();
            }

            // Only the first entry whose code is below 200 or above 299 is reported. For codes
            // 200, 404 and 500, the message of the 404 entry is used. A list with only 2xx codes
            // gives no error.
            CommonResponse.ResponseCode error = response.Data.Responses.FirstOrDefault(x => x.Code < 200 || x.Code > 299);
            if (error != null)
            {
                return new ApiException(response, error.Message);
            }

            return null;
        }

        /// <summary>
        /// Envelope check for typed responses. It differs from the non-generic overload by
        /// appending the entry's key after a space: message Not found with key name becomes Not
        /// found name.
        /// </summary>
        protected virtual Exception HandleError<T>(IRestResponse<CommonResponse<T>> response)
        {
            // Null means ExecuteAsync<T> caught a cancellation.
            if (response == null)
            {
                return new OperationCanceledException();
            }

            CommonResponse.ResponseCode error = response.Data.Responses.FirstOrDefault(x => x.Code < 200 || x.Code > 299);
            if (error != null)
            {
                return new ApiException(response, error.Message + " " + error.Key);
            }

            return null;
        }

        #endregion

        #region Messages

        /// <summary>
        /// Lists the messages of one mailbox folder, optionally limited by a date range.
        /// </summary>
        [NotNull]
        public virtual async Task<IEnumerable<MessageModel>> GetMessagesListAsync([NotNull] string mailbox, [NotNull] string folder, [CanBeNull] DateTime? start = null, [CanBeNull] DateTime? end = null)
        {
            IRestRequest request = GetMessagesListRequest(mailbox, folder, start, end);
            IRestResponse<CommonResponse<List<MessageModel>>> response = await ExecuteCommonAsync<List<MessageModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetMessagesListRequest([NotNull] string mailbox, [NotNull] string folder, [CanBeNull] DateTime? start, [CanBeNull] DateTime? end)
        {
            var request = new RestRequest("messages/list/");
            request.AddParameter("mailbox", mailbox);
            request.AddParameter("folder", folder);
            if (start.HasValue)
            {
                request.AddParameter("start", start.Value.ToUniversalTime().ToTimestamp().ToString(CultureInfo.InvariantCulture));
            }

            if (end.HasValue)
            {
                // The end bound is moved one day forward before conversion, so a date given at
                // midnight includes the whole of that day. An end of midnight on day D is sent as
                // midnight on day D+1.
                request.AddParameter("end", end.Value.AddDays(1).ToUniversalTime().ToTimestamp().ToString(CultureInfo.InvariantCulture));
            }

            return request;
        }

        /// <summary>
        /// Fetches a single message from a mailbox folder, optionally for a given customer.
        /// </summary>
        [NotNull]
        public virtual async Task<Message> GetMessagesGetAsync([NotNull] string mailbox, [NotNull] string folder, [NotNull] string message, [CanBeNull] int? customer = null)
        {
            IRestRequest request = GetMessagesGetRequest(mailbox, folder, message, customer);
            IRestResponse<CommonResponse<Message>> response = await ExecuteCommonAsync<Message>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetMessagesGetRequest([NotNull] string mailbox, [NotNull] string folder, [NotNull] string message, [CanBeNull] int? customer)
        {
            var request = new RestRequest("messages/get/");
            request.AddParameter("mailbox", mailbox);
            request.AddParameter("folder", folder);
            request.AddParameter("message", message);
            // The request always asks for base64 encoding.
            request.AddParameter("encoding", "base64");
            if (customer.HasValue)
            {
                // The customer parameter is only sent when it has a value; ToString on the
                // nullable gives the plain number.
                request.AddParameter("customer", customer.ToString());
            }

            return request;
        }

        /// <summary>
        /// Copies the listed messages from one mailbox folder to another. The envelope is still
        /// checked, but nothing is returned.
        /// </summary>
        [NotNull]
        public virtual async Task MessagesCopyAsync([NotNull] string smailbox, [NotNull] string sfolder, [NotNull] string dmailbox, [NotNull] string dfolder, [NotNull] IEnumerable<string> messages)
        {
            IRestRequest request = GetMessagesCopyRequest(smailbox, sfolder, dmailbox, dfolder, messages);
            await ExecuteCommonAsync(request).ConfigureAwait(false);
        }

        [NotNull]
        protected virtual RestRequest GetMessagesCopyRequest([NotNull] string smailbox, [NotNull] string sfolder, [NotNull] string dmailbox, [NotNull] string dfolder, [NotNull] IEnumerable<string> messages)
        {
            var request = new RestRequest("messages/copy/");
            request.AddParameter("smailbox", smailbox);
            request.AddParameter("sfolder", sfolder);
            request.AddParameter("dmailbox", dmailbox);
            request.AddParameter("dfolder", dfolder);
            // Message ids go as a single comma-separated value: a and b become a,b, and an empty
            // sequence sends an empty string.
            request.AddParameter("messages", string.Join(",", messages));

            return request;
        }

        /// <summary>
        /// Deletes the listed messages from a folder. Errors in the envelope throw ApiException.
        /// </summary>
        [NotNull]
        public virtual async Task MessagesDeleteAsync([NotNull] string mailbox, [NotNull] string folder, [NotNull] IEnumerable<string> messages, [CanBeNull] int? customer = null)
        {
            IRestRequest request = GetMessagesDeleteRequest(mailbox, folder, messages, customer);
            await ExecuteCommonAsync(request).ConfigureAwait(false);
        }

        [NotNull]
        protected virtual RestRequest GetMessagesDeleteRequest([NotNull] string mailbox, [NotNull] string folder, [NotNull] IEnumerable<string> messages, [CanBeNull] int? customer)
        {
            var request = new RestRequest("messages/delete/");
            request.AddParameter("mailbox", mailbox);
            request.AddParameter("folder", folder);
            // The same comma-joined format as the copy request.
            request.AddParameter("messages", string.Join(",", messages));
            if (customer.HasValue)
            {
                request.AddParameter("customer", customer.ToString());
            }

            return request;
        }

        #endregion

        #region PageGroup

        /// <summary>
        /// Obsolete synchronous form. It blocks the calling thread and goes through ExecuteCommon,
        /// so CancellationTokenSource has no effect on it.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<PageGroupModel> GetPageGroupsList()
        {
            IRestRequest request = GetPageGroupsListRequest();
            IRestResponse<CommonResponse<List<PageGroupModel>>> response = ExecuteCommon<List<PageGroupModel>>(request);
            return response.Data.Data;
        }

        /// <summary>
        /// Async page group listing. It is cancellable through the shared token and logs envelope
        /// errors.
        /// </summary>
        [NotNull]
        public virtual async Task<IEnumerable<PageGroupModel>> GetPageGroupsListAsync()
        {
            IRestRequest request = GetPageGroupsListRequest();
            IRestResponse<CommonResponse<List<PageGroupModel>>> response = await ExecuteCommonAsync<List<PageGroupModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetPageGroupsListRequest()
        {
            var request = new RestRequest("pagegroups/list/");
            return request;
        }

        #endregion

        #region PatternMenu

        /// <summary>
        /// Obsolete synchronous pattern menu listing, with the same blocking and no-cancellation
        /// behaviour as the other sync forms.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<PatternMenuModel> GetPatternMenusList()
        {
            IRestRequest request = GetPatternMenusListRequest();
            IRestResponse<CommonResponse<List<PatternMenuModel>>> response = ExecuteCommon<List<PatternMenuModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<PatternMenuModel>> GetPatternMenusListAsync()
        {
            IRestRequest request = GetPatternMenusListRequest();
            IRestResponse<CommonResponse<List<PatternMenuModel>>> response = await ExecuteCommonAsync<List<PatternMenuModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetPatternMenusListRequest()
        {
            var request = new RestRequest("patternmenus/list/");
            return request;
        }

        #endregion

        #region Users

        /// <summary>
        /// Checks a user's own credentials. The request already carries auth_username and
        /// auth_password, and ApiAuthenticator leaves existing parameters alone, so these values
        /// are sent instead of the client's login.
        /// </summary>
        [NotNull]
        public virtual async Task<UserModel> GetUserLoginAsync([NotNull] string username, [NotNull] string password)
        {
            RestRequest request = GetUserLoginRequest(username, password);
            IRestResponse<CommonResponse<UserModel>> response = await ExecuteCommonAsync<UserModel>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetUserLoginRequest([NotNull] string username, [NotNull] string password)
        {
            var request = new RestRequest("user/login/");
            request.AddParameter("auth_username", username);
            request.AddParameter("auth_password", password);
            return request;
        }

        #endregion

        #region UnlimitedList

        /// <summary>
        /// Obsolete synchronous listing of unlimited access entries.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<UnlimitedAccessModel> GetUnlimitedList()
        {
            IRestRequest request = GetUnlimitedListRequest();
            IRestResponse<CommonResponse<List<UnlimitedAccessModel>>> response = ExecuteCommon<List<UnlimitedAccessModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<UnlimitedAccessModel>> GetUnlimitedListAsync()
        {
            IRestRequest request = GetUnlimitedListRequest();
            IRestResponse<CommonResponse<List<UnlimitedAccessModel>>> response = await this.ExecuteCommonAsync<List<UnlimitedAccessModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetUnlimitedListRequest()
        {
            var request = new RestRequest("unlimited/list/");
            return request;
        }

        #endregion

        #region Addresses

        /// <summary>
        /// Obsolete synchronous address listing, optionally filtered by customer.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<SIPAddressModel> GetAddressesList([CanBeNull] int? customer = null)
        {
            IRestRequest request = GetAddressesListRequest(customer);
            IRestResponse<CommonResponse<List<SIPAddressModel>>> response = ExecuteCommon<List<SIPAddressModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<SIPAddressModel>> GetAddressesListAsync([CanBeNull] int? customer = null)
        {
            IRestRequest request = GetAddressesListRequest(customer);
            IRestResponse<CommonResponse<List<SIPAddressModel>>> response = await ExecuteCommonAsync<List<SIPAddressModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetAddressesListRequest([CanBeNull] int? customer)
        {
            var request = new RestRequest("addresses/list/");
            // Without a customer, the request carries no filter.
            if (customer.HasValue)
            {
                request.AddParameter("customer", customer.ToString());
            }

            return request;
        }

        #endregion

        #region Queues

        /// <summary>
        /// Obsolete synchronous queue listing.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<QueueModel> GetQueuesList()
        {
            IRestRequest request = GetQueuesListRequest();
            IRestResponse<CommonResponse<List<QueueModel>>> response = ExecuteCommon<List<QueueModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<QueueModel>> GetQueuesListAsync()
        {
            IRestRequest request = GetQueuesListRequest();
            IRestResponse<CommonResponse<List<QueueModel>>> response = await ExecuteCommonAsync<List<QueueModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetQueuesListRequest()
        {
            var request = new RestRequest("queues/list/");
            return request;
        }

        #endregion

        #region Plugins

        /// <summary>
        /// Obsolete synchronous plugin listing, with an optional availability filter.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<PluginModel> GetPluginsList([CanBeNull] bool? available = null)
        {
            IRestRequest request = GetPluginsListRequest(available);
            IRestResponse<CommonResponse<List<PluginModel>>> response = ExecuteCommon<List<PluginModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<PluginModel>> GetPluginsListAsync([CanBeNull] bool? available = null)
        {
            IRestRequest request = GetPluginsListRequest(available);
            IRestResponse<CommonResponse<List<PluginModel>>> response = await ExecuteCommonAsync<List<PluginModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetPluginsListRequest(bool? available)
        {
            var request = new RestRequest("plugins/list/");
            if (available.HasValue)
            {
                // available is sent as 1 or 0; null leaves the filter out.
                request.AddParameter("available", available.Value ? "1" : "0");
            }

            return request;
        }

        #endregion

        #region Numbers

        /// <summary>
        /// Obsolete synchronous number listing.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<NumberModel> GetNumbersList()
        {
            IRestRequest request = GetNumbersListRequest();
            IRestResponse<CommonResponse<List<NumberModel>>> response = ExecuteCommon<List<NumberModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<NumberModel>> GetNumbersListAsync()
        {
            IRestRequest request = GetNumbersListRequest();
            IRestResponse<CommonResponse<List<NumberModel>>> response = await ExecuteCommonAsync<List<NumberModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetNumbersListRequest()
        {
            var request = new RestRequest("numbers/list/");
            return request;
        }

        #endregion

        #region PhoneLine

        /// <summary>
        /// Lists phone lines through phones/list with a fixed extra flag; GetPhonesListPanelAsync
        /// uses a separate endpoint without that flag.
        /// </summary>
        [NotNull]
        public virtual async Task<IEnumerable<PhoneLineModel>> GetPhonesListAsync()
        {
            IRestRequest request = GetPhonesListRequest();
            IRestResponse<CommonResponse<List<PhoneLineModel>>> response = await ExecuteCommonAsync<List<PhoneLineModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<PhoneLineModel>> GetPhonesListPanelAsync()
        {
            IRestRequest request = GetPhonesListPanelRequest();
            IRestResponse<CommonResponse<List<PhoneLineModel>>> response = await ExecuteCommonAsync<List<PhoneLineModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        /// <summary>
        /// Fetches one phone line by name.
        /// </summary>
        [NotNull]
        public virtual async Task<PhoneLineModel> GetPhonesGetAsync([NotNull] string name)
        {
            IRestRequest request = GetPhonesGetRequest(name);
            IRestResponse<CommonResponse<PhoneLineModel>> response = await ExecuteCommonAsync<PhoneLineModel>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetPhonesListRequest()
        {
            var request = new RestRequest("phones/list/");
            // The password parameter is always sent with the value 1.
            request.AddParameter("password", 1);
            return request;
        }

        [NotNull]
        protected virtual RestRequest GetPhonesListPanelRequest()
        {
            var request = new RestRequest("phones/list/panel/");
            return request;
        }

        [NotNull]
        protected virtual RestRequest GetPhonesGetRequest(string name)
        {
            var request = new RestRequest("phones/get/");
            request.AddParameter("name", name);
            return request;
        }

        #endregion

        #region Calls

        /// <summary>
        /// Lists active calls from the panel endpoint, optionally for one customer.
        /// </summary>
        [NotNull]
        public virtual async Task<IEnumerable<CallModel>> GetCallsActiveListPanelAsync([CanBeNull] int? customer = null)
        {
            IRestRequest request = GetCallsActiveListPanelRequest(customer);
            IRestResponse<CommonResponse<List<CallModel>>> response = await ExecuteCommonAsync<List<CallModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        /// <summary>
        /// Returns the code of the first response entry instead of throwing on API errors. A result
        /// of 0 means the call was cancelled or the envelope held no entries. HTTP status failures
        /// still throw ApiException.
        /// </summary>
        [NotNull]
        public virtual async Task<int> CallsHangupAsync([NotNull] string callid, [NotNull] string uniqueid)
        {
            IRestRequest request = GetCallsHangupRequest(callid, uniqueid);
            IRestResponse<CommonResponse> response = await ExecuteCommonAsync(request, false).ConfigureAwait(false);
            return response?.Data.Responses.FirstOrDefault()?.Code ?? 0;
        }

        /// <summary>
        /// Same code-returning pattern as CallsHangupAsync. ctype defaults to an empty string.
        /// </summary>
        [NotNull]
        public virtual async Task<int> CallsRedirectAsync([NotNull] string uniqueid, [NotNull] string cnumber, string ctype = "")
        {
            IRestRequest request = GetCallsRedirectRequest(uniqueid, cnumber, ctype);
            IRestResponse<CommonResponse> response = await ExecuteCommonAsync(request, false).ConfigureAwait(false);
            return response?.Data.Responses.FirstOrDefault()?.Code ?? 0;
        }

        /// <summary>
        /// Only the first response code is used; the List&lt;CallModel&gt; data in the envelope is
        /// not returned.
        /// </summary>
        [NotNull]
        public virtual async Task<int> CallsMakeAsync(MakeCallModel makeCallModel)
        {
            IRestRequest request = GetCallsMakeRequest(makeCallModel);
            IRestResponse<CommonResponse<List<CallModel>>> response = await ExecuteCommonAsync<List<CallModel>>(request, false).ConfigureAwait(false);
            return response?.Data.Responses.FirstOrDefault()?.Code ?? 0;
        }

        [NotNull]
        protected virtual RestRequest GetCallsActiveListPanelRequest([CanBeNull] int? customer)
        {
            var request = new RestRequest("calls/active/list/panel/");
            if (customer.HasValue)
            {
                // nameof(customer) gives the parameter name customer.
                request.AddParameter(nameof(customer), customer.ToString());
            }

            return request;
        }

        [NotNull]
        protected virtual RestRequest GetCallsHangupRequest(string callid, string uniqueid)
        {
            var request = new RestRequest("calls/hangup/");
            // callid takes precedence. When both ids are given, only callid is sent; when both are
            // null or empty, the request carries neither.
            if (!string.IsNullOrEmpty(callid))
            {
                request.AddParameter("callid", callid);
            }
            else if (!string.IsNullOrEmpty(uniqueid))
            {
                request.AddParameter("uniqueid", uniqueid);
            }

            return request;
        }

        [NotNull]
        protected virtual RestRequest GetCallsRedirectRequest([NotNull] string uniqueid, [NotNull] string cnumber, string ctype)
        {
            var request = new RestRequest("calls/redirect/");
            request.AddParameter("cnumber", cnumber);
            request.AddParameter("uniqueid", uniqueid);
            // ctype is sent even when it is empty, unlike the optional fields of calls/make.
            request.AddParameter("ctype", ctype);
            return request;
        }

        [NotNull]
        protected virtual RestRequest GetCallsMakeRequest(MakeCallModel model)
        {
            var request = new RestRequest("calls/make/");
            // snumber and cnumber are always sent. stype, ctype and both caller ids are added only
            // when non-empty.
            request.AddParameter("snumber", model.Snumber);
            request.AddParameter("cnumber", model.Cnumber);
            if (!string.IsNullOrEmpty(model.Stype))
            {
                request.AddParameter("stype", model.Stype);
            }

            if (!string.IsNullOrEmpty(model.Ctype))
            {
                request.AddParameter("ctype", model.Ctype);
            }

            if (!string.IsNullOrEmpty(model.CallerId1))
            {
                request.AddParameter("callerid1", model.CallerId1);
            }

            if (!string.IsNullOrEmpty(model.CallerId2))
            {
                request.AddParameter("callerid2", model.CallerId2);
            }

            // answer1 is always present: 1 when IsAutoAnswer is set, 0 otherwise.
            request.AddParameter("answer1", model.IsAutoAnswer ? "1" : "0");
            return request;
        }

        #endregion

        #region Conferences

        /// <summary>
        /// Lists conferences through the common async path.
        /// </summary>
        [NotNull]
        public virtual async Task<IEnumerable<ConferenceModel>> GetConferencesListAsync()
        {
            IRestRequest request = GetConferencesListRequest();
            IRestResponse<CommonResponse<List<ConferenceModel>>> response = await ExecuteCommonAsync<List<ConferenceModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetConferencesListRequest()
        {
            var request = new RestRequest("conferences/list/");
            return request;
        }

        #endregion

        #region Codes

        /// <summary>
        /// Obsolete synchronous feature code listing.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<FeatureCodeModel> GetCodesList()
        {
            IRestRequest request = GetCodesListRequest();
            IRestResponse<CommonResponse<List<FeatureCodeModel>>> response = ExecuteCommon<List<FeatureCodeModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<FeatureCodeModel>> GetCodesListAsync()
        {
            IRestRequest request = GetCodesListRequest();
            IRestResponse<CommonResponse<List<FeatureCodeModel>>> response = await ExecuteCommonAsync<List<FeatureCodeModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetCodesListRequest()
        {
            var request = new RestRequest("codes/list/");
            return request;
        }

        #endregion

        #region Features

        /// <summary>
        /// Obsolete synchronous lookup of the feature name for a type and number.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual FeatureNameModel GetFeatureName([NotNull] string type, [NotNull] string number)
        {
            IRestRequest request = GetFeaturesGetRequest(type, number);
            IRestResponse<CommonResponse<FeatureNameModel>> response = ExecuteCommon<FeatureNameModel>(request);
            return response.Data.Data;
        }

        /// <summary>
        /// Async form of the feature name lookup, sharing GetFeaturesGetRequest with the obsolete
        /// version.
        /// </summary>
        [NotNull]
        public virtual async Task<FeatureNameModel> GetFeatureNameAsync(string type, string number)
        {
            IRestRequest request = GetFeaturesGetRequest(type, number);
            IRestResponse<CommonResponse<FeatureNameModel>> response = await ExecuteCommonAsync<FeatureNameModel>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetFeaturesGetRequest([NotNull] string type, [NotNull] string number)
        {
            var request = new RestRequest("features/get/");
            request.AddParameter("type", type);
            request.AddParameter("number", number);
            return request;
        }

        #endregion

        #region HuntGroup

        /// <summary>
        /// Lists hunt groups through the common async path.
        /// </summary>
        [NotNull]
        public virtual async Task<IEnumerable<HuntGroupModel>> GetHuntGroupsListAsync()
        {
            IRestRequest request = GetHuntGroupsListRequest();
            IRestResponse<CommonResponse<List<HuntGroupModel>>> response = await ExecuteCommonAsync<List<HuntGroupModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetHuntGroupsListRequest()
        {
            var request = new RestRequest("huntgroups/list/");
            return request;
        }

        #endregion

        #region IVR

        /// <summary>
        /// Lists IVRs through the common async path.
        /// </summary>
        [NotNull]
        public virtual async Task<IEnumerable<IVRModel>> GetIvrsListAsync()
        {
            IRestRequest request = GetIvrsListRequest();
            IRestResponse<CommonResponse<List<IVRModel>>> response = await ExecuteCommonAsync<List<IVRModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetIvrsListRequest()
        {
            var request = new RestRequest("ivrs/list/");
            return request;
        }

        #endregion

        #region Mailboxes

        /// <summary>
        /// Obsolete synchronous mailbox listing.
        /// </summary>
        [Obsolete]
        [NotNull]
        public virtual IEnumerable<MailboxModel> GetMailboxesList()
        {
            IRestRequest request = GetMailboxesListRequest();
            IRestResponse<CommonResponse<List<MailboxModel>>> response = ExecuteCommon<List<MailboxModel>>(request);
            return response.Data.Data;
        }

        [NotNull]
        public virtual async Task<IEnumerable<MailboxModel>> GetMailboxesListAsync()
        {
            IRestRequest request = GetMailboxesListRequest();
            IRestResponse<CommonResponse<List<MailboxModel>>> response = await ExecuteCommonAsync<List<MailboxModel>>(request).ConfigureAwait(false);
            return response.Data.Data;
        }

        [NotNull]
        protected virtual RestRequest GetMailboxesListRequest()
        {
            var request = new RestRequest("mailboxes/list/");
            return request;
        }

        #endregion

        #region Nested classes

        /// <summary>
        /// Adds the stored credentials to every request as auth_username and auth_password
        /// parameters. Each is added only when the request has no parameter of that exact,
        /// case-sensitive name.
        /// </summary>
        protected class ApiAuthenticator : IAuthenticator
        {
            public string Login { get; private set; }

            public string Password { get; private set; }

            public ApiAuthenticator(string login, string password)
            {
                Login = login;
                Password = password;
            }

            #region Implementation of IAuthenticator

            public void Authenticate(IRestClient client, IRestRequest request)
            {
                // The two names are checked separately, so a request that sets only auth_username
                // still gets the stored password.
                if (!request.Parameters.Exists(x => string.Equals(x.Name, "auth_username")))
                {
                    request.AddParameter("auth_username", Login);
                }

                if (!request.Parameters.Exists(x => string.Equals(x.Name, "auth_password")))
                {
                    request.AddParameter("auth_password", Password);
                }

                // Any base URL whose absolute form contains the text https anywhere sets the
                // process-wide ServicePointManager protocol to TLS 1.2. This runs on every request
                // and applies to all connections in the process, not only this client's.
                if (client.BaseUrl.AbsoluteUri.Contains("https"))
                {
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                }
            }

            #endregion
        }

        /// <summary>
        /// Форматированный ответ от сервера
        /// </summary>
        /// <typeparam name="T">Тип сущности</typeparam>
        protected class CommonResponse<T> : CommonResponse
        {
            /// <summary>
            /// Payload of the envelope, read from the data field. Its type is whatever the calling
            /// method asks ExecuteCommon or ExecuteCommonAsync for.
            /// </summary>
            [DeserializeAs(Name = "data")]
            public T Data { get; set; }
        }

        /// <summary>
        /// Форматированный ответ от сервера
        /// </summary>
        protected class CommonResponse
        {
            /// <summary>
            /// Status entries read from the responses field. The error handlers scan it for the
            /// first code outside 200–299, and the Calls methods read the first entry's code
            /// directly.
            /// </summary>
            [DeserializeAs(Name = "responses")]
            public List<ResponseCode> Responses { get; set; }

            /// <summary>
            /// One status entry with a numeric code, a key and a message. HandleError&lt;T&gt;
            /// joins the message and the key with a space.
            /// </summary>
            public class ResponseCode
            {
                [DeserializeAs(Name = "code")]
                public int Code { get; set; }

                [DeserializeAs(Name = "key")]
                public string Key { get; set; }

                [DeserializeAs(Name = "message")]
                public string Message { get; set; }
            }
        }
        #endregion
    }
}
