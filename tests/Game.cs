using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using form;
using kairo.unity.native;
using surface;
using system.form;
using system.friend;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One start of the game, as the host makes it: its own data folder (user id "me"), a save when
/// given, and the friend server stand-in on a free port when given players.
/// </summary>
public sealed class Game : IDisposable
{
	// The player (registered as 123456789), two friends, a request from Saburo; met Stranger and Hanako.
	public const string PLAYERS = "P|123456789|me|Taro|125|3|12|5|4&9\nP|200300400|u2|Hanako|200|1|8|2|7\nP|300400500|u3|Jiro|65|2|5|1|\nP|400500600|u4|Saburo|30|4|3|3|2&2\nP|500600700|u5|Stranger|10|5|1|1|\nF|123456789|200300400|3\nF|123456789|300400500|3\nF|123456789|400500600|2\nS|123456789|500600700|1765200000|1765300000|5|6\nS|123456789|200300400|1765400000|1765500000|7|8\n";

	// A leader, two humans holding friends, one holding a friend the server doesn't know; Hanako
	// joined (flag bit 1), Jiro left (bit 2) and is held twice; Gone is held by no human.
	public const string SAVE = "ints|0|0|0|0|0|0|0|0\nrank|7\nmedal|10\nitem|12|1|3\nitem|13|2|4\nitem|14|1|0\nsyugyou|1|1|0|1|0\nmap|0|1\nmap|1|1\nmap|0|0\nhuman|0|1|10|3|4&0&9|\nhuman|0|1|8|2|7|200300400\nhuman|0|2|5|1||300400500\nhuman|0|3|4|1||888888888\nfrisave|0|7500|7000|100|Taro|123456789\nfriend|200300400|Hanako|1|8|2|3|7|1765000000|1765100000|-1|-1|200|2|0\nfriend|300400500|Jiro|2|5|1|3||1765000000|1765100000|-1|-1|65|4|0\nfriend|300400500|Jiro|2|5|1|3||1765000000|1765100000|-1|-1|65|0|0\nfriend|999999999|Gone|2|5|1|0||0|0|-1|-1|65|0|0\nfriend|888888888|Ghost|2|5|1|0||0|0|-1|-1|65|0|0\n";

	public readonly string data_ = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
	public readonly GameView view_;
	private readonly FriendServer server_;
	private readonly StringWriter requests_ = new StringWriter();

	public Game(string players, string save)
	{
		Directory.CreateDirectory(data_);
		File.WriteAllText(Path.Combine(data_, "userid"), "me");
		if (save != null)
		{
			File.WriteAllText(Path.Combine(data_, "save.txt"), save);
		}
		Environment.SetEnvironmentVariable("GAME_DATA", data_);
		Environment.SetEnvironmentVariable("SERVER_URL", "http://localhost:" + FreePort() + "/");
		if (players != null)
		{
			File.WriteAllText(Path.Combine(data_, "players.txt"), players);
			int port = FreePort();
			server_ = new FriendServer(Path.Combine(data_, "players.txt"), port, TextWriter.Synchronized(requests_));
			server_.Start();
			Environment.SetEnvironmentVariable("SERVER_URL", "http://localhost:" + port + "/");
		}
		KairoPlugin.SetTapjoyBalance(0);
		KairoPlugin.SetTapjoyFails(false);
		view_ = new GameView();
	}

	public MyFriend Friends
	{
		get { return MyFriend.GetInstance(); }
	}

	public FormManager Forms
	{
		get { return FormManager.GetInstance(); }
	}

	/// <summary>
	/// The requests the server got since the start, one a line: "GET path key=value...".
	/// </summary>
	public string[] Requests()
	{
		lock (requests_)
		{
			string text = requests_.ToString().Trim();
			return (text.Length == 0) ? new string[0] : text.Replace("\r", "").Split('\n');
		}
	}

	public List<string> Screen()
	{
		return view_.screen_.GetDrawn();
	}

	public bool Shows(string part)
	{
		foreach (string item in Screen())
		{
			if (item.Contains(part))
			{
				return true;
			}
		}
		return false;
	}

	public void Open(FriendForm form)
	{
		Forms.Push(form);
	}

	public void Frames(int count)
	{
		for (int n = 0; n < count; n++)
		{
			view_.Frame();
		}
	}

	/// <summary>
	/// Runs frames until done holds, for at most ten seconds.
	/// </summary>
	public void RunUntil(Func<bool> done)
	{
		DateTime end = DateTime.Now.AddSeconds(10);
		view_.Frame();
		while (!done())
		{
			Assert.True(DateTime.Now < end, "timed out");
			Thread.Sleep(2);
			view_.Frame();
		}
	}

	public string Top()
	{
		return (Forms.GetTopForm() == null) ? "none" : Forms.GetTopForm().ToString();
	}

	public void Dispose()
	{
		if (server_ != null)
		{
			server_.Stop();
		}
		Directory.Delete(data_, true);
	}

	private static int FreePort()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}
}
