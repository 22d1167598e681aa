// Stand-in for the Twitch chat server (IRC): a small loopback IRC server that welcomes its clients,
// relays joins and channel messages between them and, when a bot user is named, announces the bot
// joining each channel that a client joins; a channel without a name is refused (403). Tests and
// the example start it; it never leaves 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Servers
{
	public class ChatServer : IDisposable
	{
		const int MaxClients = 32;
		const int MaxLine = 512;

		class Client
		{
			public TcpClient tcp;
			public StreamWriter writer;
			public string nick = "*";
			public readonly HashSet<string> channels = new HashSet<string>();
		}

		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly List<Client> clients = new List<Client>();
		readonly string botUser;
		bool stopped;

		/// <summary>
		/// Starts listening on a free loopback port. botUser may be null (no bot in the channels).
		/// </summary>
		public ChatServer(string botUser = null)
		{
			this.botUser = botUser;
			listener.Start();
			Thread accept = new Thread(acceptLoop);
			accept.IsBackground = true;
			accept.Start();
		}

		public string Host { get { return "127.0.0.1"; } }

		public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		/// <summary>
		/// Posts a message to a channel as a viewer who is not connected.
		/// </summary>
		public void Say(string channel, string user, string text)
		{
			broadcast(null, channel, ":" + user + "!" + user + "@" + Host + " PRIVMSG #" + channel + " :" + text);
		}

		void acceptLoop()
		{
			while (!stopped)
			{
				TcpClient tcp;
				try { tcp = listener.AcceptTcpClient(); }
				catch (Exception) { return; }
				Client c = new Client { tcp = tcp };
				lock (clients)
				{
					if (clients.Count >= MaxClients)
					{
						tcp.Close();
						continue;
					}
					clients.Add(c);
				}
				Thread t = new Thread(() => serve(c));
				t.IsBackground = true;
				t.Start();
			}
		}

		void serve(Client c)
		{
			try
			{
				NetworkStream stream = c.tcp.GetStream();
				c.writer = new StreamWriter(stream, new UTF8Encoding(false)) { NewLine = "\r\n", AutoFlush = true };
				StreamReader reader = new StreamReader(stream, Encoding.UTF8);
				string line;
				while ((line = reader.ReadLine()) != null && line.Length <= MaxLine)
				{
					if (!handle(c, line))
						break;
				}
			}
			catch (Exception) { }
			lock (clients)
				clients.Remove(c);
			c.tcp.Close();
		}

		bool handle(Client c, string line)
		{
			string trailing = null;
			int colon = line.IndexOf(" :");
			if (colon >= 0)
			{
				trailing = line.Substring(colon + 2);
				line = line.Substring(0, colon);
			}
			string[] parts = line.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return true;
			string arg = parts.Length > 1 ? parts[1] : trailing;
			switch (parts[0].ToUpperInvariant())
			{
				case "NICK":
					c.nick = arg;
					send(c, ":" + Host + " 001 " + c.nick + " :Welcome");
					break;
				case "PING":
					send(c, ":" + Host + " PONG " + Host + " :" + (arg ?? string.Empty));
					break;
				case "JOIN":
					if (arg == null || !arg.StartsWith("#"))
						break;
					string channel = arg.Substring(1);
					if (channel.Length == 0)
					{
						send(c, ":" + Host + " 403 " + c.nick + " # :No such channel");
						break;
					}
					lock (clients)
						c.channels.Add(channel);
					broadcast(null, channel, ":" + c.nick + "!" + c.nick + "@" + Host + " JOIN #" + channel);
					if (botUser != null)
						broadcast(null, channel, ":" + botUser + "!" + botUser + "@" + Host + " JOIN #" + channel);
					break;
				case "PRIVMSG":
					if (arg != null && arg.StartsWith("#"))
						broadcast(c, arg.Substring(1), ":" + c.nick + "!" + c.nick + "@" + Host + " PRIVMSG " + arg + " :" + trailing);
					break;
				case "QUIT":
					return false;
			}
			return true;
		}

		void broadcast(Client from, string channel, string line)
		{
			List<Client> to = new List<Client>();
			lock (clients)
			{
				foreach (Client c in clients)
					if (c != from && c.channels.Contains(channel))
						to.Add(c);
			}
			foreach (Client c in to)
				send(c, line);
		}

		static void send(Client c, string line)
		{
			try
			{
				lock (c)
					c.writer.WriteLine(line);
			}
			catch (Exception) { }
		}

		public void Dispose()
		{
			stopped = true;
			listener.Stop();
			lock (clients)
			{
				foreach (Client c in clients)
					c.tcp.Close();
				clients.Clear();
			}
		}
	}
}
