// The host's part: it plays the engine's role and nothing more. It starts the game (GameView),
// opens the screen asked for as the game's menus would, runs one frame per tick and hands on the
// taps, and prints what is on the screen: when the forms change, once the frames settle, and
// again after each tap. At the end it saves the game, as the engine does when the app closes.
//   friend <type> [tap <x> <y>]...
//   tapjoy <ticket|offerwall|movie> [tap <x> <y>]...
using System;
using System.Collections.Generic;
using System.Threading;
using form;
using java.util;
using kairo.unity.form;
using kairo.unity.util;
using surface;
using system.form;
using system.friend;
using system.friend.ui;

public static class Program
{
	private const int SETTLED_FRAMES = 60;
	private const int MAX_FRAMES = 3000;

	private static string printed_;

	public static int Main(string[] args)
	{
		if ((args.Length < 2) || ((args.Length % 3) != 2) || ((args[0] != "friend") && (args[0] != "tapjoy")))
		{
			Console.Error.WriteLine("usage: friend <type> [tap <x> <y>]... | tapjoy <ticket|offerwall|movie> [tap <x> <y>]...");
			return 2;
		}
		GameView view = new GameView();
		if (args[0] == "friend")
		{
			int type = int.Parse(args[1]);
			FriendForm form = new FriendForm(type);
			if (((type >= 4) && (type <= 9)) || (type == 15))
			{
				form.friend_ = HeldFriend(type <= 7);
				if (form.friend_ == null)
				{
					Console.Error.WriteLine("the game holds no friend to show");
					return 1;
				}
			}
			else if (type == 14)
			{
				MyFriend.GetInstance().RefreshFriendList();
			}
			FormManager.GetInstance().Push(form);
		}
		else if (args[1] == "ticket")
		{
			Console.WriteLine("AcquireBalance: " + TapjoyForm.AcquireBalance());
		}
		else if (args[1] == "offerwall")
		{
			TapjoyForm.ShowOfferwall();
		}
		else
		{
			TapjoyForm.ShowMovie();
		}
		RunUntilSettled(view);
		for (int n = 2; n < args.Length; n += 3)
		{
			int x = int.Parse(args[n + 1]);
			int y = int.Parse(args[n + 2]);
			Console.WriteLine("tap " + x + "," + y);
			view.Tap(x, y);
			printed_ = null;
			RunUntilSettled(view);
		}
		KairoService.GetInstance().SaveAll();
		return 0;
	}

	/// <summary>
	/// The first friend the game holds after a refresh, as a list row would hand it: the request
	/// list first when asked, then the friend list.
	/// </summary>
	private static Friend HeldFriend(bool requestsFirst)
	{
		MyFriend myFriend = MyFriend.GetInstance();
		myFriend.RefreshFriendList();
		Vector<Friend> first = requestsFirst ? myFriend.applyList_ : myFriend.friendList_;
		Vector<Friend> second = requestsFirst ? myFriend.friendList_ : myFriend.applyList_;
		if (first.Size() > 0)
		{
			return first.FirstElement();
		}
		return (second.Size() > 0) ? second.FirstElement() : null;
	}

	private static void RunUntilSettled(GameView view)
	{
		string last = null;
		string forms = null;
		int same = 0;
		for (int frame = 0; (frame < MAX_FRAMES) && (same < SETTLED_FRAMES); frame++)
		{
			view.Frame();
			string screen = Screen(view);
			string now = Forms();
			if (now != forms)
			{
				forms = now;
				Print(screen);
			}
			same = (screen == last) ? same + 1 : 0;
			last = screen;
			Thread.Sleep(10);
		}
		Print(last);
	}

	private static string Forms()
	{
		FormManager formMan = FormManager.GetInstance();
		List<string> names = new List<string>();
		for (int n = 0; n < formMan.GetFormsNum(); n++)
		{
			FormBase form = formMan.GetForm(n);
			names.Add(form.ToString());
		}
		return "forms: " + ((names.Count == 0) ? "(none)" : string.Join(", ", names));
	}

	private static string Screen(GameView view)
	{
		List<string> lines = new List<string>();
		lines.Add(Forms());
		foreach (string item in view.screen_.GetDrawn())
		{
			if (item.StartsWith("text ") || item.StartsWith("sprite "))
			{
				lines.Add("  " + item);
			}
		}
		return string.Join("\n", lines);
	}

	private static void Print(string screen)
	{
		if (screen != printed_)
		{
			Console.WriteLine(screen);
			Console.WriteLine();
			printed_ = screen;
		}
	}
}
