namespace form
{
	/// <summary>
	/// The game's main screen, of which these screens use the view's size and the login flag.
	/// </summary>
	public class GameForm
	{
		public static int VIEW_X = 0;
		public static int VIEW_Y = 0;
		public static int VIEW_W = 240;
		public static int VIEW_H = 320;

		/// <summary>
		/// The login state, which the game-data sync clears.
		/// </summary>
		public bool login_;
	}
}
