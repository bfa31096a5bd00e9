// Stands in for the cloud document server that 046 talks to: a small working replacement on 127.0.0.1
// (HttpListener on a free port), started by the test or example that needs it. It keeps users, projects,
// files, versions and locks in memory and answers the endpoints the program calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace lanneren.CloudServer
{
    public class CloudServer : IDisposable
    {
        public class StoredObject
        {
            public string Guid, ParentGuid, Name, LockUser, LockComputer;
            public bool IsDirectory;
            public int Active;
            public List<(string Guid, DateTime Time, byte[] Data)> Versions = new List<(string, DateTime, byte[])>();
        }

        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _passwords = new Dictionary<string, string>();
        private readonly HashSet<string> _tokens = new HashSet<string>();
        public Dictionary<string, StoredObject> Objects { get; } = new Dictionary<string, StoredObject>();
        public string Url { get; }
        public string ExtensionVersion { get; set; } = "1.0.0.0";

        public CloudServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Url = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(Url + "/");
            _listener.Start();
            Task.Run(LoopAsync);
        }

        public void AddUser(string login, string password) => _passwords[login] = password;

        public StoredObject AddObject(string parentGuid, string name, bool isDirectory, byte[] data = null)
        {
            var o = new StoredObject { Guid = Guid.NewGuid().ToString(), ParentGuid = parentGuid, Name = name, IsDirectory = isDirectory };
            if (data != null) o.Versions.Add((Guid.NewGuid().ToString(), DateTime.Now, data));
            Objects[o.Guid] = o;
            return o;
        }

        /// <summary>An object as the program reads it (ObjectDto): the active version gives length and body id.</summary>
        private static object Dto(StoredObject o, string user)
        {
            var version = o.Versions.Count == 0 ? default : o.Versions[o.Active];
            return new
            {
                o.Guid, Type = o.IsDirectory ? 0 : 1, Description = o.Name, CreatedTime = DateTime.Today, ModifiedTime = version.Time,
                Length = version.Data?.LongLength ?? 0, BodyId = version.Guid, Locked = o.LockUser != null, LockOwner = o.LockUser == user,
                o.LockUser, o.LockComputer
            };
        }

        private async Task LoopAsync()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = await _listener.GetContextAsync().ConfigureAwait(false); }
                catch { return; }
                try { Handle(context); }
                catch (Exception e) { Reply(context, 500, e.Message); }
            }
        }

        private static void Reply(HttpListenerContext context, int status, object body)
        {
            var bytes = Encoding.UTF8.GetBytes(body as string ?? JsonConvert.SerializeObject(body));
            context.Response.StatusCode = status;
            context.Response.ContentType = body is string ? "text/plain" : "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private void Handle(HttpListenerContext context)
        {
            var request = context.Request;
            string path = request.Url.AbsolutePath.TrimEnd('/'), guid = request.QueryString["guid"];
            string auth = request.Headers["Authorization"] ?? string.Empty;
            if (path == "/token")
            {
                var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Replace("Basic ", ""))).Split(new[] { ':' }, 2);
                if (pair.Length != 2 || !_passwords.TryGetValue(pair[0], out var password) || password != pair[1])
                { Reply(context, 400, new { error = "invalid_grant" }); return; }
                string token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                Reply(context, 200, new { access_token = token, refresh_token = Guid.NewGuid().ToString("N"), expires_in = 3600 });
                return;
            }
            if (path == "/api/lanneren/data/v1/passport/authorize") { Reply(context, 404, "no passport"); return; }
            if (!auth.StartsWith("Bearer ") || !_tokens.Contains(auth.Substring(7))) { Reply(context, 401, "unauthorized"); return; }
            string user = "user";
            switch (path)
            {
                case "/api/nanodisk/data/v1/user":
                    Reply(context, 200, new { Login = user, UserSysName = user, UserDescription = "User", Key = "U1", DatabaseGuid = "DB1", DatabaseName = "db", Version = ExtensionVersion, ExtensionVersion }); return;
                case "/api/nanodisk/data/v1/app/version":
                case "/api/nanodisk/vm/v1/module/version":
                    Reply(context, 200, ExtensionVersion); return;
                case "/api/lanneren/data/v1/users/current":
                    Reply(context, 200, new { Key = "U1", Login = user, Organization = new { Id = 1, Description = "Org", Handle = "O1" } }); return;
                case "/api/lanneren/data/v1/restrictions/users/current":
                    Reply(context, 200, new { IsUserInOrganization = true }); return;
                case "/api/nanodisk/data/v1/projects":
                    Reply(context, 200, Objects.Values.Where(p => p.ParentGuid == null).Select(p => Dto(p, user)).ToList()); return;
                case "/api/nanodisk/data/v1/objects":
                    Reply(context, 200, Objects.Values.Where(c => c.ParentGuid == guid).Select(c => Dto(c, user)).ToList()); return;
            }
            if (!Objects.TryGetValue(guid ?? "", out var o)) { Reply(context, 404, "not found"); return; }
            switch (path)
            {
                case "/api/nanodisk/data/v1/objects/dto":
                    Reply(context, 200, Dto(o, user)); return;
                case "/api/nanodisk/data/v1/objects/lock":
                case "/api/nanodisk/data/v1/objects/unlock":
                {
                    bool locking = path.EndsWith("/lock");
                    if (o.LockUser != null && o.LockUser != user) { Reply(context, 409, "locked by " + o.LockUser); return; }
                    o.LockUser = locking ? user : null;
                    o.LockComputer = locking ? request.QueryString["computer"] : null;
                    Reply(context, 200, Dto(o, user)); return;
                }
                case "/api/nanodisk/data/v1/files/upload":
                {
                    if (o.LockUser != user) { Reply(context, 423, "not locked by " + user); return; }
                    var ms = new MemoryStream();
                    request.InputStream.CopyTo(ms);
                    o.Versions.Add((Guid.NewGuid().ToString(), DateTime.Now, ms.ToArray()));
                    o.Active = o.Versions.Count - 1;
                    Reply(context, 200, Dto(o, user)); return;
                }
                case "/api/nanodisk/data/v1/objects/versions":
                    Reply(context, 200, o.Versions.Select((v, i) => new { VersionGuid = v.Guid, Date = v.Time, Length = v.Data.LongLength, User = user, Comment = "", IsActive = i == o.Active }).ToList()); return;
                case "/api/nanodisk/data/v1/objects/versions/restore":
                {
                    int index = o.Versions.FindIndex(v => v.Guid == request.QueryString["versionguid"]);
                    if (index < 0) { Reply(context, 200, new { Item1 = 1, Item2 = (object)null }); return; }
                    o.Active = index;
                    Reply(context, 200, new { Item1 = 0, Item2 = Dto(o, user) }); return;
                }
                case "/api/nanodisk/data/v1/files/download":
                {
                    if (o.Versions.Count == 0) { Reply(context, 404, "not found"); return; }
                    var data = o.Versions[o.Active].Data;
                    context.Response.ContentType = "application/binary";
                    context.Response.OutputStream.Write(data, 0, data.Length);
                    context.Response.Close(); return;
                }
            }
            Reply(context, 404, "unknown endpoint " + path);
        }

        public void Dispose() => _listener.Close();
    }
}
