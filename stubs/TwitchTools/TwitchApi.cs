// Stand-in for the Twitch web API helper plug-in (Selvolio.TwitchTools): reads the live streams of
// a game and a few stored values from the web API address of its setting (loopback by default), as
// JSON through LitJson. Fetches run in the background; the per-frame calls return what was last read.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using LitJson;
using Selvolio.TwitchTools.TwitchTV;

namespace Selvolio.TwitchTools
{
	public class TwitchApi
	{
		public static string ApiUrl = "http://127.0.0.1:8080/";
		/// <summary>
		/// Seconds of game time between two reads.
		/// </summary>
		public static float RefreshSeconds = 5f;

		static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		static TwitchApi instance;

		public static TwitchApi Instance
		{
			get
			{
				if (instance == null)
					instance = new TwitchApi();
				return instance;
			}
		}

		readonly object sync = new object();
		string source;
		List<Stream> streams = new List<Stream>();
		int totalChannels;
		int totalViewers;
		bool fetching;
		float lastFetch = float.NaN;
		readonly TwitchStreamStorage storage;

		TwitchApi()
		{
			storage = new TwitchStreamStorage(this);
		}

		public string GameName { get; set; }

		public int TotalChannels { get { refresh(); return totalChannels; } }

		public int TotalViewers { get { refresh(); return totalViewers; } }

		public TwitchStreamStorage Stream { get { refresh(); return storage; } }

		/// <summary>
		/// The live streams of the game with the most viewers, at most count of them.
		/// </summary>
		public List<Stream> GetTopChannels(int count)
		{
			refresh();
			lock (sync)
				return streams.GetRange(0, Math.Min(count, streams.Count));
		}

		internal static string Url(string path)
		{
			return ApiUrl.TrimEnd('/') + "/" + path;
		}

		internal static async Task Post(string path, JsonData body)
		{
			try
			{
				await http.PostAsync(Url(path), new StringContent(body.ToJson(), Encoding.UTF8, "application/json"));
			}
			catch (Exception e)
			{
				UnityEngine.Debug.Log("twitch api: " + e.Message);
			}
		}

		void refresh()
		{
			float now = UnityEngine.Time.time;
			string game = Uri.EscapeDataString(GameName ?? string.Empty);
			string from = Url("") + "|" + game;
			lock (sync)
			{
				// Another address or game starts over at once.
				if (from != source)
				{
					source = from;
					streams = new List<Stream>();
					totalChannels = totalViewers = 0;
					lastFetch = float.NaN;
					storage.clear();
				}
				if (fetching || Math.Abs(now - lastFetch) < RefreshSeconds)
					return;
				fetching = true;
				lastFetch = now;
			}
			int stamp = storage.stamp;
			Task.Run(async () =>
			{
				try
				{
					JsonData list = JsonMapper.ToObject(await http.GetStringAsync(Url("streams?game=" + game)));
					JsonData values = JsonMapper.ToObject(await http.GetStringAsync(Url("data?game=" + game)));
					List<Stream> read = new List<Stream>();
					for (int i = 0; i < list["streams"].Count; i++)
					{
						JsonData s = list["streams"][i];
						read.Add(new Stream { viewers = (int)s["viewers"], channel = new Channel { name = (string)s["channel"]["name"] } });
					}
					read.Sort((a, b) => b.viewers.CompareTo(a.viewers));
					lock (sync)
					{
						if (from != source)
							return;
						streams = read;
						totalChannels = (int)list["total_channels"];
						totalViewers = (int)list["total_viewers"];
					}
					storage.load(values, stamp);
				}
				catch (Exception e)
				{
					UnityEngine.Debug.Log("twitch api: " + e.Message);
				}
				finally
				{
					lock (sync)
						fetching = false;
				}
			});
		}
	}

	/// <summary>
	/// Whole-number values stored for the game on the web API.
	/// </summary>
	public class TwitchStreamStorage
	{
		readonly TwitchApi api;
		readonly Dictionary<string, int> values = new Dictionary<string, int>();
		internal int stamp;
		int pending;

		internal TwitchStreamStorage(TwitchApi api)
		{
			this.api = api;
		}

		/// <summary>
		/// The value last read or written; 0 when there is none.
		/// </summary>
		public int ReadInt(string key)
		{
			lock (values)
			{
				int value;
				return values.TryGetValue(key, out value) ? value : 0;
			}
		}

		public void WriteData(string key, int value)
		{
			lock (values)
			{
				values[key] = value;
				stamp++;
				pending++;
			}
			JsonData body = new JsonData();
			body["key"] = key;
			body["value"] = value;
			TwitchApi.Post("data?game=" + Uri.EscapeDataString(api.GameName ?? string.Empty), body).ContinueWith(t =>
			{
				lock (values)
					pending--;
			});
		}

		internal void clear()
		{
			lock (values)
			{
				values.Clear();
				stamp++;
			}
		}

		/// <summary>
		/// Takes values read from the server unless a write happened since the read began or is
		/// still on its way.
		/// </summary>
		internal void load(JsonData read, int readStamp)
		{
			lock (values)
			{
				if (readStamp != stamp || pending > 0)
					return;
				values.Clear();
				foreach (string key in read.Keys)
					values[key] = (int)read[key];
			}
		}
	}
}

namespace Selvolio.TwitchTools.TwitchTV
{
	public class Stream
	{
		public Channel channel;
		public int viewers;
	}

	public class Channel
	{
		public string name;
	}
}
