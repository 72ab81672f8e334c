// Stand-in for the engine framework's native plugin (kairo.unity.native): the device questions
// come from settings (TAPJOY_RESTRICTED=1: ad tracking is limited; INSTALLED_APPS: the package
// names installed, comma-separated). The ad SDK is not rebuilt: its ticket balance is 0 unless a
// test's own call sets it (no setting or file does), and the offer wall and the movie report
// themselves closed right after they are shown, between two frames, or failed where a test asks.
using System;
using System.Collections.Generic;

namespace kairo.unity.native
{
	public class KairoPlugin
	{
		private static int tapjoyBalance_;
		private static bool tapjoyFails_;
		private static readonly List<Action<bool>> closed_ = new List<Action<bool>>();

		public static bool IsTapjoyRestriction()
		{
			return Environment.GetEnvironmentVariable("TAPJOY_RESTRICTED") == "1";
		}

		public static bool CheckInstallApp(string packageName)
		{
			string apps = Environment.GetEnvironmentVariable("INSTALLED_APPS");
			return (apps != null) && Array.IndexOf(apps.Split(','), packageName) >= 0;
		}

		public static int GetTapjoyBalance()
		{
			return tapjoyBalance_;
		}

		public static void SpendTapjoyBalance(int value)
		{
			tapjoyBalance_ -= value;
		}

		/// <summary>
		/// For tests only: what the ad network would credit.
		/// </summary>
		public static void SetTapjoyBalance(int value)
		{
			tapjoyBalance_ = value;
		}

		/// <summary>
		/// For tests only: the offer UI shown from now on fails instead of closing.
		/// </summary>
		public static void SetTapjoyFails(bool fails)
		{
			tapjoyFails_ = fails;
		}

		public static void ShowTapjoyOffers(Action<bool> onClosed)
		{
			closed_.Add(onClosed);
		}

		public static void ShowTapjoyMovie(Action<bool> onClosed)
		{
			closed_.Add(onClosed);
		}

		/// <summary>
		/// The host calls this after each frame: the offer UIs shown since report themselves closed
		/// (true) or failed (false).
		/// </summary>
		public static void Update()
		{
			Action<bool>[] shown = closed_.ToArray();
			closed_.Clear();
			foreach (Action<bool> onClosed in shown)
			{
				onClosed(!tapjoyFails_);
			}
		}
	}
}
