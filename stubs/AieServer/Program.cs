// Stand-in for the AIE call server (the server that commands the phone system for VALTETIA.CommsAIE).
// A plain HTTP server on 127.0.0.1 answering the paths the client calls, in the XML its serializers
// read: third-party calls, devices, presence and directory search. It keeps its state in memory and
// logs every request (method, path, body) to stdout.
// Start: mono AieServer.exe <port>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace AieServer
{
    public class CallServer
    {
        class Call { public string Id, CallingParty, CalledParty, Status = "CallInitial", Cause = ""; public DateTime Start = DateTime.Now; public List<string> Dtmf = new List<string>(); }
        class Device { public string Id, Type, Name, Number, ForwardedTo; public bool Primary; }

        readonly HttpListener listener = new HttpListener();
        readonly Dictionary<string, Call> calls = new Dictionary<string, Call>();
        int lastCallId;
        readonly List<Device> devices = new List<Device> {
            new Device { Id = "dev1", Type = "phone", Name = "Desk phone", Number = "+44 20 7946 0100", Primary = true },
            new Device { Id = "dev2", Type = "phone", Name = "Mobile", Number = "+44 7700 900123" },
            new Device { Id = "vid1", Type = "video", Name = "Meeting room", Number = "+44 20 7946 0199", Primary = true },
            new Device { Id = "vid2", Type = "video", Name = "Desktop video", Number = "+44 20 7946 0198" } };
        // id, first name, surname, phone, department, presence
        static readonly string[][] directory = {
            new[] { "jdoe", "John", "Doe", "+442079460100", "Sales", "Available" },
            new[] { "jsmith", "Jane", "Smith", "+442079460101", "Finance", "Busy" },
            new[] { "asmithson", "Alan", "Smithson", "+442079460102", "Support", "Away" },
            new[] { "bjones", "Bob", "Jones", "+442079460103", "Sales", "Meeting" } };
        const string Me = "jdoe";

        /// <summary>Receives one line per request: "METHOD path body".</summary>
        public Action<string> Log = Console.WriteLine;

        public CallServer(int port) { listener.Prefixes.Add("http://127.0.0.1:" + port + "/"); }

        /// <summary>Serves the requests one at a time on a background thread.</summary>
        public void Start()
        {
            listener.Start();
            new System.Threading.Thread(() => { while (Serve()) { } }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        public static void Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8090;
            new CallServer(port).Start();
            Console.WriteLine("AIE call server stand-in listening on http://127.0.0.1:" + port);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        bool Serve()
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); }
            catch (Exception) { return false; } // stopped
            string body = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
            Log(ctx.Request.HttpMethod + " " + ctx.Request.Url.PathAndQuery + (body.Length > 0 ? " " + body : ""));
            int status = 200;
            XElement reply;
            try
            {
                reply = Handle(ctx.Request.HttpMethod, path, ctx.Request.QueryString, body, ref status);
            }
            catch (Exception e)
            {
                Log("  failed: " + e);
                status = 500;
                reply = Failed("error_response", e.Message);
            }
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\" standalone=\"yes\"?>" + reply);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/xml";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
            return true;
        }

        XElement Handle(string method, string path, System.Collections.Specialized.NameValueCollection query, string body, ref int status)
        {
            XElement req = body.Length > 0 ? XElement.Parse(body) : null;
            string[] seg = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string area = seg.Length > 0 ? seg[0] : "";
            string id = seg.Length > 2 ? seg[2] : null;
            if (area == "thirdpartycall")
                return ThirdPartyCall(method, id, req, ref status);
            if (area == "devices")
                return Devices(method, id, req, ref status);
            if (area == "presence" && method == "GET")
                return PresenceOf(id ?? Me);
            if (area == "directory" && method == "GET")
                return Directory(query);
            status = 404;
            return Failed("error_response", "Unknown request " + method + " " + path);
        }

        static XElement Failed(string root, string message)
        {
            return new XElement(root, new XElement("result", "Failed"), new XElement("errorMsg", message));
        }

        XElement ThirdPartyCall(string method, string id, XElement req, ref int status)
        {
            const string root = "thirdpartycalls_response";
            Call call = null;
            if (id != null && !calls.TryGetValue(id, out call))
            {
                status = 404;
                return Failed(root, "No call with id " + id);
            }
            if (method == "POST" && id == null)
            {
                string called = (string)req.Element("calledParty");
                string calling = (string)req.Element("callingParty") ?? devices.First(d => d.Type == "phone" && d.Primary).Number;
                bool toUser = called.StartsWith("ace:", StringComparison.OrdinalIgnoreCase);
                if (toUser ? !directory.Any(c => c[0] == called.Substring(4)) : !called.Any(char.IsDigit))
                    return Failed(root, "Called party not reachable: " + called);
                call = new Call { Id = (++lastCallId).ToString(), CallingParty = calling, CalledParty = called };
                calls.Add(call.Id, call);
                return new XElement(root, new XElement("result", "Success"), new XElement("callID", call.Id));
            }
            if (method == "GET" && call == null)
                return new XElement(root, new XElement("result", "Success"), calls.Values.Select(CallXml));
            if (method == "GET")
            {
                XElement reply = new XElement(root, new XElement("result", "Success"), new XElement("callID", call.Id), CallXml(call));
                // The far end answers once the call has been looked at.
                if (call.Status == "CallInitial") call.Status = "CallConnected";
                return reply;
            }
            if (method == "PUT")
            {
                if (call.Status != "CallConnected")
                    return Failed(root, "Call " + id + " is not connected");
                call.Dtmf.Add((string)req.Element("dtmf"));
                Log("  call " + id + " DTMF so far: " + string.Join(" ", call.Dtmf));
                return new XElement(root, new XElement("result", "Success"), new XElement("callID", call.Id));
            }
            if (method == "DELETE")
            {
                call.Status = "CallTerminated";
                call.Cause = "CallHangUp";
                return new XElement(root, new XElement("result", "Success"), new XElement("callID", call.Id));
            }
            status = 405;
            return Failed(root, "Method not allowed");
        }

        static XElement CallXml(Call c)
        {
            return new XElement("outgoingCalls", new XElement("call",
                new XElement("id", c.Id), new XElement("type", "Phone"),
                new XElement("callingParty", c.CallingParty), new XElement("calledParty", c.CalledParty),
                new XElement("duration", ((int)(DateTime.Now - c.Start).TotalSeconds).ToString()),
                new XElement("cause", c.Cause), new XElement("causeEnum", c.Cause == "" ? "unknown" : c.Cause),
                new XElement("initiateTime", c.Start.ToString("HH:mm:ss")),
                new XElement("callStatus", c.Status), new XElement("callStatusEnum", c.Status),
                new XElement("ended", c.Status == "CallTerminated" ? "true" : "false"),
                new XElement("upgradeToVideoPossible", "false")));
        }

        XElement Devices(string method, string what, XElement req, ref int status)
        {
            const string root = "devices_response";
            Device primaryPhone = devices.First(d => d.Type == "phone" && d.Primary);
            if (what == "forward" && method == "POST")
                primaryPhone.ForwardedTo = (string)req.Element("forwardToNumber");
            else if (what == "forward" && method == "DELETE")
                primaryPhone.ForwardedTo = null;
            else if (what == "primary" && method == "POST")
            {
                string contact = (string)req.Element("contactID"), type = (string)req.Element("deviceType");
                if (!devices.Any(d => d.Id == contact && d.Type == type))
                {
                    status = 404;
                    return Failed(root, "No " + type + " device " + contact);
                }
                foreach (Device d in devices.Where(d => d.Type == type))
                    d.Primary = d.Id == contact;
            }
            else if (what != null || method != "GET")
            {
                status = 404;
                return Failed(root, "Unknown devices request");
            }
            return new XElement(root, new XElement("result", "Success"),
                new XElement("phoneDevices", devices.Where(d => d.Type == "phone").Select(DeviceXml)),
                new XElement("videoDevices", devices.Where(d => d.Type == "video").Select(DeviceXml)));
        }

        static XElement DeviceXml(Device d)
        {
            return new XElement("device", new XElement("primary", d.Primary ? "true" : "false"), new XElement("priority", "1"),
                new XElement("id", d.Id), new XElement("icon", d.Type == "phone" ? "eDesk" : "eTandbergVC"),
                new XElement("displayNumber", d.Number), new XElement("displayName", d.Name), new XElement("type", d.Type),
                new XElement("isForwarded", d.ForwardedTo != null ? "true" : "false"),
                d.ForwardedTo != null ? new XElement("forwardedToNumber", d.ForwardedTo) : null);
        }

        string PresenceValue(string[] contact)
        {
            // The user of this server is on the phone while one of its calls is connected.
            if (contact[0] == Me && calls.Values.Any(c => c.Status == "CallConnected"))
                return "OnThePhone";
            return contact[5];
        }

        XElement PresenceOf(string id)
        {
            string[] contact = directory.FirstOrDefault(c => c[0] == id);
            if (contact == null)
                return new XElement("presence_response", new XElement("result", "Success"), new XElement("NotACEUser", "true"));
            return new XElement("presence_response", PresenceFields(contact));
        }

        object[] PresenceFields(string[] contact)
        {
            string value = PresenceValue(contact);
            return new object[] { new XElement("result", "Success"),
                new XElement("phonePresence", value), new XElement("phonePresenceEnum", value),
                new XElement("presenceSummary", value), new XElement("presenceSummaryEnum", value) };
        }

        XElement Directory(System.Collections.Specialized.NameValueCollection query)
        {
            Func<string, string, bool> matches = (pattern, text) => pattern == null ||
                Regex.IsMatch(text, "^" + Regex.Escape(pattern).Replace(@"\*", ".*") + "$", RegexOptions.IgnoreCase);
            var found = directory.Where(c => matches(query["id"], c[0]) && matches(query["surname"], c[2]) && matches(query["firstName"], c[1]));
            return new XElement("directoryResponse", new XElement("result", "Success"),
                new XElement("contacts", found.Select(c => new XElement("contact",
                    new XElement("department", c[4]), new XElement("surname", c[2]), new XElement("id", c[0]),
                    new XElement("firstName", c[1]), new XElement("internalPhone", c[3]),
                    new XElement("internalPhoneURI", "tel:" + c[3]), new XElement("fullName", c[1] + " " + c[2]),
                    new XElement("presence_response", PresenceFields(c))))));
        }
    }
}
