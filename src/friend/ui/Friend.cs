using game;
using kairo.unity.util;

namespace system.friend.ui
{
	/// <summary>
	/// Another player, as the friend server describes them. A record is '|'-separated:
	/// 0 friend ID, 1 name, 2 character, 3 level, 4 skill, 5 state (2: asked this player to be
	/// friends, 3: friends), 6 equipped abilities ("4&amp;9&amp;12"), then in the 12-field
	/// passing-by records 7 join date, 8 battle date, 9 and 10 the dates of the last bonuses from
	/// them (-1: none), and last the play minutes (field 7 of the 8-field records).
	/// </summary>
	public class Friend
	{
		public SecureString friendId_;
		public SecureString name_;
		public int characterIndex_;
		public int level_;
		public int attackId_;
		public SecureInt state_;
		public string equip_;
		public SecureInt be_join_date_;
		public SecureInt be_battle_date_;
		public SecureInt get_be_join_date_;
		public SecureInt get_be_battle_date_;
		public SecureLong minute_;

		/// <summary>
		/// Bits 1 and 2: joined or left this player's party since the last sync.
		/// </summary>
		public SecureInt flag_;

		/// <summary>
		/// The server no longer knows this player.
		/// </summary>
		public bool ban_;

		private Human human_;

		public Friend(string friendId, string name, int characterIndex, int level, int attackId, int state, string equip, long beJoinDate, long beBattleDate, int getBeJoinDate, int getBeBattleDate, long minute)
		{
			Set(friendId, name, characterIndex, level, attackId, state, equip, beJoinDate, beBattleDate, getBeJoinDate, getBeBattleDate, minute, 0);
		}

		public void Set(string friendId, string name, int characterIndex, int level, int attackId, int state, string equip, long beJoinDate, long beBattleDate, int getBeJoinDate, int getBeBattleDate, long minute, int flag)
		{
			friendId_ = new SecureString(friendId);
			name_ = new SecureString(name);
			characterIndex_ = characterIndex;
			level_ = level;
			attackId_ = attackId;
			state_ = new SecureInt(state);
			equip_ = equip;
			be_join_date_ = new SecureInt((int)beJoinDate);
			be_battle_date_ = new SecureInt((int)beBattleDate);
			get_be_join_date_ = new SecureInt(getBeJoinDate);
			get_be_battle_date_ = new SecureInt(getBeBattleDate);
			minute_ = new SecureLong(minute);
			flag_ = new SecureInt(flag);
		}

		/// <summary>
		/// This friend's own character, made once, holding this friend.
		/// </summary>
		public Human GetHuman()
		{
			if (human_ == null)
			{
				human_ = new Human(0, characterIndex_, level_, attackId_, equip_, this);
			}
			return human_;
		}
	}
}
