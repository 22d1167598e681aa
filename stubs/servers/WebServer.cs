// Stand-in for the game's web services: the news and livestream-config file host, the contest file
// host, Twitch's web API (live streams of a game, their totals, stored values) and the cloud-save
// service. A small HTTP/1.1 server on a free loopback port; tests and the example start it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using LitJson;

namespace Servers
{
	public class WebServer : IDisposable
	{
		const int MaxConnections = 16;
		const int MaxBody = 4 << 20;

		class Live
		{
			public string game, channel;
			public int viewers;
		}

		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly SemaphoreSlim slots = new SemaphoreSlim(MaxConnections);
		readonly List<Live> streams = new List<Live>();
		readonly Dictionary<string, Dictionary<string, int>> values = new Dictionary<string, Dictionary<string, int>>();
		readonly CloudStore cloud = new CloudStore();
		bool stopped;

		/// <summary>
		/// Static files are served from this folder; by default the shipped one beside this file.
		/// </summary>
		public string Root;

		public WebServer(string root = null)
		{
			Root = root ?? Shipped;
			listener.Start();
			Thread accept = new Thread(acceptLoop);
			accept.IsBackground = true;
			accept.Start();
		}

		/// <summary>
		/// The folder of the shipped files, stubs/servers/www.
		/// </summary>
		public static string Shipped { get { return shippedFiles(); } }

		static string shippedFiles([CallerFilePath] string source = "")
		{
			return Path.Combine(Path.GetDirectoryName(source), "www");
		}

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		/// <summary>
		/// The address with a closing slash, e.g. http://127.0.0.1:40211/.
		/// </summary>
		public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

		/// <summary>
		/// Puts a live stream of a game on the air, or changes its viewers.
		/// </summary>
		public void SetStream(string game, string channel, int viewers)
		{
			lock (streams)
			{
				streams.RemoveAll(s => s.game == game && s.channel == channel);
				streams.Add(new Live { game = game, channel = channel, viewers = viewers });
			}
		}

		public void ClearStreams()
		{
			lock (streams)
				streams.Clear();
		}

		public void SetValue(string game, string key, int value)
		{
			lock (values)
			{
				if (!values.ContainsKey(game))
					values[game] = new Dictionary<string, int>();
				values[game][key] = value;
			}
		}

		public int GetValue(string game, string key)
		{
			lock (values)
				return values.ContainsKey(game) && values[game].ContainsKey(key) ? values[game][key] : 0;
		}

		void acceptLoop()
		{
			while (!stopped)
			{
				TcpClient tcp;
				try { tcp = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				if (!slots.Wait(0))
				{
					tcp.Close();
					continue;
				}
				ThreadPool.QueueUserWorkItem(_ =>
				{
					try { serve(tcp); }
					catch (Exception) { }
					finally
					{
						tcp.Close();
						slots.Release();
					}
				});
			}
		}

		void serve(TcpClient tcp)
		{
			tcp.ReceiveTimeout = 10000;
			NetworkStream stream = tcp.GetStream();
			string requestLine = readLine(stream);
			if (requestLine == null)
				return;
			int length = 0;
			string header;
			while (!string.IsNullOrEmpty(header = readLine(stream)))
			{
				if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
					length = int.Parse(header.Substring(15).Trim());
			}
			if (length < 0 || length > MaxBody)
				return;
			byte[] body = new byte[length];
			for (int read = 0; read < length; )
			{
				int n = stream.Read(body, read, length - read);
				if (n == 0)
					return;
				read += n;
			}
			string[] parts = requestLine.Split(' ');
			if (parts.Length < 2)
				return;
			string target = parts[1];
			string path = Uri.UnescapeDataString(target.Split('?')[0]);
			Dictionary<string, string> query = new Dictionary<string, string>();
			if (target.Contains("?"))
			{
				foreach (string pair in target.Substring(target.IndexOf('?') + 1).Split('&'))
				{
					string[] kv = pair.Split(new char[] { '=' }, 2);
					query[Uri.UnescapeDataString(kv[0])] = kv.Length > 1 ? Uri.UnescapeDataString(kv[1]) : string.Empty;
				}
			}
			int status = 200;
			string type = "application/json";
			string answer;
			try
			{
				answer = route(parts[0], path, query, Encoding.UTF8.GetString(body), ref status, ref type);
			}
			catch (Exception e)
			{
				status = 400;
				answer = error(e.Message);
			}
			byte[] bytes = Encoding.UTF8.GetBytes(answer);
			string head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : "Error") + "\r\nContent-Type: " + type
				+ "; charset=utf-8\r\nContent-Length: " + bytes.Length + "\r\nConnection: close\r\n\r\n";
			byte[] headBytes = Encoding.ASCII.GetBytes(head);
			stream.Write(headBytes, 0, headBytes.Length);
			stream.Write(bytes, 0, bytes.Length);
		}

		static string readLine(NetworkStream stream)
		{
			StringBuilder line = new StringBuilder();
			int b;
			while ((b = stream.ReadByte()) != -1)
			{
				if (b == '\n')
					return line.ToString().TrimEnd('\r');
				if (line.Length > 8192)
					return null;
				line.Append((char)b);
			}
			return line.Length > 0 ? line.ToString() : null;
		}

		static string error(string message)
		{
			JsonData e = new JsonData();
			e["error"] = message;
			return e.ToJson();
		}

		string route(string method, string path, Dictionary<string, string> query, string body, ref int status, ref string type)
		{
			string game = query.ContainsKey("game") ? query["game"] : string.Empty;
			if (path == "/streams")
				return liveStreams(game);
			if (path == "/data")
			{
				if (method == "POST")
				{
					JsonData set = JsonMapper.ToObject(body);
					SetValue(game, (string)set["key"], (int)set["value"]);
				}
				JsonData all = new JsonData();
				all.SetJsonType(JsonType.Object);
				lock (values)
				{
					if (values.ContainsKey(game))
						foreach (KeyValuePair<string, int> kv in values[game])
							all[kv.Key] = kv.Value;
				}
				return all.ToJson();
			}
			if (path.StartsWith("/cloud/"))
			{
				JsonData request = body.Length > 0 ? JsonMapper.ToObject(body) : new JsonData();
				JsonData answer = cloud.Handle(path.Substring(7), request, ref status);
				return answer.ToJson();
			}
			// A static file.
			string file = Path.GetFullPath(Path.Combine(Root, path.TrimStart('/')));
			if (method == "GET" && file.StartsWith(Path.GetFullPath(Root) + Path.DirectorySeparatorChar) && File.Exists(file))
			{
				type = file.EndsWith(".xml") ? "text/xml" : "text/plain";
				return File.ReadAllText(file);
			}
			status = 404;
			return error("not found");
		}

		string liveStreams(string game)
		{
			JsonData list = new JsonData();
			list.SetJsonType(JsonType.Array);
			int viewers = 0;
			lock (streams)
			{
				foreach (Live s in streams.Where(s => s.game == game).OrderByDescending(s => s.viewers))
				{
					JsonData one = new JsonData();
					one["viewers"] = s.viewers;
					one["channel"] = new JsonData();
					one["channel"]["name"] = s.channel;
					list.Add(one);
					viewers += s.viewers;
				}
			}
			JsonData answer = new JsonData();
			answer["streams"] = list;
			answer["total_channels"] = list.Count;
			answer["total_viewers"] = viewers;
			return answer.ToJson();
		}

		public void Dispose()
		{
			stopped = true;
			listener.Stop();
		}
	}

	/// <summary>
	/// The cloud-save service: accounts hold one save and the devices linked to it; a code links
	/// another device for five minutes after an upload.
	/// </summary>
	class CloudStore
	{
		const int CodeSeconds = 300;
		const string CodeLetters = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

		class Account
		{
			public string save = string.Empty;
			public int version;
			public readonly HashSet<string> devices = new HashSet<string>();
		}

		class Code
		{
			public string account, device;
			public DateTime expires;
		}

		readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
		readonly Dictionary<string, Code> codes = new Dictionary<string, Code>();
		readonly Random random = new Random();

		static string text(JsonData request, string key)
		{
			return request.IsObject && request.ContainsKey(key) && request[key] != null ? request[key].ToString() : null;
		}

		public JsonData Handle(string action, JsonData request, ref int status)
		{
			lock (this)
			{
				string device = text(request, "device");
				string accountId = text(request, "account");
				Account account = accountId != null && accounts.ContainsKey(accountId) && accounts[accountId].devices.Contains(device) ? accounts[accountId] : null;
				JsonData answer = new JsonData();
				answer.SetJsonType(JsonType.Object);
				switch (action)
				{
					case "ping":
						answer["ok"] = true;
						return answer;
					case "sync":
						// Uploads the save (opening an account for a device that has none) and issues a code.
						if (account == null)
						{
							accountId = Guid.NewGuid().ToString("N");
							account = new Account();
							account.devices.Add(device);
							accounts[accountId] = account;
						}
						account.save = text(request, "save") ?? string.Empty;
						account.version++;
						string code;
						do
						{
							code = string.Empty;
							for (int i = 0; i < 6; i++)
								code += CodeLetters[random.Next(CodeLetters.Length)];
						}
						while (codes.ContainsKey(code));
						codes[code] = new Code { account = accountId, device = device, expires = DateTime.UtcNow.AddSeconds(CodeSeconds) };
						answer["account"] = accountId;
						answer["version"] = account.version;
						answer["code"] = code;
						answer["valid"] = CodeSeconds;
						return answer;
					case "link":
						string typed = (text(request, "code") ?? string.Empty).ToUpperInvariant();
						if (!codes.ContainsKey(typed) || codes[typed].expires < DateTime.UtcNow || !accounts.ContainsKey(codes[typed].account))
						{
							status = 404;
							answer["error"] = "CODE NOT FOUND";
							return answer;
						}
						if (codes[typed].device == device)
						{
							status = 409;
							answer["error"] = "THIS CODE WAS MADE ON THIS DEVICE";
							return answer;
						}
						accountId = codes[typed].account;
						account = accounts[accountId];
						account.devices.Add(device);
						answer["account"] = accountId;
						answer["version"] = account.version;
						answer["save"] = account.save;
						return answer;
				}
				if (account == null)
				{
					status = 404;
					answer["error"] = "NOT SYNCED";
					return answer;
				}
				switch (action)
				{
					case "get":
						answer["version"] = account.version;
						answer["save"] = account.save;
						return answer;
					case "put":
						account.save = text(request, "save") ?? string.Empty;
						account.version++;
						answer["version"] = account.version;
						return answer;
					case "unlink":
						account.devices.Remove(device);
						answer["ok"] = true;
						return answer;
				}
				status = 404;
				answer["error"] = "not found";
				return answer;
			}
		}
	}
}
