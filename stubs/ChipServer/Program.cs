// STAND-IN for the EvnoLio chip server (not to be had here), with a plain sign-in stand-in (no real identity
// provider). An HTTP server on 127.0.0.1, on the port of config.json's server_url, with the routes that
// NAND_Prog's ChipServer calls. The catalogue is catalogue.json (a data file a person can edit; added chips
// are written to it). Chips and their parts are MEF plug-ins compiled from Plugins/*.cs (a chip from
// Plugins/Chip.template and its catalogue entry) against NAND_Prog.exe when they are asked for.
// Start: mono ChipServerStub.exe [config.json [catalogue folder]]
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.CSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ChipServerStub
{
    public class Server
    {
        public const int ChipsPerDay = 3;
        private const string OnfiTemplate = "ONFY_compliant_chip";

        private readonly string _url;
        private readonly string _cataloguePath;
        private readonly string _usersPath;
        private readonly string _pluginFolder;
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, byte[]> _parts = new Dictionary<string, byte[]>();
        private readonly object _lock = new object();

        public static void Main(string[] args)
        {
            string baseFolder = AppDomain.CurrentDomain.BaseDirectory;
            string config = args.Length > 0 ? args[0] : Path.Combine(baseFolder, "config.json");
            string url = (string)JObject.Parse(File.ReadAllText(config))["server_url"];
            var server = new Server(url, args.Length > 1 ? args[1] : baseFolder, Path.Combine(baseFolder, "Plugins"));
            server.Start();
            Console.WriteLine("Chip server stand-in listening on " + url);
            Thread.Sleep(Timeout.Infinite);
        }

        public Server(string url, string dataFolder, string pluginFolder)
        {
            _url = url.TrimEnd('/');
            _cataloguePath = Path.Combine(dataFolder, "catalogue.json");
            _usersPath = Path.Combine(dataFolder, "users.json");
            _pluginFolder = pluginFolder;
            _listener.Prefixes.Add(_url + "/");
        }

        public void Start()
        {
            _listener.Start();
            Task.Run(async () =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await _listener.GetContextAsync();
                    }
                    catch (Exception)
                    {
                        return;
                    }
                    var handling = Task.Run(() => Handle(context));
                }
            });
        }

        public void Stop()
        {
            _listener.Stop();
        }

        private void Handle(HttpListenerContext context)
        {
            string path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
            try
            {
                if (path.StartsWith("/chip/searchByName/"))
                    SearchByName(context, path.Substring("/chip/searchByName/".Length));
                else if (path.StartsWith("/chip/searchByChipID/"))
                    SearchByChipId(context, path.Substring("/chip/searchByChipID/".Length));
                else if (path.StartsWith("/chip/getById/"))
                    GetChip(context, path.Substring("/chip/getById/".Length));
                else if (path.StartsWith("/chip/getDependency/"))
                    GetPart(context, path.Substring("/chip/getDependency/".Length));
                else if (path.StartsWith("/chip/add/") && context.Request.HttpMethod == "POST")
                    AddChip(context, path.Substring("/chip/add/".Length));
                else if (path.StartsWith("/chip/source/"))
                    Answer(context, 200, "text/plain", ChipSource(FindChip(path.Substring("/chip/source/".Length))));
                else if (path == "/auth/signin")
                    SignIn(context);
                else if (path.StartsWith("/auth/"))
                    Answer(context, 200, "text/html", AuthPage(path.Substring("/auth/".Length)));
                else
                    Answer(context, 404, "text/plain", "Not found");
            }
            catch (Exception e)
            {
                Answer(context, e is KeyNotFoundException ? 404 : 500, "text/plain", e.Message);
            }
        }

        #region chips
        private List<JObject> LoadCatalogue()
        {
            return JArray.Parse(File.ReadAllText(_cataloguePath)).Cast<JObject>().ToList();
        }

        private JObject FindChip(string id)
        {
            JObject chip = LoadCatalogue().FirstOrDefault(x => (string)x["Id"] == id);
            if (chip == null)
                throw new KeyNotFoundException("No chip with Id " + id);
            return chip;
        }

        /// <summary>The entry as the program reads it (DBChipInfo), with the link to its source.</summary>
        private JArray ChipInfos(IEnumerable<JObject> chips)
        {
            var infos = new JArray();
            foreach (JObject chip in chips)
            {
                var info = (JObject)chip.DeepClone();
                info["Source"] = _url + "/chip/source/" + chip["Id"];
                infos.Add(info);
            }
            return infos;
        }

        private void SearchByName(HttpListenerContext context, string name)
        {
            if (name.Trim().Length == 0)
            {
                Answer(context, 400, "text/plain", "No chip name to search");
                return;
            }
            var pattern = new Regex("^.*" + Regex.Escape(name.Trim()).Replace("\\*", ".*") + ".*$", RegexOptions.IgnoreCase);
            Answer(context, 200, "application/json", ChipInfos(LoadCatalogue().Where(x => pattern.IsMatch((string)x["Name"]))).ToString());
        }

        private void SearchByChipId(HttpListenerContext context, string chipId)
        {
            var hits = LoadCatalogue().Where(x => ((string)x["chipID"]).Replace("-", "").StartsWith(chipId, StringComparison.OrdinalIgnoreCase));
            Answer(context, 200, "application/json", ChipInfos(hits).ToString());
        }

        private void GetChip(HttpListenerContext context, string id)
        {
            JObject chip = FindChip(id);
            string unique = Guid.NewGuid().ToString("N").Substring(0, 8);
            byte[] dll = Compile(ChipSource(chip), "chip_" + id + "_" + unique);
            context.Response.AddHeader("Content-Disposition", "attachment; filename=chip-" + id + "-" + unique);
            Answer(context, 200, "application/octet-stream", dll);
        }

        private string ChipSource(JObject chip)
        {
            string source = File.ReadAllText(Path.Combine(_pluginFolder, "Chip.template"));
            foreach (var field in chip.Properties())
                source = source.Replace("$" + field.Name + "$", field.Value.ToString());
            return source.Replace("$Vcc$", (double)chip["vcc"] < 2.5 ? "v1_8" : "v3_3");
        }

        private void GetPart(HttpListenerContext context, string name)
        {
            byte[] dll;
            lock (_lock)
            {
                if (!_parts.TryGetValue(name, out dll))
                {
                    string file = Path.Combine(_pluginFolder, name + ".cs");
                    if (name.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(file))
                        throw new KeyNotFoundException("No chip part " + name);
                    dll = _parts[name] = Compile(File.ReadAllText(file), name);
                }
            }
            Answer(context, 200, "application/octet-stream", dll);
        }

        private byte[] Compile(string source, string assemblyName)
        {
            string folder = Path.Combine(Path.GetTempPath(), "ChipServerStub");
            Directory.CreateDirectory(folder);
            var parameters = new CompilerParameters { OutputAssembly = Path.Combine(folder, assemblyName + ".dll") };
            parameters.ReferencedAssemblies.AddRange(new[] { "System.dll", "System.Core.dll", "System.Drawing.dll",
                "System.Windows.Forms.dll", "System.ComponentModel.Composition.dll", typeof(NAND_Prog.ChipPrototype).Assembly.Location });
            lock (_lock)
            {
                using (var provider = new CSharpCodeProvider())
                {
                    CompilerResults result = provider.CompileAssemblyFromSource(parameters, source);
                    if (result.Errors.HasErrors)
                        throw new InvalidOperationException(string.Join(Environment.NewLine, result.Errors.Cast<CompilerError>()));
                }
            }
            return File.ReadAllBytes(parameters.OutputAssembly);
        }

        /// <summary>
        /// A signed-in user adds a chip made from the template chip with the new description (at most 3 a day).
        /// </summary>
        private void AddChip(HttpListenerContext context, string name)
        {
            string email = SignedInUser(context.Request);
            if (email == null)
            {
                Answer(context, 401, "text/plain", "Sign in to add a chip");
                return;
            }
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            JObject description = JObject.Parse(body.Substring(body.IndexOf('{'), body.LastIndexOf('}') - body.IndexOf('{') + 1));
            string template = context.Request.QueryString["template_chip"];
            string today = DateTime.Today.ToString("yyyy-MM-dd");

            lock (_lock)
            {
                List<JObject> catalogue = LoadCatalogue();
                if (template != OnfiTemplate && !catalogue.Any(x => (string)x["Name"] == template))
                    throw new KeyNotFoundException("No template chip " + template);
                if (catalogue.Any(x => (string)x["Name"] == name))
                {
                    Answer(context, 409, "text/plain", "The chip " + name + " exists");
                    return;
                }
                if (catalogue.Count(x => (string)x["Author"] == email && (string)x["Created"] == today) >= ChipsPerDay)
                {
                    Answer(context, 429, "text/plain", "No more than " + ChipsPerDay + " chips a day");
                    return;
                }

                var chip = new JObject
                {
                    ["Id"] = catalogue.Select(x => (int)x["Id"]).DefaultIfEmpty(0).Max() + 1,
                    ["Name"] = name,
                    ["Author"] = email,
                    ["devManuf"] = Pick(description, "devManuf", "manufactory"),
                    ["chipID"] = Pick(description, "id", "chipId"),
                    ["width"] = Pick(description, "width", "busWidth"),
                    ["bytesPP"] = Pick(description, "bytesPP", "dataBytesPerPage"),
                    ["spareBytesPP"] = Pick(description, "spareBytesPP", "sparsBytesPerPage"),
                    ["pagesPB"] = Pick(description, "pagesPB", "pagesPerBlock"),
                    ["bloksPLUN"] = Pick(description, "bloksPLUN", "blocksPerLun"),
                    ["LUNs"] = Pick(description, "LUNs", "logicalUnits"),
                    ["colAdrCycles"] = Pick(description, "colAdrCycles", "columnAdCycles"),
                    ["rowAdrCycles"] = Pick(description, "rowAdrCycles", "rowAdCycles"),
                    ["vcc"] = Pick(description, "vcc", "voltage"),
                    ["EccBits"] = Pick(description, "EccBits", "eccBits"),
                    ["Created"] = today
                };
                catalogue.Add(chip);
                File.WriteAllText(_cataloguePath, new JArray(catalogue).ToString());

                Answer(context, 200, "application/json", new JObject
                {
                    ["message"] = "The chip " + name + " has been added to the database",
                    ["author"] = email,
                    ["source"] = _url + "/chip/source/" + chip["Id"]
                }.ToString());
            }
        }

        private static JToken Pick(JObject description, string name, string onfiName)
        {
            JToken value = description[name] ?? description[onfiName];
            if (value == null)
                throw new InvalidDataException("The chip description has no " + name);
            return value;
        }
        #endregion

        #region sign in
        private Dictionary<string, string> LoadUsers()
        {
            return File.Exists(_usersPath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(_usersPath))
                : new Dictionary<string, string>();
        }

        private string SignedInUser(HttpListenerRequest request)
        {
            string authorization = request.Headers["Authorization"] ?? string.Empty;
            string token = authorization.StartsWith("Bearer ") ? authorization.Substring(7).Trim() : string.Empty;
            string email;
            lock (_lock)
                return LoadUsers().TryGetValue(token, out email) ? email : null;
        }

        /// <summary>
        /// The answer to the sign-in request that the program forwards from its localhost:5555 listener.
        /// </summary>
        private void SignIn(HttpListenerContext context)
        {
            string email = context.Request.QueryString["email"];
            if (string.IsNullOrWhiteSpace(email) || !email.Contains("@"))
            {
                Answer(context, 400, "text/plain", "No e-mail to sign in");
                return;
            }
            string token = Guid.NewGuid().ToString("N");
            lock (_lock)
            {
                Dictionary<string, string> users = LoadUsers();
                users[token] = email;
                File.WriteAllText(_usersPath, JsonConvert.SerializeObject(users, Formatting.Indented));
            }
            Answer(context, 200, "application/json", new JObject { ["accessToken"] = token, ["email"] = email }.ToString());
        }

        private static string AuthPage(string page)
        {
            switch (page)
            {
                case "index.html":
                    return "<html><body><h3>EvnoLio sign in (stand-in)</h3>"
                         + "<form method=\"get\" action=\"http://localhost:5555/auth/signin\">"
                         + "E-mail <input name=\"email\" type=\"email\"/> <input type=\"submit\" value=\"Sign in\"/></form></body></html>";
                case "sigin_ok.html":
                    return "<html><body><h3>You are signed in. Go back to EvnoLio.</h3></body></html>";
                case "sigin_error.html":
                    return "<html><body><h3>Sign in failed. Try again from EvnoLio.</h3></body></html>";
            }
            throw new KeyNotFoundException("No page " + page);
        }
        #endregion

        private static void Answer(HttpListenerContext context, int status, string contentType, string text)
        {
            Answer(context, status, contentType, Encoding.UTF8.GetBytes(text));
        }

        private static void Answer(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            try
            {
                context.Response.StatusCode = status;
                context.Response.ContentType = contentType;
                context.Response.ContentLength64 = body.Length;
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
            catch (Exception)
            {
                // the client went away
            }
        }
    }
}
