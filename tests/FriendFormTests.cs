/*
 * Drives each FriendForm type on a Game and checks what it draws. A test pushes a form, runs a set
 * number of frames or waits for a condition, then matches entries in the recorded draw list, which
 * read as "text x,y string", "sprite x,y sheet/a:b", "fill", "rect" or "line". The static drawing
 * helpers are called on their own Graphics so their output can be compared in full.
 */
using System.Collections.Generic;
using kairo.unity.form;
using kairo.unity.ui;
using main;
using system.form;
using system.friend.ui;
using Xunit;

public class FriendFormTests
{
	/// <summary>
	/// friend_ is set before the push, so the form has its friend on its first frame.
	/// </summary>
	private static FriendForm Open(Game game, int type, Friend friend)
	{
		FriendForm form = new FriendForm(type);
		form.friend_ = friend;
		game.Open(form);
		return form;
	}

	/// <summary>
	/// Refreshes from the server and returns the first pending request, which under PLAYERS is
	/// Saburo.
	/// </summary>
	private static Friend Requester(Game game)
	{
		game.Friends.RefreshFriendList();
		return game.Friends.applyList_.FirstElement();
	}

	[Fact]
	public void NameEntryAndRenameShowTheName()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			FriendForm entry = Open(game, FriendForm.TYPE_INPUT_NAME, null);
			game.Frames(1);
			Assert.True(game.Shows("text 120,128 请输入你的昵称"));
			Assert.True(game.Shows("text 120,153 触摸这里"));
			game.Forms.Pop(entry);
			Open(game, FriendForm.TYPE_RENAME, null);
			game.Frames(1);
			Assert.True(game.Shows("text 120,128 请输入新的昵称"));
			// Renaming shows the current name from the save where name entry shows its prompt.
			Assert.True(game.Shows("text 120,153 Taro"));
		}
	}

	[Fact]
	public void FriendListShowsAboutOnceThenRowsAndMovesCursor()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			FriendForm list = Open(game, FriendForm.TYPE_FRIEND_LIST, null);
			// On the first opening an about form (FriendForm:11) covers the list; after the list
			// is reopened the top is the list itself, FriendForm:2.
			Assert.Equal("FriendForm:11", game.Top());
			game.RunUntil(() => game.Shows("Hanako"));
			// Minute 7500 in the save shows as 125 hours 0 minutes; Hanako's 200 minutes show
			// below as 3 hours 20 minutes.
			Assert.True(game.Shows("text 120,51 Taro  125小时 0分"));
			Assert.True(game.Shows("text 212,51 1/2"));
			Assert.True(game.Shows("text 20,93 Saburo"));
			Assert.True(game.Shows("text 20,109 提出申请。"));
			Assert.True(game.Shows("text 220,133 3小时20分"));
			Assert.True(game.Shows("text 20,165 Jiro"));
			Assert.True(game.Shows("text 120,197 寻找好友"));
			game.Forms.Pop(game.Forms.GetTopForm());
			game.Frames(1);
			Assert.True(game.Shows("sprite 209,105 common/0:0"));
			// A tap on the row at y 170 moves the cursor sprite from y 105 to 169 and leaves no
			// sprite at 105.
			game.view_.Tap(30, 170);
			game.Frames(1);
			Assert.True(game.Shows("sprite 209,169 common/0:0"));
			Assert.False(game.Shows("sprite 209,105 "));
			game.Forms.Pop(list);
			Open(game, FriendForm.TYPE_FRIEND_LIST, null);
			Assert.Equal("FriendForm:2", game.Top());
			game.RunUntil(() => game.Shows("Hanako"));
		}
	}

	[Fact]
	public void FriendListWithoutServerEndsInErrorDialog()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			Open(game, FriendForm.TYPE_FRIEND_LIST, null);
			// Without a server the list ends with two forms, FriendForm:11 at the bottom, and the
			// connection error text showing.
			game.RunUntil(() => game.Forms.GetFormsNum() == 2 && game.Forms.GetForm(0).ToString() == "FriendForm:11");
			game.Frames(1);
			Assert.True(game.Shows("无法通信。请确认设定，过一段时间后再挑战。"));
		}
	}

	[Fact]
	public void SearchShowsOwnIdWithCommas()
	{
		using (Game game = new Game(null, Game.SAVE.Replace("|Taro|123456789", "|Taro|1234567")))
		{
			Open(game, FriendForm.TYPE_SEARCH, null);
			game.Frames(1);
			// Ids of seven digits are grouped in threes, while 123 shows unchanged.
			Assert.True(game.Shows("text 120,132 1,234,567"));
		}
		using (Game game = new Game(null, Game.SAVE.Replace("|Taro|123456789", "|Taro|123")))
		{
			Open(game, FriendForm.TYPE_SEARCH, null);
			game.Frames(1);
			Assert.True(game.Shows("text 120,132 123"));
		}
	}

	[Fact]
	public void RequestDialogsShowTheFriend()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			Friend saburo = Requester(game);
			Friend hanako = game.Friends.friendList_.FirstElement();
			string[] texts = { "需要一点时间进行确认", "请等对方同意", "需要一点时间处理", "同意了<co=0070FF>Saburo</co><br>的申请。", "删除", "确定要删除\nHanako吗？" };
			// Types 4 to 9 map to texts[type - 4]; types up to 7 get the requester Saburo and the
			// later ones get Hanako.
			for (int type = 4; type <= 9; type++)
			{
				FriendForm form = Open(game, type, (type <= 7) ? saburo : hanako);
				game.Frames(1);
				Assert.True(game.Shows((type <= 7) ? "Saburo" : "Hanako"));
				Assert.True(game.Shows(texts[type - 4]), "type " + type);
				game.Forms.Pop(form);
			}
			// With state 2 the refuse dialog shows its refuse button at 70,196.
			hanako.state_ = new kairo.unity.util.SecureInt(2);
			Open(game, FriendForm.TYPE_REFUSE, hanako);
			game.Frames(1);
			Assert.True(game.Shows("text 70,196 拒绝"));
		}
	}

	[Fact]
	public void ErrorDialogFollowsTheMessageRules()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			FriendForm form = Open(game, FriendForm.TYPE_INPUT_NAME, null);
			Assert.Equal("SubForm", form.MakeErrorDialog().GetType().Name);
			// In the message, <friend_max> becomes 10, <0> becomes the argument, & starts a new
			// line and | is removed, so "a|b" shows as "ab".
			FormBase dialog = form.MakeErrorDialog("最多<friend_max>|人&<0>个", "3");
			Assert.Equal("FriendForm:10", dialog.ToString());
			game.Forms.Push(dialog);
			game.Frames(1);
			Assert.True(game.Shows("text 54,126 最多10人"));
			Assert.True(game.Shows("text 120,179 3个"));
			game.Forms.Pop(dialog);
			dialog = form.MakeErrorDialog("a|b", null);
			game.Forms.Push(dialog);
			game.Frames(1);
			Assert.True(game.Shows(" ab"));
			// Any tap closes the dialog and leaves the form that made it on top.
			game.view_.Tap(0, 0);
			game.Frames(1);
			Assert.Same(form, game.Forms.GetTopForm());
		}
	}

	[Fact]
	public void AboutFriendsFillsFriendMax()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			Open(game, FriendForm.TYPE_ABOUT_FRIEND, null);
			game.Frames(1);
			Assert.True(game.Shows("text 120,76 关于好友"));
			Assert.True(game.Shows("登录为10个<br>好友。"));
		}
	}

	[Fact]
	public void BonusScreensAnimateInTheirTexts()
	{
		using (Game game = new Game(Game.PLAYERS, Game.SAVE))
		{
			Friend hanako = game.Friends.GetFriend("200300400");
			game.Friends.RefreshFriendList();
			FriendForm form = Open(game, FriendForm.TYPE_PLAY_BONUS1, null);
			game.Frames(7);
			// Texts fade in: after 7 frames the bonus title is not yet drawn, and after 24 it is,
			// with 40 taken from PLAY_BONUS_INTERVAL_MINUTE.
			Assert.False(game.Shows("好友奖励(每40分钟)"));
			game.Frames(17);
			Assert.True(game.Shows("text 119,104 好友奖励(每40分钟)"));
			Assert.True(game.Shows("sprite 101,145 common/17:2"));
			Assert.True(game.Shows("text 85,164 获取"));
			Assert.True(game.Shows("text 157,164 下次"));
			string[] texts = { "获得<co=0070FF>点券0张</co>", "好友增加了<co=254,233,1>2人</co>！", "<co=0,128,255>Hanako</co><br>成为了好友！" };
			// Types 13 to 15 map to texts[type - 13]; "2人" is the two entries in friendList_ after
			// the refresh.
			for (int type = 13; type <= 15; type++)
			{
				game.Forms.Pop(form);
				form = Open(game, type, hanako);
				game.Frames(50);
				Assert.True(game.Shows(texts[type - 13]), "type " + type);
			}
			Assert.True(game.Shows("sprite 55,137 friend/17:7"));
			Assert.True(game.Shows("sprite 210,205 common/8:0"));
		}
	}

	[Fact]
	public void RandomFriendBoxShowsAHeldFriend()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			Graphics g = new Graphics();
			game.Friends.friends_ = new java.util.Vector<Friend>();
			// An empty held list draws nothing and returns null.
			Assert.Null(FriendForm.DrawRandomFriend(g, 120, 40));
			game.Friends.friends_.AddElement(new Friend("1", "Momo", 1, 1, 1, 0, "", 0, 0, -1, -1, 90));
			// The box is centred on x: 120 - 150/2 = 45, 150 wide and 53 high; Momo's 90 minutes
			// show as 1 hour 30 minutes.
			Assert.Equal(new int[] { 45, 40, 150, 53 }, FriendForm.DrawRandomFriend(g, 120, 40));
			Assert.Contains("text 120,44 Momo", g.GetDrawn());
			Assert.Contains("text 120,60 游戏时间 1小时30分", g.GetDrawn());
		}
	}

	[Fact]
	public void TouchValuesFoldOnTheList()
	{
		using (Game game = new Game(null, Game.SAVE.Replace("frisave|0|", "frisave|2|")))
		{
			FriendForm list = Open(game, FriendForm.TYPE_FRIEND_LIST, null);
			game.RunUntil(() => !game.Shows("通信中…"));
			// Values set on the list form are folded as the assertions show: setting 0x20006 to 6
			// reads back 5, while the search form keeps 6 under 0x20003.
			list.SetTouchValue(0x20006, 6);
			Assert.Equal(5, list.GetTouchValue(0x20000, 0));
			Assert.Equal(1, list.GetTouchValue(0x3e80000, 0));
			list.SetTouchValue(0x20005, 5);
			Assert.Equal(0, list.GetTouchValue(0x3e80000, 0));
			list.SetTouchValue(0x3e80001, 1);
			Assert.Equal(1, list.GetTouchValue(0x3e80000, 0));
			Assert.Equal(5, list.GetTouchValue(0x20000, 0));
			FriendForm search = Open(game, FriendForm.TYPE_SEARCH, null);
			search.SetTouchValue(0x20006, 6);
			Assert.Equal(6, search.GetTouchValue(0x20003, 0));
		}
	}

	[Fact]
	public void DrawingHelpersDrawWhatTheySay()
	{
		using (Game game = new Game(null, Game.SAVE))
		{
			FriendForm form = Open(game, FriendForm.TYPE_INPUT_NAME, null);
			Graphics g = new Graphics();
			// 305 draws the digits 3, 0 and 5 eight pixels apart; with the extra arguments a
			// single digit starts at x 6, and -7 draws a minus twice, one pixel offset, before the
			// digit.
			form.DrawNumImage(g, 0x11, 305, 10, 20);
			form.DrawNumImage(g, 0x11, 0, 10, 40, 2, 2);
			form.DrawNumImage(g, 0x11, -7, 10, 60);
			Assert.Equal(new List<string> { "sprite 10,20 friend/17:3", "sprite 18,20 friend/17:0", "sprite 26,20 friend/17:5", "sprite 6,40 friend/17:0", "text 11,61 -", "text 10,60 -", "sprite 18,60 friend/17:7" }, g.GetDrawn());

			g = new Graphics();
			// A height of 10 is filled in bands of 4, 4 and 2, each lighter by 30 per channel;
			// zero width or zero height draws nothing.
			FriendForm.DrawGradation(g, 0, 0, 0, 0, 10, 10, 0, 0, 0, 90, 90, 90);
			FriendForm.DrawGradation(g, 0, 0, 0, 5, 10, 6, 0, 0, 0, 90, 90, 90);
			FriendForm.DrawGradation(g, 0, 0, 0, 0, 0, 10, 0, 0, 0, 90, 90, 90);
			FriendForm.DrawGradation(g, 0, 0, 0, 0, 10, 0, 0, 0, 0, 90, 90, 90);
			Assert.Equal(new List<string> { "fill 0,0 10x4 #000000", "fill 0,4 10x4 #1e1e1e", "fill 0,8 10x2 #3c3c3c", "fill 0,0 10x1 #2d2d2d", "fill 0,1 10x4 #5a5a5a", "fill 0,5 10x1 #878787" }, g.GetDrawn());

			g = new Graphics();
			// A height of 13 gives bands 5, 1, 1, 1, 5 in the three colours, and a height of 5
			// draws nothing.
			FriendForm.DrawBonusObi(g, 0, 0, 8, 13, 1, 2, 3);
			FriendForm.DrawBonusObi(g, 0, 0, 8, 5, 1, 2, 3);
			FriendForm.FillRectShadow(g, 0, 0, 6, 5, 1, 2, 3);
			// From x 0 to 7 the dotted line draws two-pixel dashes every three pixels: 0-1, 3-4
			// and 6-7.
			FriendForm.DrawDotLine(g, 0, 0, 7, 0, 4);
			Assert.Equal(new List<string> { "fill 0,0 8x5 #000001", "fill 0,5 8x1 #000002", "fill 0,6 8x1 #000003", "fill 0,7 8x1 #000002", "fill 0,8 8x5 #000001",
				"rect 0,0 5x4 #000001", "line 1,3 to 4,3 #000002", "line 4,1 to 4,3 #000002", "fill 1,1 3x2 #000003",
				"line 0,0 to 1,0 #000004", "line 3,0 to 4,0 #000004", "line 6,0 to 7,0 #000004" }, g.GetDrawn());
		}
	}
}
