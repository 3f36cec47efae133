// A stand-in for the PBX's JSON API, for tests and for trying the client; it is not the real server.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace PbxApi
{
    /// <summary>
    /// The 27 endpoints under /api/. Each one reads or changes the in-memory data; the caller holds
    /// the lock. A failure is thrown as ApiError and becomes the code in responses.
    /// </summary>
    public partial class PbxServer
    {
        private static readonly string[] CallTexts =
        {
            "callid", "uniqueid", "caller", "called", "stype", "snumber", "ctype", "cnumber", "dtype", "dnumber", "duration", "status",
            "callerid_internal", "callerid_external", "callername_internal", "callername_external", "park"
        };

        private static readonly string[] CallNumbers = { "start", "answered", "machine", "ptransferred", "spresent", "stransferred", "dtransferred" };

        /// <summary>
        /// Type word of a call party: the list that holds its targets and the keys a number may match.
        /// </summary>
        private static readonly Dictionary<string, string[]> Targets = new Dictionary<string, string[]>
        {
            ["phone"] = new[] { "phones", "name" },
            ["ivr"] = new[] { "ivrs", "id" },
            ["huntgroup"] = new[] { "huntgroups", "id" },
            ["address"] = new[] { "addresses", "id" },
            ["conference"] = new[] { "conferences", "code", "id" },
            ["mailbox"] = new[] { "mailboxes", "mailbox" },
            ["number"] = new[] { "numbers", "callerid", "number" },
            ["pagegroup"] = new[] { "pagegroups", "id" },
            ["patternmenu"] = new[] { "patternmenus", "id" },
            ["queue"] = new[] { "queues", "id" },
            ["unlimited"] = new[] { "unlimited", "id" },
            ["code"] = new[] { "codes", "code" },
            ["plugin"] = new[] { "plugins", "id" },
        };

        /// <summary>
        /// Other spellings of the type words above.
        /// </summary>
        private static readonly Dictionary<string, string> TypeAliases = new Dictionary<string, string>
        {
            ["phoneline"] = "phone", ["telephone"] = "phone", ["sipaddress"] = "address", ["sip"] = "address",
            ["unlimitedaccess"] = "unlimited", ["featurecode"] = "code", ["feature"] = "code",
        };

        /// <summary>
        /// Type words of parties that are not looked up: any number is accepted.
        /// </summary>
        private static readonly string[] FreeTypes = { "external", "trunk", "device", "system", "user", "local" };

        private static readonly string[] FeatureLists =
        {
            "pagegroups", "patternmenus", "unlimited", "addresses", "queues", "plugins", "numbers", "conferences", "codes", "huntgroups", "ivrs", "mailboxes"
        };

        private int _sequence = 100;

        private Dictionary<string, Func<NameValueCollection, Reply>> CreateEndpoints()
        {
            var endpoints = new Dictionary<string, Func<NameValueCollection, Reply>>
            {
                ["user/login"] = q => Ok(Copy((JObject)_data["user"])),
                ["customs/get"] = CustomsGet,
                ["cdrs/list"] = CdrsList,
                ["messages/list"] = MessagesList,
                ["messages/get"] = MessagesGet,
                ["messages/copy"] = MessagesCopy,
                ["messages/delete"] = MessagesDelete,
                ["phones/list"] = q => Ok(new JArray(Items("phones").Select(p => Phone(p, q)))),
                ["phones/list/panel"] = q => Ok(new JArray(Items("phones").Select(p => Copy(p, "password")))),
                ["phones/get"] = PhonesGet,
                ["calls/active/list/panel"] = q => Ok(new JArray(Items("calls").Select(Leg))),
                ["calls/hangup"] = CallsHangup,
                ["calls/redirect"] = CallsRedirect,
                ["calls/make"] = CallsMake,
                ["features/get"] = FeaturesGet,
            };
            foreach (var name in FeatureLists)
            {
                // Optional filters: customer (addresses/list) and available (plugins/list).
                endpoints[name + "/list"] = q => Ok(new JArray(Items(name)
                    .Where(x => Matches(x, q, "customer") && Matches(x, q, "available")).Select(x => Copy(x))));
            }

            return endpoints;
        }

        private static bool Matches(JObject item, NameValueCollection query, string key)
        {
            return query[key] == null || item[key] == null || (string)item[key] == query[key];
        }

        private Reply CustomsGet(NameValueCollection q)
        {
            var name = Require(q, "name");
            var value = _data["customs"]?[name] ?? throw new ApiError(404, "name", "No custom setting " + name);
            return Ok(new JObject { ["name"] = name, ["value"] = value });
        }

        #region Call history

        /// <summary>
        /// Filters: start &lt;= start time &lt; end (Unix s), snumber and dnumber (part of the number),
        /// status answer (answered) or cancel (not answered), direction in, out or internal.
        /// </summary>
        private Reply CdrsList(NameValueCollection q)
        {
            if ((bool?)_data["cdr_access"] == false)
            {
                throw new ApiError(402, "cdrs", "Call history is not available");
            }

            long? start = Number(q, "start"), end = Number(q, "end");
            var status = q["status"];
            var direction = q["direction"];
            if (status != null && status != "answer" && status != "cancel")
            {
                throw new ApiError(400, "status", "Unknown status " + status);
            }

            if (direction != null && direction != "in" && direction != "out" && direction != "internal")
            {
                throw new ApiError(400, "direction", "Unknown direction " + direction);
            }

            var rows = Items("cdrs").Where(c =>
                (start == null || (long)c["start"] >= start) && (end == null || (long)c["start"] < end) &&
                Contains(c, "snumber", q["snumber"]) && Contains(c, "dnumber", q["dnumber"]) &&
                (status == null || status == "answer" == ((string)c["status"] == "answer")) &&
                (direction == null || Direction(c) == direction));
            return Ok(new JArray(rows.Select(c => Copy(c))));
        }

        private static bool Contains(JObject item, string key, string part)
        {
            return string.IsNullOrEmpty(part) || ((string)item[key] ?? "").Contains(part);
        }

        /// <summary>
        /// As the client reads a record: inbound when the source type is external or local,
        /// outbound when the destination type is, internal otherwise.
        /// </summary>
        private static string Direction(JObject cdr)
        {
            bool Outside(string type) => type != null && (type.Contains("external") || type.Contains("local"));
            return Outside((string)cdr["stype"]) ? "in" : Outside((string)cdr["dtype"]) ? "out" : "internal";
        }

        #endregion

        #region Voicemail and fax

        private Reply MessagesList(NameValueCollection q)
        {
            long? start = Number(q, "start"), end = Number(q, "end");
            var rows = Messages(q["mailbox"], q["folder"])
                .Where(m => (start == null || (long)m["time"] >= start) && (end == null || (long)m["time"] < end));
            return Ok(new JArray(rows.Select(m => Copy(m, "mailbox", "folder", "file"))));
        }

        /// <summary>
        /// The message content, base64, with its mime type (only encoding=base64 is served).
        /// </summary>
        private Reply MessagesGet(NameValueCollection q)
        {
            var message = Find(q["mailbox"], q["folder"], new[] { Require(q, "message") }).Single();
            if (q["encoding"] != "base64")
            {
                throw new ApiError(400, "encoding", "Only encoding=base64 is served");
            }

            var file = _data["files"]?[(string)message["file"]] ?? throw new ApiError(404, "message", "No content for " + message["name"]);
            return Ok(new JObject { ["name"] = message["name"], ["mimetype"] = file["mimetype"], ["data"] = file["data"] });
        }

        /// <summary>
        /// Copies keep their name unless the destination folder has it; then they get the next free msgNNNN.
        /// </summary>
        private Reply MessagesCopy(NameValueCollection q)
        {
            var sources = Find(q["smailbox"], q["sfolder"], Names(q));
            var mailbox = Mailbox(q["dmailbox"]);
            var folder = Folder(q["dfolder"]);
            foreach (var source in sources)
            {
                var taken = Messages(mailbox, folder).Select(m => (string)m["name"]).ToList();
                var name = (string)source["name"];
                for (var i = 1; taken.Contains(name); i++)
                {
                    name = "msg" + i.ToString("D4");
                }

                var copy = Copy(source);
                copy["mailbox"] = mailbox;
                copy["folder"] = folder;
                copy["name"] = name;
                List("messages").Add(copy);
            }

            return Ok();
        }

        private Reply MessagesDelete(NameValueCollection q)
        {
            foreach (var message in Find(q["mailbox"], q["folder"], Names(q)))
            {
                message.Remove();
            }

            return Ok();
        }

        private static string[] Names(NameValueCollection q)
        {
            var names = Require(q, "messages").Split(',').Select(x => x.Trim()).Where(x => x != "").ToArray();
            return names.Length > 0 ? names : throw new ApiError(400, "messages", "No message names");
        }

        private string Mailbox(string mailbox)
        {
            if (string.IsNullOrEmpty(mailbox))
            {
                throw new ApiError(400, "mailbox", "Missing mailbox");
            }

            return Items("mailboxes").Any(x => (string)x["mailbox"] == mailbox) ? mailbox : throw new ApiError(404, "mailbox", "No mailbox " + mailbox);
        }

        /// <summary>
        /// The folder as data.json spells it (the name is matched without regard to case).
        /// </summary>
        private string Folder(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                throw new ApiError(400, "folder", "Missing folder");
            }

            return List("folders").Select(x => (string)x).FirstOrDefault(x => string.Equals(x, folder, StringComparison.OrdinalIgnoreCase))
                ?? throw new ApiError(404, "folder", "No folder " + folder);
        }

        private IEnumerable<JObject> Messages(string mailbox, string folder)
        {
            mailbox = Mailbox(mailbox);
            folder = Folder(folder);
            return Items("messages").Where(m => (string)m["mailbox"] == mailbox && (string)m["folder"] == folder).ToList();
        }

        /// <summary>
        /// All named messages of one folder, or 404 when any is missing (then nothing changes).
        /// </summary>
        private List<JObject> Find(string mailbox, string folder, string[] names)
        {
            var messages = Messages(mailbox, folder);
            var missing = names.FirstOrDefault(n => messages.All(m => (string)m["name"] != n));
            if (missing != null)
            {
                throw new ApiError(404, "message", "No message " + missing + " in " + mailbox + "/" + folder);
            }

            return messages.Where(m => names.Contains((string)m["name"])).ToList();
        }

        #endregion

        #region Phone lines

        private static JObject Phone(JObject phone, NameValueCollection q)
        {
            return q["password"] == "1" ? Copy(phone) : Copy(phone, "password");
        }

        /// <summary>
        /// The phone named by the optional name parameter, else the user's first phone.
        /// </summary>
        private Reply PhonesGet(NameValueCollection q)
        {
            var name = q["name"];
            var phone = Items("phones").FirstOrDefault(p => name == null ? (int)p["owner"] == (int)_data["user"]["id"] : (string)p["name"] == name);
            return Ok(Phone(phone ?? throw new ApiError(404, "name", "No phone " + name), q));
        }

        #endregion

        #region Calls

        /// <summary>
        /// One leg as served: duration "ringing" while ringing, else hh:mm:ss since answered (or start).
        /// </summary>
        private static JObject Leg(JObject leg)
        {
            var copy = Copy(leg);
            var since = (long)leg["answered"] > 0 ? (long)leg["answered"] : (long)leg["start"];
            copy["duration"] = (string)leg["status"] == "ringing" ? "ringing" : TimeSpan.FromSeconds(Math.Max(0, Now() - since)).ToString(@"hh\:mm\:ss");
            return copy;
        }

        /// <summary>
        /// Gives a leg every key of the call model: "" for texts, 0 for numbers.
        /// </summary>
        private static void Complete(JObject leg)
        {
            foreach (var key in CallTexts.Where(k => leg[k] == null || leg[k].Type == JTokenType.Null))
            {
                leg[key] = "";
            }

            foreach (var key in CallNumbers.Where(k => leg[k] == null || leg[k].Type == JTokenType.Null))
            {
                leg[key] = 0;
            }
        }

        /// <summary>
        /// By callid (all its legs) or else by uniqueid (one leg).
        /// </summary>
        private Reply CallsHangup(NameValueCollection q)
        {
            string callid = q["callid"], uniqueid = q["uniqueid"];
            if (string.IsNullOrEmpty(callid) && string.IsNullOrEmpty(uniqueid))
            {
                throw new ApiError(400, "callid", "Missing callid or uniqueid");
            }

            var legs = Items("calls").Where(c => string.IsNullOrEmpty(callid) ? (string)c["uniqueid"] == uniqueid : (string)c["callid"] == callid).ToList();
            if (legs.Count == 0)
            {
                throw new ApiError(404, "call", "No call " + (callid ?? uniqueid));
            }

            legs.ForEach(c => c.Remove());
            return Ok();
        }

        /// <summary>
        /// Sends the leg uniqueid to cnumber of type ctype; it rings there.
        /// </summary>
        private Reply CallsRedirect(NameValueCollection q)
        {
            var uniqueid = Require(q, "uniqueid");
            var cnumber = Require(q, "cnumber");
            var leg = Items("calls").FirstOrDefault(c => (string)c["uniqueid"] == uniqueid) ?? throw new ApiError(404, "uniqueid", "No call leg " + uniqueid);
            var type = Target(q["ctype"], cnumber, "ctype").Key;
            leg["ctype"] = leg["dtype"] = type;
            leg["cnumber"] = leg["dnumber"] = leg["called"] = cnumber;
            leg["status"] = "ringing";
            leg["answered"] = 0;
            return Ok();
        }

        /// <summary>
        /// Adds a call from snumber (stype) to cnumber (ctype). A phone source must be registered.
        /// The new leg rings at the target; answer1 (auto-answer at the source) is accepted but not modelled.
        /// </summary>
        private Reply CallsMake(NameValueCollection q)
        {
            var snumber = Require(q, "snumber");
            var cnumber = Require(q, "cnumber");
            var source = Target(q["stype"], snumber, "stype");
            var target = Target(q["ctype"], cnumber, "ctype");
            if (source.Key == "phone" && (int)source.Value["registered"] != 1)
            {
                throw new ApiError(400, "snumber", "Phone " + snumber + " is not registered");
            }

            var now = Now();
            var callid = "c" + ++_sequence;
            while (Items("calls").Any(c => (string)c["callid"] == callid))
            {
                callid = "c" + ++_sequence;
            }

            var leg = new JObject
            {
                ["callid"] = callid, ["uniqueid"] = now + "." + (++_sequence).ToString("D4"),
                ["stype"] = source.Key, ["snumber"] = snumber, ["caller"] = snumber,
                ["ctype"] = target.Key, ["cnumber"] = cnumber, ["called"] = cnumber, ["dtype"] = target.Key, ["dnumber"] = cnumber,
                ["status"] = "ringing", ["start"] = now, ["answered"] = 0,
                ["callerid_external"] = q["callerid2"] ?? q["callerid1"] ?? "",
                ["callerid_internal"] = source.Value?["callerid_internal"] ?? "", ["callername_internal"] = source.Value?["display"] ?? "",
            };
            Complete(leg);
            List("calls").Add(leg);
            return Ok(new JArray(Leg(leg)));
        }

        /// <summary>
        /// The type word (see Targets) and, for looked-up types, the item that number names. An
        /// empty type means a phone when a phone has that name, else an external number. 400 when the
        /// type is unknown or names no item.
        /// </summary>
        private KeyValuePair<string, JObject> Target(string type, string number, string key)
        {
            var word = Word(type);
            if (word == "")
            {
                var phone = Items("phones").FirstOrDefault(p => (string)p["name"] == number);
                return new KeyValuePair<string, JObject>(phone != null ? "phone" : "external", phone);
            }

            if (FreeTypes.Contains(word))
            {
                return new KeyValuePair<string, JObject>(word, null);
            }

            if (!Targets.ContainsKey(word))
            {
                throw new ApiError(400, key, "Unknown type " + type);
            }

            return new KeyValuePair<string, JObject>(word, Lookup(word, number) ?? throw new ApiError(400, key, "No " + word + " " + number));
        }

        private static string Word(string type)
        {
            var word = (type ?? "").ToLowerInvariant().Replace("_", "").Replace("-", "");
            word = Targets.FirstOrDefault(t => t.Value[0] == word).Key ?? word;
            return TypeAliases.TryGetValue(word, out var alias) ? alias : word;
        }

        private JObject Lookup(string word, string number)
        {
            var target = Targets[word];
            return Items(target[0]).FirstOrDefault(x => target.Skip(1).Any(k => (string)x[k] == number));
        }

        /// <summary>
        /// The display name of a party: name, display, fullname or description of the item.
        /// </summary>
        private Reply FeaturesGet(NameValueCollection q)
        {
            var type = Require(q, "type");
            var number = Require(q, "number");
            var word = Word(type);
            var item = Targets.ContainsKey(word) ? Lookup(word, number) : null;
            var name = new[] { "name", "display", "fullname", "description" }.Select(k => (string)item?[k]).FirstOrDefault(x => !string.IsNullOrEmpty(x));
            return Ok(new JObject { ["name"] = name ?? throw new ApiError(404, "number", "No " + type + " " + number) });
        }

        #endregion
    }
}
