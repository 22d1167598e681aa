// Stand-in for the Twitch chat client plug-in (TwitchIrc): a plain IRC client over TCP to the host
// and port of its settings (loopback by default). Lines are read on a background thread and handled
// in Update, so the game's handlers run on the main thread.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Irc;
using UnityEngine;

public class TwitchIrc : MonoBehaviour
{
	public static string Server = "127.0.0.1";
	public static int Port = 6667;
	public static string Nick = "player";

	static TwitchIrc instance;

	/// <summary>
	/// Made on first use on an object of its own that survives scene loads.
	/// </summary>
	public static TwitchIrc Instance
	{
		get
		{
			if (instance == null)
			{
				if (!ReferenceEquals(instance, null))
					instance.Disconnect();
				GameObject go = new GameObject("TwitchIrc");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<TwitchIrc>();
			}
			return instance;
		}
	}

	public string Channel { get; set; }

	public event ChannelMessage OnChannelMessage;
	public event UserJoined OnUserJoined;
	public event Connected OnConnected;

	TcpClient client;
	StreamWriter writer;
	readonly ConcurrentQueue<string> received = new ConcurrentQueue<string>();

	/// <summary>
	/// Connects and logs in; OnConnected follows the server's welcome. Does nothing while connected.
	/// </summary>
	public void Connect()
	{
		if (client != null)
			return;
		TcpClient c = new TcpClient();
		client = c;
		string nick = Nick;
		Thread reader = new Thread(() => run(c, nick));
		reader.IsBackground = true;
		reader.Start();
	}

	void run(TcpClient c, string nick)
	{
		try
		{
			c.Connect(Server, Port);
			NetworkStream stream = c.GetStream();
			StreamWriter w = new StreamWriter(stream, new UTF8Encoding(false));
			w.NewLine = "\r\n";
			w.AutoFlush = true;
			lock (c)
			{
				if (client != c)
					return;
				writer = w;
				w.WriteLine("NICK " + nick);
				w.WriteLine("USER " + nick + " 0 * :" + nick);
			}
			StreamReader r = new StreamReader(stream, Encoding.UTF8);
			string line;
			while ((line = r.ReadLine()) != null)
				received.Enqueue(line);
		}
		catch (Exception e)
		{
			if (client == c)
				received.Enqueue("ERROR :" + e.Message);
		}
	}

	public void JoinChannel()
	{
		send("JOIN #" + Channel);
	}

	public void Disconnect()
	{
		TcpClient c = client;
		if (c == null)
			return;
		send("QUIT");
		client = null;
		writer = null;
		c.Close();
		string dropped;
		while (received.TryDequeue(out dropped)) { }
	}

	void send(string line)
	{
		TcpClient c = client;
		if (c == null)
			return;
		try
		{
			lock (c)
			{
				if (writer != null)
					writer.WriteLine(line);
			}
		}
		catch (Exception e)
		{
			Debug.Log("chat: " + e.Message);
		}
	}

	void Update()
	{
		string line;
		while (client != null && received.TryDequeue(out line))
			handle(line);
	}

	/// <summary>
	/// Handles one line ":prefix COMMAND params :trailing".
	/// </summary>
	void handle(string line)
	{
		string prefix = string.Empty;
		if (line.StartsWith(":"))
		{
			int sp = line.IndexOf(' ');
			if (sp < 0)
				return;
			prefix = line.Substring(1, sp - 1);
			line = line.Substring(sp + 1);
		}
		string trailing = null;
		int colon = line.IndexOf(" :");
		if (colon >= 0)
		{
			trailing = line.Substring(colon + 2);
			line = line.Substring(0, colon);
		}
		string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (parts.Length == 0)
			return;
		string user = prefix.Split('!')[0];
		string target = parts.Length > 1 ? parts[1].TrimStart('#') : (trailing ?? string.Empty).TrimStart('#');
		switch (parts[0])
		{
			case "PING":
				send("PONG :" + trailing);
				break;
			case "001":
				if (OnConnected != null)
					OnConnected();
				break;
			case "JOIN":
				if (OnUserJoined != null)
					OnUserJoined(new UserJoinedEventArgs(target, user));
				break;
			case "PRIVMSG":
				if (OnChannelMessage != null)
					OnChannelMessage(new ChannelMessageEventArgs(target, user, trailing ?? string.Empty));
				break;
			case "ERROR":
				Debug.Log("chat: " + trailing);
				Disconnect();
				break;
		}
	}

	void OnDestroy()
	{
		Disconnect();
	}
}
