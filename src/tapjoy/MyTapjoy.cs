namespace system.tapjoy
{
	/// <summary>
	/// The game's one Tapjoy; the start makes it.
	/// </summary>
	public class MyTapjoy : system.tapjoy.ui.Tapjoy
	{
		private static MyTapjoy instance_;

		internal MyTapjoy()
		{
			instance_ = this;
		}

		public static MyTapjoy GetInstance()
		{
			if (instance_ == null)
			{
				instance_ = new MyTapjoy();
			}
			return instance_;
		}
	}
}
