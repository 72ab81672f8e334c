using System;
using System.Collections.Generic;
using System.IO;
using game;
using java.util;
using kairo.unity.io;
using kairo.unity.native;
using kairo.unity.sound;
using kairo.unity.system;
using kairo.unity.ui;
using kairo.unity.util;
using global::form;
using system.form;
using system.friend;
using system.friend.ui;

namespace main
{
	/// <summary>
	/// The game's data and common drawing. It is the framework's KairoBase: Save writes the save
	/// file (save.txt in the GAME_DATA folder) as plain text, one '|'-separated line per entry, and
	/// the start reads it back.
	/// </summary>
	public class AppData : KairoBase
	{
		public static int COLOR_WHITE = Graphics.GetColorOfRGB(0xff, 0xff, 0xff);
		public static int COLOR_BLACK = Graphics.GetColorOfRGB(0, 0, 0);

		/// <summary>
		/// The soft-key texts, by index; 0 is no label.
		/// </summary>
		public static string[] softLabels_ = MakeSoftLabels();

		/// <summary>
		/// A friend can join the party again a day after its last battle.
		/// </summary>
		private const long FRIEND_RECAST_SECOND = 24 * 60 * 60;

		public ResourceManager resCom_;
		public ResourceManager resBG_;
		public SaveData save_ = new SaveData();
		public StageItemData[] stageItemData_ = new StageItemData[0];
		public MapData[] mapData_ = new MapData[0];
		public Vector<Syugyou> syugyouList_ = new Vector<Syugyou>();
		public Vector<Human> humans_ = new Vector<Human>();
		public GameForm frmGame_;
		public int rank_;
		public long medal_;

		public AppData()
		{
			for (int n = 0; n < Syugyou.OPEN_COST.Length; n++)
			{
				syugyouList_.AddElement(new Syugyou());
			}
			resCom_ = LoadResource("common.dat");
			resBG_ = LoadResource("bg.dat");
			if (File.Exists(SavePath()))
			{
				Load(File.ReadAllLines(SavePath()));
			}
		}

		public static new AppData GetInstance()
		{
			return (AppData)KairoBase.GetInstance();
		}

		public static bool CheckInstallAppli(string packageName)
		{
			return KairoPlugin.CheckInstallApp(packageName);
		}

		/// <summary>
		/// When the game was last saved ("yyyy-MM-dd HH:mm:ss"), or empty for a new game.
		/// </summary>
		public string GetLastSaveDate()
		{
			return File.Exists(SavePath()) ? File.GetLastWriteTime(SavePath()).ToString("yyyy-MM-dd HH:mm:ss") : string.Empty;
		}

		public void AddMedal(int value, int kind)
		{
			medal_ += value;
		}

		public int GetRank()
		{
			return rank_;
		}

		/// <summary>
		/// The first of the player's own humans (one that holds no friend), or null.
		/// </summary>
		public Human GetLeader()
		{
			for (int n = 0; n < humans_.Size(); n++)
			{
				if (humans_.ElementAt(n).friend_ == null)
				{
					return humans_.ElementAt(n);
				}
			}
			return null;
		}

		/// <summary>
		/// -1 for a friend that no human holds; otherwise the seconds until it can join the party
		/// again, at least 0.
		/// </summary>
		public long GetFriendRecastTime(Friend friend)
		{
			for (int n = 0; n < humans_.Size(); n++)
			{
				Friend held = humans_.ElementAt(n).friend_;
				if ((held != null) && (held.friendId_.Get() == friend.friendId_.Get()))
				{
					long left = held.be_battle_date_.Get() + FRIEND_RECAST_SECOND - DateTimeOffset.UtcNow.ToUnixTimeSeconds();
					return (left < 0) ? 0 : left;
				}
			}
			return -1;
		}

		public void PlaySe(int id)
		{
			Sound.PlaySe(id);
		}

		public static int[] FillRect(Graphics g, int x, int y, int width, int height, int color)
		{
			FriendForm.FillRect(g, x, y, width, height, color);
			return new int[] { x, y, width, height };
		}

		public static int[] FillRect3(Graphics g, int x, int y, int width, int height, int color1, int color2, int color3)
		{
			FriendForm.FillRect3(g, x, y, width, height, color1, color2, color3);
			return new int[] { x, y, width, height };
		}

		public static int[] DrawRect(Graphics g, int x, int y, int width, int height, int color)
		{
			FriendForm.DrawRect(g, x, y, width, height, color);
			return new int[] { x, y, width, height };
		}

		public void DrawSebScale2(Graphics g, int x, int y, Sprite sprite, int frame, int scale, object a, object b)
		{
			sprite.DrawFrame(g, x, y, resCom_.img, frame, -1);
		}

		public void DrawNumImage(Graphics g, int seb, string head, long value, string tail, int x, int y, int padding, int anchor)
		{
			DrawNumber(g, seb, head, value, tail, x, y, padding, anchor);
		}

		public void DrawNumTicketImage(Graphics g, int seb, string head, long value, string tail, int x, int y, int padding, int anchor)
		{
			DrawNumber(g, seb, head, value, tail, x, y, padding, anchor);
		}

		/// <summary>
		/// A button: its text in a box margin wide on each side, and the cursor beside it when
		/// cursor is set and the form is on top. Answers {x, y, width, height}.
		/// </summary>
		public int[] DrawCommand(Graphics g, string str, int x, int y, int anchor, bool active, int margin, bool cursor, MyFormBase form, int loopCounter)
		{
			int width = (str.Length * 12) + (margin * 2);
			int height = 18;
			if ((anchor & 2) != 0)
			{
				x -= width / 2;
			}
			else if ((anchor & 4) != 0)
			{
				x -= width;
			}
			FriendForm.FillRect2(g, x, y, width, height, Graphics.GetColorOfRGB(0x46, 0x46, 0x46), active ? COLOR_WHITE : Graphics.GetColorOfRGB(0xa0, 0xa0, 0xa0));
			g.DrawString(str, x + (width / 2), y + 3, 2);
			if (cursor && form.Active())
			{
				resCom_.seb[0].DrawFrame(g, x + width, y + (height / 2), resCom_.img, loopCounter % resCom_.seb[0].GetMaxFrame(), -1);
			}
			return new int[] { x, y, width, height };
		}

		public override void Save()
		{
			FriendData friendData = FriendData.GetInstance();
			List<string> lines = new List<string>();
			lines.Add("ints|" + string.Join("|", save_.ints));
			lines.Add("lngs|" + string.Join("|", save_.lngs));
			lines.Add("rank|" + rank_);
			lines.Add("medal|" + medal_);
			foreach (StageItemData item in stageItemData_)
			{
				lines.Add("item|" + item.id_ + "|" + item.purchaseType_ + "|" + item.buyNum_);
			}
			string syugyou = "syugyou";
			for (int n = 0; n < syugyouList_.Size(); n++)
			{
				syugyou += syugyouList_.ElementAt(n).enable_ ? "|1" : "|0";
			}
			lines.Add(syugyou);
			foreach (MapData map in mapData_)
			{
				lines.Add("map|" + map.type_ + "|" + (map.clear_ ? 1 : 0));
			}
			for (int n = 0; n < humans_.Size(); n++)
			{
				Human human = humans_.ElementAt(n);
				lines.Add("human|" + human.type_ + "|" + human.characterIndex_ + "|" + human.GetLevel() + "|" + human.GetSkill().attackId_ + "|" + human.GetEquip() + "|" + ((human.friend_ == null) ? string.Empty : human.friend_.friendId_.Get()));
			}
			FriendSave fs = friendData.friSave_;
			lines.Add("frisave|" + fs.ints[0].Get() + "|" + fs.ints[1].Get() + "|" + fs.ints[2].Get() + "|" + fs.ints[3].Get() + "|" + fs.strs[0] + "|" + fs.strs[1]);
			for (int n = 0; n < friendData.friends_.Size(); n++)
			{
				Friend f = friendData.friends_.ElementAt(n);
				lines.Add("friend|" + f.friendId_ + "|" + f.name_ + "|" + f.characterIndex_ + "|" + f.level_ + "|" + f.attackId_ + "|" + f.state_.Get() + "|" + f.equip_ + "|" + f.be_join_date_.Get() + "|" + f.be_battle_date_.Get() + "|" + f.get_be_join_date_.Get() + "|" + f.get_be_battle_date_.Get() + "|" + f.minute_.Get() + "|" + f.flag_.Get() + "|" + (f.ban_ ? 1 : 0));
			}
			lock (this)
			{
				Directory.CreateDirectory(Storage.DataFolder());
				File.WriteAllLines(SavePath(), lines);
			}
		}

		private void Load(string[] lines)
		{
			FriendData friendData = FriendData.GetInstance();
			List<StageItemData> items = new List<StageItemData>();
			List<MapData> maps = new List<MapData>();
			List<string[]> humans = new List<string[]>();
			foreach (string line in lines)
			{
				string[] p = StringUtil.Split(line, "|");
				switch (p[0])
				{
					case "ints":
						for (int n = 1; (n < p.Length) && (n <= save_.ints.Length); n++)
						{
							save_.ints[n - 1] = int.Parse(p[n]);
						}
						break;
					case "lngs":
						for (int n = 1; (n < p.Length) && (n <= save_.lngs.Length); n++)
						{
							save_.lngs[n - 1] = long.Parse(p[n]);
						}
						break;
					case "rank":
						rank_ = int.Parse(p[1]);
						break;
					case "medal":
						medal_ = long.Parse(p[1]);
						break;
					case "item":
						StageItemData item = new StageItemData();
						item.id_ = int.Parse(p[1]);
						item.purchaseType_ = int.Parse(p[2]);
						item.buyNum_ = int.Parse(p[3]);
						items.Add(item);
						break;
					case "syugyou":
						for (int n = 1; (n < p.Length) && (n <= syugyouList_.Size()); n++)
						{
							syugyouList_.ElementAt(n - 1).enable_ = p[n] == "1";
						}
						break;
					case "map":
						MapData map = new MapData();
						map.type_ = int.Parse(p[1]);
						map.clear_ = p[2] == "1";
						maps.Add(map);
						break;
					case "human":
						humans.Add(p);
						break;
					case "frisave":
						for (int n = 0; n < 4; n++)
						{
							friendData.friSave_.ints[n] = new SecureInt(int.Parse(p[n + 1]));
						}
						friendData.friSave_.strs[0] = new SecureString(p[5]);
						friendData.friSave_.strs[1] = new SecureString(p[6]);
						break;
					case "friend":
						Friend friend = new Friend(p[1], p[2], int.Parse(p[3]), int.Parse(p[4]), int.Parse(p[5]), int.Parse(p[6]), p[7], long.Parse(p[8]), long.Parse(p[9]), int.Parse(p[10]), int.Parse(p[11]), long.Parse(p[12]));
						friend.flag_ = new SecureInt(int.Parse(p[13]));
						friend.ban_ = p[14] == "1";
						friendData.friends_.AddElement(friend);
						break;
				}
			}
			stageItemData_ = items.ToArray();
			mapData_ = maps.ToArray();
			// The humans are read last, so that each finds the friend it holds by its ID.
			foreach (string[] p in humans)
			{
				humans_.AddElement(new Human(int.Parse(p[1]), int.Parse(p[2]), int.Parse(p[3]), int.Parse(p[4]), p[5], MyFriend.GetInstance().GetFriend(p[6])));
			}
		}

		/// <summary>
		/// Draws value with the digit frames 0 to 9 of sprite seb of the common resource, head and
		/// tail as text before and after it; anchor 2 centres it on x, 4 ends it at x.
		/// </summary>
		private void DrawNumber(Graphics g, int seb, string head, long value, string tail, int x, int y, int padding, int anchor)
		{
			Sprite sprite = resCom_.seb[seb];
			string digits = value.ToString();
			int step = sprite.GetSprite(0, 0)[4] + padding;
			int width = (digits.Length * step) - padding;
			if ((anchor & 2) != 0)
			{
				x -= width / 2;
			}
			else if ((anchor & 4) != 0)
			{
				x -= width;
			}
			if (head.Length > 0)
			{
				g.DrawString(head, x, y, 4);
			}
			for (int n = 0; n < digits.Length; n++)
			{
				if (digits[n] == '-')
				{
					g.DrawString("-", x, y);
				}
				else
				{
					sprite.DrawFrame(g, x, y, resCom_.img, digits[n] - '0', -1);
				}
				x += step;
			}
			if (tail.Length > 0)
			{
				g.DrawString(tail, x, y);
			}
		}

		private static string SavePath()
		{
			return Path.Combine(Storage.DataFolder(), "save.txt");
		}

		private static ResourceManager LoadResource(string name)
		{
			ResourceManager res = new ResourceManager(null, null, null, null, null, null, null).SetRecordNameBits(0);
			res.Load(Storage.Read(3, false, name), 3);
			return res;
		}

		private static string[] MakeSoftLabels()
		{
			string[] labels = new string[0x1b];
			labels[0] = string.Empty;
			labels[3] = KairoText.LT("返回");
			labels[0x1a] = KairoText.LT("菜单");
			return labels;
		}
	}

	/// <summary>
	/// The game's numbered save values. Read here: ints 7 (not 0: the bonus screens darken the
	/// view), ints 61 to 66 (bought chest charges for characters, skills and abilities, promotion
	/// tickets, stamina, fighter boxes) and lngs 4 (the days logged in).
	/// </summary>
	public class SaveData
	{
		public int[] ints = new int[67];
		public long[] lngs = new long[5];
	}
}
