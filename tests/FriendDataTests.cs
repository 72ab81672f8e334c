using System;
using System.Globalization;
using System.IO;
using java.util;
using main;
using system.form;
using system.friend;
using system.friend.ui;
using Xunit;

public class FriendDataTests
{
	/// <summary>
	/// Builds the id vector that the data-list calls take, keeping the given order; with no
	/// arguments it returns an empty vector.
	/// </summary>
	private static Vector<string> Ids(params string[] ids)
	{
		Vector<string> list = new Vector<string>();
		foreach (string id in ids)
		{
			list.AddElement(id);
		}
		return list;
	}

	/// <summary>
	/// Joins friend ids with commas and no trailing comma, so an empty list gives "" and assertions
	/// compare exact order.
	/// </summary>
	private static string Ids(Vector<Friend> list)
	{
		string ids = "";
		for (int n = 0; n < list.Size(); n++)
		{
			ids += (n == 0 ? "" : ",") + list.ElementAt(n).friendId_.Get();
		}
		return ids;
	}

	[Fact]
	public void GetInstanceSetsLimitsAndTextsByLanguage()
	{
		// The culture is process-wide and tests run one at a time, so the old value is restored in
		// finally and a failed assertion cannot leak Japanese texts into later tests.
		CultureInfo culture = CultureInfo.CurrentUICulture;
		try
		{
			CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
			using (Game game = new Game(null, null))
			{
				MyFriend friends = MyFriend.GetInstance();
				Assert.Same(friends, FriendData.GetInstance());
				Assert.Equal(10, friends.FRIEND_MAX);
				Assert.Equal(40, friends.PLAY_BONUS_INTERVAL_MINUTE);
				Assert.StartsWith("安装住宅梦物语", friends.INTRODUCTION_TEXT);
				Assert.EndsWith("?gm=1&dl=store", friends.INTRODUCTION_TEXT);
				Assert.Equal(friends.INTRODUCTION_SUBJECT, friends.INTRODUCTION_APPLY_SUBJECT);
			}
			// A new Game is needed after the switch, because texts are chosen when the instance is
			// built, not on each read.
			CultureInfo.CurrentUICulture = new CultureInfo("en-US");
			using (Game game = new Game(null, null))
			{
				Assert.StartsWith("Try Dream House Days", MyFriend.GetInstance().INTRODUCTION_TEXT);
			}
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}

	[Fact]
	public void PlayBonusAddsMedals()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			// SAVE holds medal|10, so a bonus of 4 should leave 14.
			game.Friends.PlayBonus(4);
			Assert.Equal(14, AppData.GetInstance().medal_);
		}
	}

	[Fact]
	public void GetFriendFindsHeldFriendOrNull()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			Assert.Equal("Hanako", game.Friends.GetFriend("200300400").name_.Get());
			// Players are null here, so the lookup reads only the held list from the save and
			// sends nothing.
			Assert.Null(game.Friends.GetFriend("123"));
		}
	}

	[Fact]
	public void RandomFriendListUpdatesHeldFriendInPlace()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			Friend hanako = game.Friends.GetFriend("200300400");
			// Five players are known, but the player's own id 123456789 is never offered, which
			// leaves 4.
			Vector<Friend> list = game.Friends.CgiRandomFriendList(10, false);
			Assert.Contains("GET friend110/friend_random_list.php pid=1 userid=me ver=111 rank=7 num=10", game.Requests());
			Assert.Equal(4, list.Size());
			for (int n = 0; n < list.Size(); n++)
			{
				Assert.NotEqual("123456789", list.ElementAt(n).friendId_.Get());
			}
			// The held Hanako object must be reused, not replaced, and the asserted date, flag and
			// state are the values from her save line.
			Assert.Same(hanako, game.Friends.GetFriend("200300400"));
			Assert.Equal(1765100000, hanako.be_battle_date_.Get());
			Assert.Equal(2, hanako.flag_.Get());
			Assert.Equal(3, hanako.state_.Get());
			// Asking for one player caps the result at one even with the second argument true.
			Assert.Equal(1, game.Friends.CgiRandomFriendList(1, true).Size());
		}
	}

	[Fact]
	public void NotRegisteredSendsNothing()
	{
		// A null save means no registration, so neither call reaches the server and only the
		// start-up request is logged.
		using (Game game = new Game(Game.PLAYERS, null))
		{
			Assert.Equal(0, game.Friends.CgiRandomFriendList(10, false).Size());
			Assert.Equal(0, game.Friends.CgiGetSurechigai().Size());
			Assert.Single(game.Requests());
		}
	}

	[Fact]
	public void FriendDataListAsksOnlyForGivenIds()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			// An empty id list returns empty without sending anything.
			Assert.Equal(0, game.Friends.CgiGetFriendDataList(Ids(), true).Size());
			Assert.Single(game.Requests());
			Vector<Friend> list = game.Friends.CgiGetFriendDataList(Ids("400500600", "111"), false);
			Assert.Equal("GET friend110/get_friend_data_list.php data=400500600,111", game.Requests()[1]);
			Assert.Equal("400500600", Ids(list));
			// The server knows no player 111, so asking only for it returns an empty list.
			Assert.Equal(0, game.Friends.CgiGetFriendDataList(Ids("111"), true).Size());
		}
	}

	[Fact]
	public void FriendDataListMarksMissingHeldFriendsBanned()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			Friend hanako = game.Friends.GetFriend("200300400");
			Friend ghost = game.Friends.GetFriend("888888888");
			hanako.ban_ = true;
			// With false as the second argument ban_ is left as it was, so Hanako stays banned and
			// Ghost stays unbanned.
			game.Friends.CgiGetFriendDataList(Ids("200300400", "888888888"), false);
			Assert.True(hanako.ban_);
			Assert.False(ghost.ban_);
			// With true, a held friend the server returned is unbanned and one it did not return,
			// 888888888, is banned.
			game.Friends.CgiGetFriendDataList(Ids("200300400", "888888888"), true);
			Assert.False(hanako.ban_);
			Assert.True(ghost.ban_);
		}
	}

	[Fact]
	public void SurechigaiOverwritesDates()
	{
		// 3000000000 is above int.MaxValue, so the minute field must hold a long.
		using (Game game = new Game(Game.PLAYERS.Replace("Stranger|10|", "Stranger|3000000000|"), Game.SAVE))
		{
			Friend hanako = game.Friends.GetFriend("200300400");
			Vector<Friend> list = game.Friends.CgiGetSurechigai();
			Assert.Contains("GET friend110/get_surechigai.php pid=1 userid=me ver=111", game.Requests());
			Friend stranger = list.FirstElement();
			Assert.Equal("Stranger", stranger.name_.Get());
			// From S|...|500600700|1765200000|1765300000|5|6 the second date becomes
			// be_battle_date_ and the last number becomes get_be_battle_date_.
			Assert.Equal(1765300000, stranger.be_battle_date_.Get());
			Assert.Equal(6, stranger.get_be_battle_date_.Get());
			Assert.Equal(3000000000L, stranger.minute_.Get());
			// The result keeps the order of the S lines, and a held friend is updated in place:
			// Hanako gets 1765400000 as be_join_date_ and 8, while her flag stays 2.
			Assert.Same(hanako, list.ElementAt(1));
			Assert.Equal(1765400000, hanako.be_join_date_.Get());
			Assert.Equal(8, hanako.get_be_battle_date_.Get());
			Assert.Equal(2, hanako.flag_.Get());
		}
	}

	[Fact]
	public void SetSurechigaiSendsIdsAndJoin()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			// The empty vector sends nothing, so the set_surechigai request is Requests()[1] and
			// there are only two in all.
			game.Friends.CgiSetSurechigai(new Vector<Friend>(), true);
			game.Friends.CgiSetSurechigai(game.Friends.friends_, false);
			// The held list is sent in save order with Jiro's duplicate kept, and join=0 follows
			// the false argument.
			Assert.Equal("GET friend110/set_surechigai.php join=0 data=200300400,300400500,300400500,999999999,888888888", game.Requests()[1]);
			Assert.Equal(2, game.Requests().Length);
		}
	}

	[Fact]
	public void SetItemKounyuuSendsPurchaseSummary()
	{
		// The ints line is padded with 61 zeros so that the six values after it land at indexes 61
		// to 66.
		string save = Game.SAVE.Replace("ints|0|0|0|0|0|0|0|0", "ints|" + string.Join("|", new int[61]) + "|1|0|2|0|5|3");
		try
		{
			// The package listed here adds the kairo_club&0&1 entry; it is cleared in finally so
			// later games do not see it.
			Environment.SetEnvironmentVariable("INSTALLED_APPS", "a.b,net.welmelia.android.kairoclub");
			using (Game game = new Game(Game.PLAYERS, save))
			{
				game.Friends.CgiSetItemKounyuu();
				Assert.Equal("GET friend110/set_kounyuu_naiyou.php data=item&12&3,syugyou_open&0&2,takarabako_chara&0&1,takarabako_nouryoku&0&2,stamina&0&5,fighter_box&0&3,kairo_club&0&1,map&0&0", game.Requests()[1]);
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("INSTALLED_APPS", null);
		}
		// A save with only map lines sends only a map entry, here map&0&2.
		using (Game game = new Game(Game.PLAYERS, "map|0|0\nmap|0|1\nmap|0|1\nmap|1|1\n"))
		{
			game.Friends.CgiSetItemKounyuu();
			Assert.Equal("GET friend110/set_kounyuu_naiyou.php data=map&0&2", game.Requests()[1]);
		}
		// With no save the purchase summary is not sent.
		using (Game game = new Game(Game.PLAYERS, null))
		{
			game.Friends.CgiSetItemKounyuu();
			Assert.Single(game.Requests());
		}
	}

	[Fact]
	public void StartSendsLoginDates()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			// The last save date is the file's write time at second precision, so the test reads
			// it the same way.
			string last = File.GetLastWriteTime(Path.Combine(game.data_, "save.txt")).ToString("yyyy-MM-dd HH:mm:ss");
			Assert.StartsWith("GET friend110/login_date_log.php login_date=" + DateTime.Now.ToString("yyyy-MM-dd"), game.Requests()[0]);
			Assert.EndsWith(" last_save_date=" + last, game.Requests()[0]);
			game.Friends.CgiLoginDateLog("a", "b");
			Assert.Equal("GET friend110/login_date_log.php login_date=a last_save_date=b", game.Requests()[1]);
		}
		using (Game game = new Game(null, null))
		{
			// Without players no server listens on SERVER_URL, so the call throws instead of
			// returning.
			Assert.Throws<System.Net.Http.HttpRequestException>(() => game.Friends.CgiLoginDateLog("a", ""));
		}
	}

	[Fact]
	public void FriendListRegistersOnceAndRefreshes()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			FriendForm list = new FriendForm(FriendForm.TYPE_FRIEND_LIST);
			game.Open(list);
			game.RunUntil(() => game.Shows("Hanako"));
			// The name Taro and minute 7500 come from the frisave line of SAVE.
			Assert.Contains("GET friend110/regist_friend.php pid=1 userid=me ver=111 name=Taro minute=7500", game.Requests());
			// The F lines with state 3 become friends, the one with state 2 becomes a request, and
			// on first load both friends count as new.
			Assert.Equal("200300400,300400500", Ids(game.Friends.friendList_));
			Assert.Equal("400500600", Ids(game.Friends.applyList_));
			Assert.Equal("200300400,300400500", Ids(game.Friends.newFriendList_));
			game.Forms.Pop(list);
			game.Open(new FriendForm(FriendForm.TYPE_FRIEND_LIST));
			game.RunUntil(() => game.Shows("Hanako"));
			// The second opening only refreshes the list; four requests in all means registration
			// was not repeated, and the new-friend list is emptied.
			Assert.Equal("GET friend110/friend_list.php pid=1 userid=me ver=111", game.Requests()[3]);
			Assert.Equal(4, game.Requests().Length);
			Assert.Equal(0, game.Friends.newFriendList_.Size());
		}
	}

	[Fact]
	public void GameDataSyncUploadsAndTidiesFriends()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			Friend jiro = game.Friends.friends_.ElementAt(1);
			game.Open(new FriendForm(FriendForm.TYPE_RESIST_MY_GAMEDATA));
			game.RunUntil(() => game.Forms.GetFormsNum() == 0);
			// Uploads come in this order: registration, game data, purchase summary, joined
			// friends (flag 2), left friends (flag 4), then passing-by and data list. The data
			// list is deduplicated and drops 999999999, which no human holds.
			Assert.Equal(new string[] {
				"GET friend110/regist_friend.php pid=1 userid=me ver=111 name=Taro minute=7500",
				"GET kairo/game_data.php userid=me rank=7 chara=1 level=10 skill=3 s0=4&9 login_day_count=0 ver=111 is_alive=1",
				"GET friend110/set_kounyuu_naiyou.php data=item&12&3,syugyou_open&0&2,map&0&0",
				"GET friend110/set_surechigai.php join=1 data=200300400",
				"GET friend110/set_surechigai.php join=0 data=300400500",
				"GET friend110/get_surechigai.php pid=1 userid=me ver=111",
				"GET friend110/get_friend_data_list.php data=200300400,300400500,888888888" }, game.Requests()[1..]);
			Vector<Friend> friends = game.Friends.friends_;
			// 500600700 is added from the passing-by list, Jiro keeps his object, the join and
			// leave flags are cleared and Ghost, unknown to the server, is banned and saved with
			// last field 1.
			Assert.Equal("200300400,300400500,888888888,500600700", Ids(friends));
			Assert.Same(jiro, friends.ElementAt(1));
			Assert.Equal(0, friends.ElementAt(0).flag_.Get() | friends.ElementAt(1).flag_.Get());
			Assert.True(friends.ElementAt(2).ban_);
			Assert.Contains("friend|888888888|Ghost|2|5|1|0||0|0|-1|-1|65|0|1", File.ReadAllText(Path.Combine(game.data_, "save.txt")));
		}
	}

	[Fact]
	public void GameDataSyncPrunesByTheHumansReference()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			Friend hanako = game.Friends.GetFriend("200300400");
			// The human now holds a different object with the same id, so Hanako's held object is
			// referenced by no human.
			AppData.GetInstance().humans_.ElementAt(1).friend_ = new Friend("200300400", "Copy", 1, 8, 2, 3, "7", 0, 0, -1, -1, 200);
			game.Open(new FriendForm(FriendForm.TYPE_RESIST_MY_GAMEDATA));
			game.RunUntil(() => game.Forms.GetFormsNum() == 0);
			// Pruned, then met again: the passing-by list brings Hanako back as a new friend.
			Assert.Equal("300400500,888888888,500600700,200300400", Ids(game.Friends.friends_));
			Assert.NotSame(hanako, game.Friends.friends_.ElementAt(3));
		}
	}

	[Fact]
	public void RandomFriendUpdateAddsNewPlayers()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			game.Open(new FriendForm(FriendForm.TYPE_UPDATE_RANDOM_FRIEND_LIST));
			game.RunUntil(() => game.Forms.GetFormsNum() == 0);
			// The first list request asks for 10; when too few are new it asks again for 20 with
			// force=1.
			Assert.Equal("GET friend110/friend_random_list.php pid=1 userid=me ver=111 rank=7 num=10", game.Requests()[2]);
			Assert.Equal("GET friend110/friend_random_list.php pid=1 userid=me ver=111 rank=7 num=20 force=1", game.Requests()[3]);
			Assert.Equal(7, game.Friends.friends_.Size());
			Assert.Contains("friend|400500600|Saburo|", File.ReadAllText(Path.Combine(game.data_, "save.txt")));
		}
		string players = Game.PLAYERS;
		for (int n = 1; n <= 5; n++)
		{
			players += "P|70000000" + n + "|x" + n + "|New" + n + "|0|1|1|1|\n";
		}
		// Five more players give enough new ones from the first request, so the forced second one
		// is never sent.
		using (Game game = new Game(players, Game.SAVE))
		{
			game.Open(new FriendForm(FriendForm.TYPE_UPDATE_RANDOM_FRIEND_LIST));
			game.RunUntil(() => game.Forms.GetFormsNum() == 0);
			Assert.Equal(3, game.Requests().Length);
		}
	}
}
