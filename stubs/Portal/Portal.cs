// Stand-in of the plug-in portal and its download pages, which can't be had here: a small working
// replacement on 127.0.0.1, started as `Portal.exe PORT [USERS-FOLDER]`.
// - POST .../user-data takes the form fields the portal client sends and answers key=value pairs
//   joined by '&': tool_id, status, library_hierarchy, library_versions and library_resources of the
//   products of the answer. Each user's library (by act_email) is kept in a file of its own in the
//   users folder; a new user's library starts as the bundle's products.
// - GET .../download.php?filename=NAME serves files/NAME, or 404.
// The products, their hierarchy entries, files and versions are in catalog.txt beside it.
// It is a licence server too, and as a stand-in it always refuses: it never answers status 10 and
// never sends a licence key or subscription.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace Portal
{
    public class Server
    {
        private readonly string _usersFolder;
        // The folder of this program, which holds catalog.txt and files/.
        private static readonly string Folder = Path.GetDirectoryName(typeof(Server).Assembly.Location);
        private readonly string _filesFolder = Path.Combine(Folder, "files");
        // A library entry: code, id and name of each of its five levels; the product is the fifth.
        private readonly List<string[][]> _entries = new List<string[][]>();
        private readonly Dictionary<int, string[]> _resources = new Dictionary<int, string[]>();
        private readonly Dictionary<int, string> _versions = new Dictionary<int, string>();
        private List<int> _bundle = new List<int>();

        public static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            Start(port, args.Length > 1 ? args[1] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "portal-standin"));
            Console.WriteLine("Portal stand-in on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(int port, string usersFolder)
        {
            var server = new Server(usersFolder);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { server.Serve(listener.GetContext()); }
                    catch (Exception ex) when (ex is HttpListenerException || ex is ObjectDisposedException || ex is InvalidOperationException) { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private Server(string usersFolder)
        {
            _usersFolder = usersFolder;
            Directory.CreateDirectory(usersFolder);
            foreach (string line in File.ReadAllLines(Path.Combine(Folder, "catalog.txt")))
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length < 2 || line.StartsWith("#")) continue;
                switch (words[0])
                {
                    case "bundle": _bundle = words.Skip(1).Select(int.Parse).ToList(); break;
                    case "entry": _entries.Add(line.Substring(6).Split('|').Select(l => l.Trim().Split(new[] { ' ' }, 3)).ToArray()); break;
                    case "resources": _resources[int.Parse(words[1])] = words.Skip(2).ToArray(); break;
                    case "version": _versions[int.Parse(words[1])] = words[2]; break;
                }
            }
        }

        private void Serve(HttpListenerContext context)
        {
            var response = context.Response;
            if (context.Request.HttpMethod == "POST")
            {
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                var form = body.Split('&').Select(p => p.Split(new[] { '=' }, 2))
                    .ToDictionary(p => Decode(p[0]), p => p.Length > 1 ? Decode(p[1]) : "");
                byte[] answer = Encoding.UTF8.GetBytes(Answer(form));
                response.ContentType = "text/plain; charset=utf-8";
                response.OutputStream.Write(answer, 0, answer.Length);
            }
            else
            {
                string path = Path.Combine(_filesFolder, Path.GetFileName(context.Request.QueryString["filename"] ?? ""));
                if (File.Exists(path))
                {
                    byte[] file = File.ReadAllBytes(path);
                    response.ContentLength64 = file.Length;
                    response.OutputStream.Write(file, 0, file.Length);
                }
                else response.StatusCode = 404;
            }
            response.Close();
        }

        private static string Decode(string text) => Uri.UnescapeDataString(text.Replace('+', ' '));

        private string Answer(Dictionary<string, string> form)
        {
            form.TryGetValue("act_toolid", out string toolId);
            form.TryGetValue("act_email", out string email);
            form.TryGetValue("act_prodids", out string prodIds);
            var requested = (prodIds ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse);
            string userFile = Path.Combine(_usersFolder, string.Concat((string.IsNullOrEmpty(email) ? "guest" : email).Split(Path.GetInvalidFileNameChars())) + ".txt");
            var library = File.Exists(userFile) ? File.ReadAllText(userFile).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList() : _bundle;

            form.TryGetValue("callback", out string callback);
            switch (callback)
            {
                case "get_bundle_library": return Library(toolId, 55, _bundle);
                case "get_basic_library": return Library(toolId, 50, _bundle);
                case "get_user_library": return Library(toolId, 80, library);
                case "add_product_ids":
                case "get_user_library_after_add":
                    library = library.Union(requested.Where(id => _entries.Any(e => ProductId(e) == id))).ToList();
                    File.WriteAllText(userFile, string.Join(" ", library));
                    return Library(toolId, 60, library);
                case "get_user_library_after_remove":
                    library = library.Except(requested).ToList();
                    File.WriteAllText(userFile, string.Join(" ", library));
                    return Library(toolId, 70, library);
                default: return "tool_id=" + toolId + "&status=430";
            }
        }

        private static int ProductId(string[][] entry) => int.Parse(entry[4][1]);

        // Each level's fields are code, id, parent id, position among its siblings in the answer, name.
        private static string Entry(string[][] entry, List<string[][]> answer)
        {
            var fields = new List<string>();
            for (int level = 0; level < 5; level++)
            {
                var siblings = answer.Where(other => Enumerable.Range(0, level).All(up => other[up][1] == entry[up][1]));
                int position = siblings.Select(other => other[level][1]).Distinct().ToList().IndexOf(entry[level][1]);
                string parent = level == 0 ? "0" : entry[level - 1][1];
                fields.Add("\"" + entry[level][0] + "\" " + entry[level][1] + " " + parent + " " + position + " \"" + entry[level][2] + "\"");
            }
            return "(" + string.Join(" ", fields) + ")";
        }

        private string Library(string toolId, int status, List<int> products)
        {
            var answer = _entries.Where(e => products.Contains(ProductId(e))).ToList();
            var entries = answer.Select(e => Entry(e, answer)).ToList();
            var versions = products.Where(_versions.ContainsKey).Select(id => "(" + id + " \"" + _versions[id] + "\")");
            var resources = products.Where(_resources.ContainsKey).Select(id => "(" + id + " " + string.Join(" ", _resources[id].Select(f => "\"" + f + "\"")) + ")");
            return "tool_id=" + toolId + "&status=" + status
                + "&library_hierarchy=" + (entries.Count == 0 ? "" : "(" + string.Join(" ", entries) + ")")
                + "&library_versions=(" + string.Join(" ", versions) + ")"
                + "&library_resources=(" + string.Join(" ", resources) + ")";
        }
    }
}
