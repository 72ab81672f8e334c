/*
 * Checks the Tapjoy forms against balance and failure values set on KairoPlugin, which each new
 * Game resets to zero and no failure. AcquireBalance and the offer calls push a TapjoyForm, and
 * frames then advance it through connecting, result and closing, while tests check the form count,
 * the drawn texts and the medal count.
 */
using System;
using kairo.unity.native;
using main;
using system.form;
using Xunit;

public class TapjoyTests
{
	[Fact]
	public void TicketFormPaysTheBalanceOut()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			KairoPlugin.SetTapjoyBalance(3);
			Assert.True(TapjoyForm.AcquireBalance());
			// After 12 frames the ticket message shows but no close button is drawn yet.
			game.Frames(12);
			Assert.True(game.Shows("得到了<co=25,85,255>3</co>张券！！"));
			Assert.True(game.Shows("common/20:3"));
			Assert.False(game.Shows("common/8:"));
			game.view_.Tap(1, 1);
			game.Frames(2);
			Assert.True(game.Shows("common/8:"));
			// The first tap only shows the close button; medals are paid on the second tap: 10 + 3
			// = 13, the balance drops to 0 and the save is rewritten.
			Assert.Equal(10, AppData.GetInstance().medal_);
			game.view_.Tap(1, 1);
			game.Frames(1);
			Assert.Equal(13, AppData.GetInstance().medal_);
			Assert.Equal(0, KairoPlugin.GetTapjoyBalance());
			Assert.Equal(0, game.Forms.GetFormsNum());
			Assert.Contains("medal|13", System.IO.File.ReadAllText(System.IO.Path.Combine(game.data_, "save.txt")));
		}
	}

	[Fact]
	public void NoTicketFormWithoutBalanceOrTwice()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			Assert.False(TapjoyForm.AcquireBalance());
			Assert.Equal(0, game.Forms.GetFormsNum());
			KairoPlugin.SetTapjoyBalance(1);
			Assert.True(TapjoyForm.AcquireBalance());
			// Once the balance is taken, a second call finds none and pushes no second form.
			Assert.False(TapjoyForm.AcquireBalance());
			Assert.Equal(1, game.Forms.GetFormsNum());
		}
	}

	[Fact]
	public void OfferwallShowsConnectingUntilClosedAndOpensOnce()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			TapjoyForm.ShowOfferwall();
			// A second call while the offerwall form is open is ignored.
			TapjoyForm.ShowOfferwall();
			Assert.Equal(1, game.Forms.GetFormsNum());
			game.Frames(1);
			Assert.True(game.Shows("通信中…"));
			game.Frames(1);
			Assert.Equal(0, game.Forms.GetFormsNum());
		}
	}

	[Fact]
	public void MovieShowsConnectingUntilClosed()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			TapjoyForm.ShowMovie();
			game.Frames(1);
			Assert.Equal("TapjoyForm", game.Top());
			Assert.True(game.Shows("通信中…"));
			game.Frames(1);
			Assert.Equal(0, game.Forms.GetFormsNum());
		}
	}

	[Fact]
	public void FailedOfferEndsInErrorDialog()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			// With failures on, the form stays open and shows the failure message instead of
			// closing.
			KairoPlugin.SetTapjoyFails(true);
			TapjoyForm.ShowOfferwall();
			game.Frames(2);
			Assert.Equal(1, game.Forms.GetFormsNum());
			Assert.True(game.Shows("通信失败"));
		}
	}

	[Fact]
	public void RestrictedDeviceGetsGuidance()
	{
		try
		{
			// The variable is cleared in finally so later games are not restricted.
			Environment.SetEnvironmentVariable("TAPJOY_RESTRICTED", "1");
			using (Game game = new Game(null, Game.SAVE))
			{
				TapjoyForm.ShowMovie();
				game.Frames(1);
				Assert.Equal("SubForm", game.Forms.GetTopForm().GetType().Name);
				Assert.True(game.Shows("如果想使用Tapjoy的功能，"));
			}
		}
		finally
		{
			Environment.SetEnvironmentVariable("TAPJOY_RESTRICTED", null);
		}
	}
}
