/*
 * Sets this game's friend limits, bonus values and invitation texts, and provides a lazily created
 * singleton. The query methods build a server script path plus query strings, call
 * KairoBase.Connect, and on a nonempty reply split it into comma-separated records of
 * pipe-separated fields. Each record is matched by id against friends_ through GetFriend. A known
 * Friend is updated in place and keeps some locally held fields, while an unknown id gets a new
 * Friend that is returned but not added to friends_. The remaining methods send purchase, pass-by
 * and login data and ignore the reply.
 */
using game;
using java.lang;
using java.util;
using kairo.common.cfg;
using kairo.unity.system;
using kairo.unity.util;
using main;
using system.friend.ui;
namespace system.friend
{

	public class MyFriend : FriendData
	{
		internal MyFriend() : base()
		{
			FRIEND_MAX = 10;
			// Language.Japanese() picks the text set; INTRODUCTION_TEXT keeps a <0> placeholder,
			// and the download address is appended outside the translated text.
			if (Language.Japanese())
			{
				INTRODUCTION_APPLY_SUBJECT = INTRODUCTION_SUBJECT = KairoText.LT("好友申请 住宅梦物语");
				INTRODUCTION_APPLY_TEXT = KairoText.LT("住宅梦物语for Android\n发来申请好友!\n通过吧。");
				INTRODUCTION_TEXT = KairoText.LT("安装住宅梦物语for Android\n在好友中查找\nID：「<0>」\n吧。\n\n请在这边下载\n") + "http://friends.example/friend/?gm=" + Config.PID + "&dl=store";
			}
			else
			{
				INTRODUCTION_APPLY_SUBJECT = INTRODUCTION_SUBJECT = KairoText.LT("Friend Request (Dream House Days)");
				INTRODUCTION_APPLY_TEXT = KairoText.LT("I'd like to be friends in Dream House Days for Android. Please approve my request!");
				INTRODUCTION_TEXT = KairoText.LT("Try Dream House Days for Android and search for the ID \"<0>\" to find me.<br><br>You can download the app here:<br>") + "http://friends.example/friend/?gm=" + Config.PID + "&dl=store";
			}
			PLAY_BONUS_INTERVAL_MINUTE = 40;
			PLAY_BONUS_MAX = 20;
			PLAY_NEW_FRIEND_BONUS = 7;
		}

		public override void PlayBonus(int value)
		{
			AppData appdat = AppData.GetInstance();
			// Play bonuses go through the same AddMedal call that TapjoyForm uses for collected
			// tickets.
			appdat.AddMedal(value, 0);
		}

		public static new MyFriend GetInstance()
		{
			// The instance is created on the first call; the cast relies on instance_ being null
			// or already holding a MyFriend.
			if (instance_ == null)
			{
				instance_ = new MyFriend();
			}
			return (MyFriend)instance_;
		}

		public new Friend GetFriend(string friendid)
		{
			for (int n = 0; n < friends_.Size(); n++)
			{
				Friend friend = friends_.ElementAt(n);
				// A linear search that returns the first Friend whose id compares equal, or null;
				// string CompareTo is a culture-sensitive comparison.
				if (friend.friendId_.Get().CompareTo(friendid) == 0)
				{
					return friend;
				}
			}
			return null;
		}

		public new Vector<Friend> CgiRandomFriendList(int num, bool force)
		{
			Vector<Friend> list = new Vector<Friend>();
			// Unregistered users get an empty list without any network call.
			if (!CheckRegistFriend())
			{
				return list;
			}
			string query_pid = KairoBase.MakeQuery("pid", JString.ValueOf(Config.PID));
			string query_user = KairoBase.MakeQuery("userid", KairoService.GetInstance().GetUserId());
			string query_ver = KairoBase.MakeQuery("ver", JString.ValueOf(111));
			AppData appdat = AppData.GetInstance();
			string query_rank = KairoBase.MakeQuery("rank", JString.ValueOf(appdat.GetRank()));
			string query_num = KairoBase.MakeQuery("num", JString.ValueOf(num));
			// The force query is appended only when force is true.
			byte[] result = KairoBase.Connect("friend110/friend_random_list.php" + query_pid + query_user + query_ver + query_rank + query_num + (force ? KairoBase.MakeQuery("force", JString.ValueOf(1)) : string.Empty));
			if (result.Length == 0)
			{
				return list;
			}
			string str = JString.New(result);
			string[] data = StringUtil.Split(str, ",");
			for (int n = 0; n < data.Length; n++)
			{
				// Each record needs at least 8 fields: id, a string, four ints, a string and a
				// long; fewer fields or malformed numbers throw. For example "a|b|1|2|3|4|c|5"
				// yields one Friend with id "a".
				string[] param = StringUtil.Split(data[n], "|");
				Friend friend = GetFriend(param[0]);
				if (friend == null)
				{
					// Unknown ids get 0, 0, -1 and -1 for the four date fields and are not added
					// to friends_.
					friend = new Friend(param[0], param[1], JInteger.ParseInt(param[2]), JInteger.ParseInt(param[3]), JInteger.ParseInt(param[4]), JInteger.ParseInt(param[5]), param[6], 0, 0, -1, -1, JLong.ParseLong(param[7]));
				}
				else
				{
					// Known friends keep their stored date fields and flag; only the fields sent
					// by the server change.
					friend.Set(param[0], param[1], JInteger.ParseInt(param[2]), JInteger.ParseInt(param[3]), JInteger.ParseInt(param[4]), JInteger.ParseInt(param[5]), param[6], friend.be_join_date_.Get(), friend.be_battle_date_.Get(), friend.get_be_join_date_.Get(), friend.get_be_battle_date_.Get(), JLong.ParseLong(param[7]), friend.flag_.Get());
				}
				list.AddElement(friend);
			}
			return list;
		}

		public new Vector<Friend> CgiGetFriendDataList(Vector<string> friendIds, bool check)
		{
			Vector<Friend> list = new Vector<Friend>();
			// An empty id list returns at once without connecting.
			if (friendIds.Size() == 0)
			{
				return list;
			}
			string ids = string.Empty;
			// Ids are joined with commas, so ["a", "b"] becomes "a,b".
			for (int n = 0; n < friendIds.Size(); n++)
			{
				string friendId = friendIds.ElementAt(n);
				if (n != 0)
				{
					ids += ",";
				}
				ids += friendId;
			}
			string query_data = KairoBase.MakeQuery("data", ids);
			byte[] result = KairoBase.Connect("friend110/get_friend_data_list.php" + query_data);
			if (result.Length == 0)
			{
				return list;
			}
			string str = JString.New(result);
			string[] data = StringUtil.Split(str, ",");
			for (int n = 0; n < data.Length; n++)
			{
				string[] param = StringUtil.Split(data[n], "|");
				Friend friend = GetFriend(param[0]);
				if (friend == null)
				{
					friend = new Friend(param[0], param[1], JInteger.ParseInt(param[2]), JInteger.ParseInt(param[3]), JInteger.ParseInt(param[4]), JInteger.ParseInt(param[5]), param[6], 0, 0, -1, -1, JLong.ParseLong(param[7]));
				}
				else
				{
					friend.Set(param[0], param[1], JInteger.ParseInt(param[2]), JInteger.ParseInt(param[3]), JInteger.ParseInt(param[4]), JInteger.ParseInt(param[5]), param[6], friend.be_join_date_.Get(), friend.be_battle_date_.Get(), friend.get_be_join_date_.Get(), friend.get_be_battle_date_.Get(), JLong.ParseLong(param[7]), friend.flag_.Get());
				}
				list.AddElement(friend);
			}
			if (!Config.DEBUG && check)
			{
				//リストにまったく無い場合はBANとする
				for (int n = 0; n < friendIds.Size(); n++)
				{
					string friendId = friendIds.ElementAt(n);
					// Only requested ids already in friends_ are checked. Each has ban_ cleared
					// and set again only if no returned record carries its id, so a friend
					// returned by a later call is unbanned.
					Friend friend = GetFriend(friendId);
					if (friend == null)
					{
						continue;
					}

					friend.ban_ = false;
					bool exist = false;
					for (int i = 0; i < data.Length; i++)
					{
						// Records are split again for each id, so the cost grows with the number
						// of ids times the number of records.
						string[] param = StringUtil.Split(data[i], "|");
						if (friendId.CompareTo(param[0]) == 0)
						{
							exist = true;
							break;
						}
					}
					if (!exist)
					{
						friend.ban_ = true;
					}
				}
			}
			return list;
		}

		/// <summary>
		/// すれ違いリストを取得する
		/// </summary>
		public new Vector<Friend> CgiGetSurechigai()
		{
			// Records here carry 12 fields and the four date fields come from the server; for
			// known friends only the local flag is kept.
			Vector<Friend> list = new Vector<Friend>();
			if (!CheckRegistFriend())
			{
				return list;
			}
			string query_pid = KairoBase.MakeQuery("pid", JString.ValueOf(Config.PID));
			string query_user = KairoBase.MakeQuery("userid", KairoService.GetInstance().GetUserId());
			string query_ver = KairoBase.MakeQuery("ver", JString.ValueOf(111));
			byte[] result = KairoBase.Connect("friend110/get_surechigai.php" + query_pid + query_user + query_ver);
			if (result.Length == 0)
			{
				return list;
			}
			string str = JString.New(result);
			string[] data = StringUtil.Split(str, ",");
			for (int n = 0; n < data.Length; n++)
			{
				string[] param = StringUtil.Split(data[n], "|");
				Friend friend = GetFriend(param[0]);
				if (friend == null)
				{
					friend = new Friend(param[0], param[1], JInteger.ParseInt(param[2]), JInteger.ParseInt(param[3]), JInteger.ParseInt(param[4]), JInteger.ParseInt(param[5]), param[6], JLong.ParseLong(param[7]), JLong.ParseLong(param[8]), JInteger.ParseInt(param[9]), JInteger.ParseInt(param[10]), JLong.ParseLong(param[11]));
				}
				else
				{
					friend.Set(param[0], param[1], JInteger.ParseInt(param[2]), JInteger.ParseInt(param[3]), JInteger.ParseInt(param[4]), JInteger.ParseInt(param[5]), param[6], JLong.ParseLong(param[7]), JLong.ParseLong(param[8]), JInteger.ParseInt(param[9]), JInteger.ParseInt(param[10]), JLong.ParseLong(param[11]), friend.flag_.Get());
				}
				list.AddElement(friend);
			}
			return list;
		}

		/// <summary>
		/// すれ違いの情報を設定する
		/// </summary>
		public new void CgiSetSurechigai(Vector<Friend> list, bool join)
		{
			try
			{
				// An empty list returns without connecting.
				if (list.Size() == 0)
				{
					return;
				}
				string param = string.Empty;
				for (int n = 0; n < list.Size(); n++)
				{
					Friend friend = list.ElementAt(n);
					// Ids are joined with commas and no trailing separator; join is sent as 1 or
					// 0, and the reply is ignored.
					param += friend.friendId_.Get();
					if (n != list.Size() - 1)
					{
						param += ",";
					}
				}
				string query_join = KairoBase.MakeQuery("join", JString.ValueOf(join ? 1 : 0));
				string query_param = KairoBase.MakeQuery("data", param);
				KairoBase.Connect("friend110/set_surechigai.php" + query_join + query_param);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 購入したアイテムの情報を設定する
		/// </summary>
		public new void CgiSetItemKounyuu()
		{
			try
			{
				// Builds a comma-separated list of entries shaped name&id&count, and each block
				// adds a comma only when param already has content. For example, qualifying items
				// with ids 3 and 7 bought 2 and 1 times give "item&3&2,item&7&1".
				string param = string.Empty;
				AppData appdat = AppData.GetInstance();
				int n, i;
				for (n = 0; n < appdat.stageItemData_.Length; n++)
				{
					//アイテム
					if (appdat.stageItemData_[n] == null)
					{
						continue;
					}
					//通常購入のみ
					if (appdat.stageItemData_[n].purchaseType_ != 1)
					{
						continue;
					}
					// Items bought zero times are skipped.
					if (appdat.stageItemData_[n].buyNum_ <= 0)
					{
						continue;
					}
					if (StringEx.Length(param) > 0)
					{
						param += ",";
					}
					param += "item&" + appdat.stageItemData_[n].id_ + "&" + appdat.stageItemData_[n].buyNum_;
				}
				{
					//修行開放
					int num = 0;
					// Counts enabled entries whose OPEN_COST value at the same index is positive,
					// so OPEN_COST must be at least as long as the list; the entry uses id 0 and
					// this count.
					for (i = 0; i < appdat.syugyouList_.Size(); i++)
					{
						Syugyou syugyou = appdat.syugyouList_.ElementAt(i);
						if (!syugyou.enable_)
						{
							continue;
						}
						if (Syugyou.OPEN_COST[i] <= 0)
						{
							continue;
						}
						num++;
					}
					if (num > 0)
					{
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "syugyou_open&" + 0 + "&" + num;
					}
				}
				{
					//宝箱チャージ
					if (appdat.save_.ints[61] > 0)
					{
						// Each save_.ints counter in these blocks is sent only when positive, with
						// id 0 and the counter as the count.
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "takarabako_chara&" + 0 + "&" + appdat.save_.ints[61];
					}
					if (appdat.save_.ints[62] > 0)
					{
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "takarabako_skill&" + 0 + "&" + appdat.save_.ints[62];
					}
					if (appdat.save_.ints[63] > 0)
					{
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "takarabako_nouryoku&" + 0 + "&" + appdat.save_.ints[63];
					}
				}
				{
					//昇級チケット
					if (appdat.save_.ints[64] > 0)
					{
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "continue&" + 0 + "&" + appdat.save_.ints[64];
					}
				}
				{
					//体力
					if (appdat.save_.ints[65] > 0)
					{
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "stamina&" + 0 + "&" + appdat.save_.ints[65];
					}
				}
				{
					//ファイターボックス
					if (appdat.save_.ints[66] > 0)
					{
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "fighter_box&" + 0 + "&" + appdat.save_.ints[66];
					}
				}
				{
					// A fixed entry with count 1 is added when CheckInstallAppli reports the given
					// package installed.
					if (AppData.CheckInstallAppli("net.welmelia.android.kairoclub"))
					{
						if (StringEx.Length(param) > 0)
						{
							param += ",";
						}
						param += "kairo_club&" + 0 + "&" + 1;
					}
				}
				//マップ(最終クリアの国)
				int clear_map = -1;
				// Keeps the highest index whose map is non-null, has type 0 and is cleared; if
				// indices 0 and 2 qualify, 2 is sent, and -1 means no entry.
				for (i = 0; i < appdat.mapData_.Length; i++)
				{
					if (appdat.mapData_[i] == null)
					{
						continue;
					}
					if (appdat.mapData_[i].type_ != 0)
					{
						continue;
					}
					if (appdat.mapData_[i].clear_)
					{
						clear_map = i;
					}
				}
				if (clear_map != -1)
				{
					if (StringEx.Length(param) > 0)
					{
						param += ",";
					}
					param += "map&" + 0 + "&" + clear_map;
				}
				// No request is made when no entry was collected.
				if (StringEx.Length(param) > 0)
				{
					string query_param = KairoBase.MakeQuery("data", JString.ValueOf(param));
					KairoBase.Connect("friend110/set_kounyuu_naiyou.php" + query_param);
				}
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// 起動日時を送る
		/// </summary>
		public new void CgiLoginDateLog(string loginDateTime, string lastSaveDateTime)
		{
			try
			{
				// Both strings are sent as given, and the reply is ignored.
				string query_login = KairoBase.MakeQuery("login_date", loginDateTime);
				string query_last_save = KairoBase.MakeQuery("last_save_date", lastSaveDateTime);
				KairoBase.Connect("friend110/login_date_log.php" + query_login + query_last_save);
			}
			catch (System.Exception e)
			{
				throw e;
			}
		}
	}
}
