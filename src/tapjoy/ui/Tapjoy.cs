using kairo.unity.native;

namespace system.tapjoy.ui
{
	/// <summary>
	/// The ad network's tickets and offer UIs (the offer wall and the reward movie), through the
	/// native plugin.
	/// </summary>
	public class Tapjoy
	{
		public enum OfferState
		{
			None,
			Showing,
			PostReq,
			Failed,
		}

		private OfferState offerState_ = OfferState.None;

		public int GetBalance()
		{
			return KairoPlugin.GetTapjoyBalance();
		}

		public void SubBalance(int value)
		{
			KairoPlugin.SpendTapjoyBalance(value);
		}

		public void ShowOffers()
		{
			offerState_ = OfferState.Showing;
			KairoPlugin.ShowTapjoyOffers(OnClosed);
		}

		public void ShowMovie()
		{
			offerState_ = OfferState.Showing;
			KairoPlugin.ShowTapjoyMovie(OnClosed);
		}

		/// <summary>
		/// Showing while an offer UI is open; PostReq once it closed, Failed if it could not show.
		/// </summary>
		public OfferState GetOfferState()
		{
			return offerState_;
		}

		private void OnClosed(bool ok)
		{
			offerState_ = ok ? OfferState.PostReq : OfferState.Failed;
		}
	}
}
