// Stand-in of the game's friend server: a plain HttpListener program bound to localhost that
// answers every path the game calls from the players file it was started with and the query,
// in the records the game parses (records split by ',', fields by '|'), and prints each request.
// It keeps what it is sent in memory only.
//   dotnet run --project stubs/FriendServer -- <players file> <port>
// Players file, one '|'-separated line each ('#' starts a comment):
//   P|friendId|userid|name|minute|chara|level|skill|equip    a player (equip: ids joined by '&')
//   F|friendId|otherId|state            other as this player sees them: 2 asked this player, 3 friends
//   S|friendId|otherId|joinDate|battleDate|getJoinDate|getBattleDate    this player passed by other
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class FriendServer
{
	private readonly List<string[]> players_ = new List<string[]>();
	private readonly List<string[]> relations_ = new List<string[]>();
	private readonly List<string[]> passings_ = new List<string[]>();
	private readonly HttpListener listener_ = new HttpListener();
	private readonly TextWriter log_;
	private readonly Random random_ = new Random();

	public FriendServer(string playersFile, int port, TextWriter log)
	{
		log_ = log;
		foreach (string line in File.ReadAllLines(playersFile))
		{
			string[] p = line.Trim().Split('|');
			if (p[0] == "P")
			{
				players_.Add(p);
			}
			else if (p[0] == "F")
			{
				relations_.Add(p);
			}
			else if (p[0] == "S")
			{
				passings_.Add(p);
			}
		}
		listener_.Prefixes.Add("http://localhost:" + port + "/");
	}

	public static void Main(string[] args)
	{
		if (args.Length != 2)
		{
			Console.Error.WriteLine("usage: FriendServer <players file> <port>");
			Environment.Exit(2);
		}
		new FriendServer(args[0], int.Parse(args[1]), Console.Out).Start();
		Console.WriteLine("friend server on http://localhost:" + args[1] + "/");
		Thread.Sleep(Timeout.Infinite);
	}

	public void Start()
	{
		listener_.Start();
		Thread thread = new Thread(Serve);
		thread.IsBackground = true;
		thread.Start();
	}

	public void Stop()
	{
		listener_.Close();
	}

	private void Serve()
	{
		while (listener_.IsListening)
		{
			HttpListenerContext context;
			try
			{
				context = listener_.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			string path = context.Request.Url.AbsolutePath.TrimStart('/');
			NameValueCollection query = context.Request.QueryString;
			string answer;
			lock (this)
			{
				string line = "GET " + path;
				foreach (string key in query.AllKeys)
				{
					line += " " + key + "=" + query[key];
				}
				log_.WriteLine(line);
				log_.Flush();
				answer = Answer(path, query);
			}
			context.Response.StatusCode = (answer == null) ? 404 : 200;
			byte[] body = Encoding.UTF8.GetBytes(answer ?? "unknown path");
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
	}

	private string Answer(string path, NameValueCollection query)
	{
		string[] caller = ByUserId(query["userid"]);
		List<string> records = new List<string>();
		switch (path)
		{
			case "friend110/regist_friend.php":
				if (caller == null)
				{
					caller = new string[] { "P", NewFriendId(), query["userid"], query["name"], "0", "0", "1", "0", "" };
					players_.Add(caller);
				}
				if (query["name"].Length > 0)
				{
					caller[3] = query["name"];
				}
				caller[4] = query["minute"];
				return caller[1];
			case "friend110/friend_list.php":
				foreach (string[] r in relations_)
				{
					if ((caller != null) && (r[1] == caller[1]) && (ById(r[2]) != null))
					{
						records.Add(Record(ById(r[2]), r[3]));
					}
				}
				break;
			case "friend110/friend_random_list.php":
				List<string[]> others = new List<string[]>();
				foreach (string[] p in players_)
				{
					if (p != caller)
					{
						others.Insert(random_.Next(others.Count + 1), p);
					}
				}
				int num = int.Parse(query["num"]);
				for (int n = 0; (n < others.Count) && (n < num); n++)
				{
					records.Add(Record(others[n], StateOf(caller, others[n][1])));
				}
				break;
			case "friend110/get_friend_data_list.php":
				foreach (string id in query["data"].Split(','))
				{
					if (ById(id) != null)
					{
						records.Add(Record(ById(id), "0"));
					}
				}
				break;
			case "friend110/get_surechigai.php":
				foreach (string[] s in passings_)
				{
					string[] other = ById(s[2]);
					if ((caller != null) && (s[1] == caller[1]) && (other != null))
					{
						records.Add(string.Join("|", other[1], other[3], other[5], other[6], other[7], StateOf(caller, other[1]), other[8], s[3], s[4], s[5], s[6], other[4]));
					}
				}
				break;
			case "kairo/game_data.php":
				if (caller != null)
				{
					caller[5] = query["chara"];
					caller[6] = query["level"];
					caller[7] = query["skill"];
					caller[8] = query["s0"];
				}
				break;
			case "friend110/set_surechigai.php":
			case "friend110/set_kounyuu_naiyou.php":
			case "friend110/login_date_log.php":
				break;
			default:
				return null;
		}
		return string.Join(",", records);
	}

	/// <summary>
	/// A player as the game's 8-field record: id|name|chara|level|skill|state|equip|minute.
	/// </summary>
	private static string Record(string[] p, string state)
	{
		return string.Join("|", p[1], p[3], p[5], p[6], p[7], state, p[8], p[4]);
	}

	private string StateOf(string[] caller, string otherId)
	{
		foreach (string[] r in relations_)
		{
			if ((caller != null) && (r[1] == caller[1]) && (r[2] == otherId))
			{
				return r[3];
			}
		}
		return "0";
	}

	private string[] ByUserId(string userId)
	{
		foreach (string[] p in players_)
		{
			if (p[2] == userId)
			{
				return p;
			}
		}
		return null;
	}

	private string[] ById(string friendId)
	{
		foreach (string[] p in players_)
		{
			if (p[1] == friendId)
			{
				return p;
			}
		}
		return null;
	}

	private string NewFriendId()
	{
		long max = 100000000;
		foreach (string[] p in players_)
		{
			max = Math.Max(max, long.Parse(p[1]));
		}
		return (max + 1).ToString();
	}
}
