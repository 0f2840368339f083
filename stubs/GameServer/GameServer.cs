// Stand-in for the game's server: a small HTTP server on 127.0.0.1 that answers a request for .../<name> with the
// file <name>.json (or the file <name> itself, for downloads) from the folder it is given, 404 where there is none;
// links in a reply to the game's default address (a download's URL) are answered with this server's address.
// Each request's path and body go to stderr; the requests are kept (path and decoded form fields) for the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Stubs
{
	public sealed class GameServer : IDisposable
	{
		/// <summary>One request as the server received it.</summary>
		public sealed class Request
		{
			public string Path;
			public string Body;
			public IDictionary<string, string> Form;
		}

		readonly string dataDir;
		readonly HttpListener listener = new HttpListener();
		readonly List<Request> requests = new List<Request>();

		/// <summary>The game's default server address (ApiConfig.ServerUrl): a reply's link to it (a download) points at this server.</summary>
		public const string DefaultUrl = "http://127.0.0.1:8080/";

		/// <summary>The server's address, ending in '/': the game's API names are appended to it.</summary>
		public string BaseUrl { get; private set; }

		/// <summary>The requests received so far, oldest first.</summary>
		public IList<Request> Requests
		{
			get { lock (requests) return requests.ToArray(); }
		}

		public GameServer(string dataDir)
		{
			this.dataDir = Path.GetFullPath(dataDir);
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			BaseUrl = "http://127.0.0.1:" + port + "/";
			listener.Prefixes.Add(BaseUrl);
			listener.Start();
			new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
		}

		void Serve()
		{
			while (listener.IsListening)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }
				try { Answer(context); }
				catch (Exception e) { Console.Error.WriteLine("GameServer: " + e.Message); }
			}
		}

		void Answer(HttpListenerContext context)
		{
			string path = context.Request.Url.AbsolutePath;
			string body;
			using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
				body = reader.ReadToEnd();
			lock (requests)
				requests.Add(new Request { Path = path, Body = body, Form = DecodeForm(body) });

			string name = Uri.UnescapeDataString(path.Substring(path.LastIndexOf('/') + 1));
			string file = null;
			if (name.Length > 0 && name != "." && name != "..")
			{
				if (File.Exists(Path.Combine(dataDir, name + ".json")))
					file = Path.Combine(dataDir, name + ".json");
				else if (File.Exists(Path.Combine(dataDir, name)))
					file = Path.Combine(dataDir, name);
			}
			var response = context.Response;
			response.StatusCode = file != null ? 200 : 404;
			Console.Error.WriteLine("GameServer: " + context.Request.HttpMethod + " " + path + " " + body + " -> " + response.StatusCode);
			byte[] data = file != null ? File.ReadAllBytes(file) : Encoding.UTF8.GetBytes("Not Found");
			if (file != null && file.EndsWith(".json"))
				data = Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(data).Replace(DefaultUrl, BaseUrl));
			response.ContentType = file != null && file.EndsWith(".json") ? "application/json" : "application/octet-stream";
			response.ContentLength64 = data.Length;
			response.OutputStream.Write(data, 0, data.Length);
			response.Close();
		}

		static IDictionary<string, string> DecodeForm(string body)
		{
			var form = new Dictionary<string, string>();
			foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
			{
				int eq = pair.IndexOf('=');
				string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
				form[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return form;
		}

		public void Dispose()
		{
			listener.Close();
		}
	}
}
