namespace game
{
	/// <summary>
	/// A training (syugyou); enable_ is true once it is open.
	/// </summary>
	public class Syugyou
	{
		/// <summary>
		/// The cost of opening each training, in list order; 0 is open from the start.
		/// </summary>
		public static int[] OPEN_COST = new int[] { 0, 30, 50, 80, 100 };

		public bool enable_;
	}

	/// <summary>
	/// An item of the stage shop: purchaseType_ 1 is bought normally; buyNum_ is how many were
	/// bought.
	/// </summary>
	public class StageItemData
	{
		public int id_;
		public int purchaseType_;
		public int buyNum_;
	}

	/// <summary>
	/// A map (country); type_ 0 is a main map; clear_ is true once cleared.
	/// </summary>
	public class MapData
	{
		public int type_;
		public bool clear_;
	}
}

namespace game.shop
{
}
