using System;
using java.lang;
using java.util;
using kairo.common.cfg;
using kairo.unity.system;
using kairo.unity.util;

namespace system.friend.ui
{
	/// <summary>
	/// The player's friend data and the friend-server calls they rest on. The game's MyFriend is
	/// the one instance; it sets the limits and texts.
	/// </summary>
	public abstract class FriendData
	{
		protected static FriendData instance_;

		public int FRIEND_MAX;
		public int PLAY_BONUS_INTERVAL_MINUTE;
		public int PLAY_BONUS_MAX;
		public int PLAY_NEW_FRIEND_BONUS;
		public string INTRODUCTION_SUBJECT;
		public string INTRODUCTION_APPLY_SUBJECT;
		public string INTRODUCTION_APPLY_TEXT;
		public string INTRODUCTION_TEXT;

		public FriendSave friSave_ = new FriendSave();

		/// <summary>
		/// The play minutes last sent to the server this run (-1: none yet).
		/// </summary>
		public SecureInt previousUpdateMinute_ = new SecureInt(-1);

		/// <summary>
		/// The players met (passing by, or picked at random) whose characters can join the party.
		/// </summary>
		public Vector<Friend> friends_ = new Vector<Friend>();
		public Vector<Friend> friendList_ = new Vector<Friend>();
		public Vector<Friend> applyList_ = new Vector<Friend>();
		public Vector<Friend> newFriendList_ = new Vector<Friend>();

		private readonly Random random_ = new Random();

		protected FriendData()
		{
			instance_ = this;
		}

		public static FriendData GetInstance()
		{
			return instance_;
		}

		public abstract void PlayBonus(int value);

		public bool CheckRegistFriend()
		{
			return StringEx.Length(GetFriendID()) > 0;
		}

		public string GetFriendID()
		{
			return friSave_.strs[1].Get();
		}

		/// <summary>
		/// Registers this player with the server, or updates the registration; a null name keeps the
		/// registered one. The answer is the player's friend ID.
		/// </summary>
		public void CgiRegistFriend(string name, int minute)
		{
			if (name == null)
			{
				name = friSave_.strs[0].Get();
			}
			byte[] result = KairoBase.Connect("friend110/regist_friend.php" + UserQuery() + KairoBase.MakeQuery("name", name) + KairoBase.MakeQuery("minute", JString.ValueOf(minute)));
			friSave_.strs[0] = new SecureString(name);
			friSave_.strs[1] = new SecureString(JString.New(result));
		}

		/// <summary>
		/// Fetches this player's friends (state 3) and the requests to this player (state 2);
		/// newFriendList_ gets the friends that were not in the list before.
		/// </summary>
		public void RefreshFriendList()
		{
			byte[] result = KairoBase.Connect("friend110/friend_list.php" + UserQuery());
			Vector<Friend> friends = new Vector<Friend>();
			Vector<Friend> applies = new Vector<Friend>();
			Vector<Friend> news = new Vector<Friend>();
			string[] data = (result.Length == 0) ? new string[0] : StringUtil.Split(JString.New(result), ",");
			for (int n = 0; n < data.Length; n++)
			{
				string[] param = StringUtil.Split(data[n], "|");
				Friend friend = new Friend(param[0], param[1], JInteger.ParseInt(param[2]), JInteger.ParseInt(param[3]), JInteger.ParseInt(param[4]), JInteger.ParseInt(param[5]), param[6], 0, 0, -1, -1, JLong.ParseLong(param[7]));
				if (friend.state_.Get() == 2)
				{
					applies.AddElement(friend);
				}
				else if (friend.state_.Get() == 3)
				{
					if (!Holds(friendList_, param[0]))
					{
						news.AddElement(friend);
					}
					friends.AddElement(friend);
				}
			}
			friendList_ = friends;
			applyList_ = applies;
			newFriendList_ = news;
		}

		/// <summary>
		/// One ticket for every PLAY_BONUS_INTERVAL_MINUTE minutes gained from friends, at most
		/// PLAY_BONUS_MAX.
		/// </summary>
		public int GetPlayBonus()
		{
			int bonus = friSave_.ints[3].Get() / PLAY_BONUS_INTERVAL_MINUTE;
			return (bonus > PLAY_BONUS_MAX) ? PLAY_BONUS_MAX : bonus;
		}

		public bool ExistRandomFriend()
		{
			return friends_.Size() > 0;
		}

		public Friend GetRandomFriend()
		{
			return friends_.ElementAt(random_.Next(friends_.Size()));
		}

		protected string UserQuery()
		{
			return KairoBase.MakeQuery("pid", JString.ValueOf(Config.PID)) + KairoBase.MakeQuery("userid", KairoService.GetInstance().GetUserId()) + KairoBase.MakeQuery("ver", JString.ValueOf(111));
		}

		private static bool Holds(Vector<Friend> list, string friendId)
		{
			for (int n = 0; n < list.Size(); n++)
			{
				if (list.ElementAt(n).friendId_.Get() == friendId)
				{
					return true;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// The friend part of the save. ints: 0 flags (bit 1: the about-friends dialog was shown),
	/// 1 the player's play minutes, 2 the minutes at the last start, 3 the minutes gained from
	/// friends. strs: 0 the player's name, 1 the friend ID the server gave.
	/// </summary>
	public class FriendSave
	{
		public SecureInt[] ints = new SecureInt[] { new SecureInt(0), new SecureInt(0), new SecureInt(0), new SecureInt(0) };
		public SecureString[] strs = new SecureString[] { new SecureString(string.Empty), new SecureString(string.Empty) };
	}
}
