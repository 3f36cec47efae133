// A stand-in for the PBX's JSON API, for tests and for trying the client; it is not the real server.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace PbxApi
{
    /// <summary>
    /// HTTP side of the stand-in: GET /services/ answers the service list, GET /api/&lt;endpoint&gt;/
    /// answers in the {"responses":[..],"data":..} envelope with HTTP 200 and the result code in
    /// responses. Data comes from data.json and is kept in memory; the endpoints change it.
    /// </summary>
    public partial class PbxServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _sync = new object();
        private readonly JObject _data;
        private readonly Dictionary<string, Func<NameValueCollection, Reply>> _endpoints;
        private Thread _thread;

        /// <param name="port">loopback port to listen on</param>
        /// <param name="dataPath">data file; data.json beside the program when null</param>
        public PbxServer(int port, string dataPath = null)
        {
            Port = port;
            Url = "http://localhost:" + port + "/";
            var path = dataPath ?? new[] { AppDomain.CurrentDomain.BaseDirectory, Path.GetDirectoryName(typeof(PbxServer).Assembly.Location) }
                .Select(x => Path.Combine(x, "data.json")).FirstOrDefault(File.Exists) ?? "data.json";
            _data = JObject.Parse(File.ReadAllText(path));
            Started = Now();
            Midnight = Started - Started % 86400;
            Shift("calls", Started, "start", "answered");
            Shift("cdrs", Midnight, "start", "end", "time");
            Shift("messages", Midnight, "time");
            foreach (JObject leg in List("calls"))
            {
                Complete(leg);
            }

            _endpoints = CreateEndpoints();
            _listener.Prefixes.Add(Url);
            if (Type.GetType("Mono.Runtime") != null)
            {
                // Mono matches the Host header against the prefixes, so also answer 127.0.0.1
                // (on Windows such a prefix needs an administrator).
                _listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            }
        }

        public int Port { get; }

        /// <summary>
        /// Root of this server, "http://localhost:PORT/"; the service list gives it as the url.
        /// </summary>
        public string Url { get; }

        /// <summary>
        /// Unix seconds at load; the call times in data.json are seconds relative to it.
        /// </summary>
        public long Started { get; }

        /// <summary>
        /// Unix seconds of the UTC midnight of the load day; CDR and message times in data.json
        /// are seconds relative to it.
        /// </summary>
        public long Midnight { get; }

        /// <summary>
        /// When set, one line per request: method, path and result code.
        /// </summary>
        public TextWriter Log { get; set; }

        /// <summary>
        /// A loopback port that is free now (from a TcpListener on port 0).
        /// </summary>
        public static int GetFreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                return ((IPEndPoint)listener.LocalEndpoint).Port;
            }
            finally
            {
                listener.Stop();
            }
        }

        public void Start()
        {
            _listener.Start();
            _thread = new Thread(Listen) { IsBackground = true, Name = "PbxServer " + Port };
            _thread.Start();
        }

        public void Stop()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
        }

        public void Dispose()
        {
            Stop();
            _listener.Close();
        }

        private void Listen()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    // Stop or Dispose ends the wait.
                    return;
                }

                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            string result;
            try
            {
                var path = request.Url.AbsolutePath.Trim('/');
                string body;
                if (request.HttpMethod != "GET")
                {
                    response.StatusCode = 405;
                    body = "{\"message\":\"GET only\"}";
                    result = "405";
                }
                else if (path == "services")
                {
                    body = new JObject
                    {
                        ["services"] = new JArray(new JObject { ["name"] = _data["service"], ["url"] = Url }),
                        ["version"] = _data["version"]
                    }.ToString(Formatting.None);
                    result = "200";
                }
                else if (path.StartsWith("api/", StringComparison.Ordinal))
                {
                    body = Answer(path.Substring(4), request.QueryString, out var code);
                    result = "200, code " + code;
                }
                else
                {
                    response.StatusCode = 404;
                    body = "{\"message\":\"Not found\"}";
                    result = "404";
                }

                var bytes = Encoding.UTF8.GetBytes(body);
                response.ContentType = "application/json";
                response.ContentLength64 = bytes.Length;
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            catch (Exception e)
            {
                result = "failed: " + e.Message;
            }
            finally
            {
                try
                {
                    response.Close();
                }
                catch (Exception)
                {
                    // The client went away.
                }
            }

            Log?.WriteLine(request.HttpMethod + " " + request.Url.AbsolutePath + " -> " + result);
        }

        /// <summary>
        /// Checks auth_username and auth_password, runs the endpoint under the lock and returns the
        /// envelope as text.
        /// </summary>
        private string Answer(string endpoint, NameValueCollection query, out int code)
        {
            lock (_sync)
            {
                Reply reply;
                try
                {
                    if (query["auth_username"] != (string)_data["user"]["auth_username"] || query["auth_password"] != (string)_data["password"])
                    {
                        throw new ApiError(401, "auth", "Invalid credentials");
                    }

                    if (!_endpoints.TryGetValue(endpoint, out var handler))
                    {
                        throw new ApiError(404, "endpoint", "Unknown endpoint " + endpoint);
                    }

                    reply = handler(query);
                }
                catch (ApiError e)
                {
                    reply = new Reply(e.Code, e.Key, e.Message, null);
                }

                code = reply.Code;
                var envelope = new JObject
                {
                    ["responses"] = new JArray(new JObject { ["code"] = reply.Code, ["key"] = reply.Key, ["message"] = reply.Message })
                };
                if (reply.Data != null)
                {
                    envelope["data"] = reply.Data;
                }

                return envelope.ToString(Formatting.None);
            }
        }

        #region Data helpers

        private static long Now()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        private JArray List(string name)
        {
            return (JArray)_data[name] ?? throw new ApiError(500, name, "No list " + name + " in the data");
        }

        private IEnumerable<JObject> Items(string name)
        {
            return List(name).Cast<JObject>();
        }

        /// <summary>
        /// Adds a base to relative times, keeping strings as strings.
        /// </summary>
        private void Shift(string list, long offset, params string[] keys)
        {
            foreach (var item in Items(list))
            {
                foreach (var key in keys.Where(k => item[k] != null && item[k].Type != JTokenType.Null))
                {
                    var value = (long)item[key] + offset;
                    item[key] = item[key].Type == JTokenType.String ? (JToken)value.ToString() : value;
                }
            }
        }

        private static JObject Copy(JObject item, params string[] without)
        {
            var copy = (JObject)item.DeepClone();
            foreach (var key in without)
            {
                copy.Remove(key);
            }

            return copy;
        }

        private static string Require(NameValueCollection query, string key)
        {
            var value = query[key];
            if (string.IsNullOrEmpty(value))
            {
                throw new ApiError(400, key, "Missing " + key);
            }

            return value;
        }

        private static long? Number(NameValueCollection query, string key)
        {
            var value = query[key];
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            if (!long.TryParse(value, out var number))
            {
                throw new ApiError(400, key, "Not a number: " + key);
            }

            return number;
        }

        private static Reply Ok(JToken data = null)
        {
            return new Reply(200, "", "OK", data);
        }

        #endregion

        private class Reply
        {
            public Reply(int code, string key, string message, JToken data)
            {
                Code = code;
                Key = key;
                Message = message;
                Data = data;
            }

            public int Code { get; }
            public string Key { get; }
            public string Message { get; }
            public JToken Data { get; }
        }

        private class ApiError : Exception
        {
            public ApiError(int code, string key, string message) : base(message)
            {
                Code = code;
                Key = key;
            }

            public int Code { get; }
            public string Key { get; }
        }
    }
}
