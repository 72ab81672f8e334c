using java.util;
using system.friend.ui;

namespace game
{
	/// <summary>
	/// One character of the player's party. A human that holds a friend (friend_) is that friend's
	/// character, lent to the player.
	/// </summary>
	public class Human
	{
		public int type_;
		public int characterIndex_;
		public Friend friend_;
		private readonly int level_;
		private readonly Skill skill_;
		private readonly int[] equipIds_;

		/// <summary>
		/// equip is the equipped abilities' ids joined with '&amp;' ("4&amp;9&amp;12"); 0 is an empty slot.
		/// </summary>
		public Human(int type, int characterIndex, int level, int attackId, string equip, Friend friend)
		{
			type_ = type;
			characterIndex_ = characterIndex;
			level_ = level;
			skill_ = new Skill(attackId);
			friend_ = friend;
			string[] ids = (equip.Length == 0) ? new string[0] : equip.Split('&');
			equipIds_ = new int[ids.Length];
			for (int n = 0; n < ids.Length; n++)
			{
				equipIds_[n] = int.Parse(ids[n]);
			}
		}

		public int GetLevel()
		{
			return level_;
		}

		public Skill GetSkill()
		{
			return skill_;
		}

		/// <summary>
		/// The equipped abilities in slot order; with skipEmpty, the empty slots are left out.
		/// </summary>
		public Vector<Nouryoku> GetEquipNouryokuList(bool skipEmpty)
		{
			Vector<Nouryoku> list = new Vector<Nouryoku>();
			for (int n = 0; n < equipIds_.Length; n++)
			{
				if (skipEmpty && (equipIds_[n] == 0))
				{
					continue;
				}
				list.AddElement(new Nouryoku(new NouryokuData(equipIds_[n])));
			}
			return list;
		}

		/// <summary>
		/// The ids joined as the constructor takes them.
		/// </summary>
		public string GetEquip()
		{
			return string.Join("&", equipIds_);
		}
	}

	public class Skill
	{
		public int attackId_;

		public Skill(int attackId)
		{
			attackId_ = attackId;
		}
	}

	/// <summary>
	/// An ability (nouryoku) a human has equipped.
	/// </summary>
	public class Nouryoku
	{
		private readonly NouryokuData data_;

		public Nouryoku(NouryokuData data)
		{
			data_ = data;
		}

		public NouryokuData GetData()
		{
			return data_;
		}
	}

	public class NouryokuData
	{
		public int id_;

		public NouryokuData(int id)
		{
			id_ = id;
		}
	}
}
