using System;
using System.Collections.Generic;
using global::form;
using kairo.unity.form;
using kairo.unity.native;
using kairo.unity.surface;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using system.friend;
using system.tapjoy;

namespace surface
{
	/// <summary>
	/// The game's start and its screen. Making it makes the game's parts (the friend data, AppData
	/// with the save, the ad offers, the form stack) and reports the login; the host then runs a
	/// Frame per tick and hands it the player's taps.
	/// </summary>
	public class GameView
	{
		public const int KEY_DECIDE = 1048576;

		private static GameView instance_;

		/// <summary>
		/// The last frame's screen.
		/// </summary>
		public Graphics screen_ = new Graphics();

		// The top form's touch areas, each {x, y, width, height, value}.
		private readonly List<int[]> touches_ = new List<int[]>();
		private bool screenTouch_;
		private int keyPulse_;

		public GameView()
		{
			instance_ = this;
			// The friend data comes first: AppData reads the friend part of the save into it.
			new MyFriend();
			AppData apdat = new AppData();
			new MyTapjoy();
			new FormManager();
			try
			{
				MyFriend.GetInstance().CgiLoginDateLog(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), apdat.GetLastSaveDate());
			}
			catch (Exception e)
			{
				Log.Info("login date log", e);
			}
		}

		public static GameView GetInstance()
		{
			return instance_;
		}

		public int GetGameWidth()
		{
			return GameForm.VIEW_W;
		}

		public int GetGameHeight()
		{
			return GameForm.VIEW_H;
		}

		/// <summary>
		/// True in the frame after a tap pressed the key.
		/// </summary>
		public bool CheckKeyPulse(int key)
		{
			return (keyPulse_ & key) != 0;
		}

		/// <summary>
		/// One tick: the top form updates, every form draws, then the ad SDK's news arrives.
		/// </summary>
		public void Frame()
		{
			FormBase top = FormManager.GetInstance().GetTopForm();
			if (top != null)
			{
				top.Update();
			}
			keyPulse_ = 0;
			FormManager.GetInstance().DrawAllForms();
			KairoPlugin.Update();
		}

		/// <summary>
		/// A tap on the screen: on a touch area it selects that item of the top form, or, when the
		/// item is chosen already, presses the decide key; off the areas, a whole-screen touch
		/// presses the decide key.
		/// </summary>
		public void Tap(int x, int y)
		{
			FormBase top = FormManager.GetInstance().GetTopForm();
			if (top == null)
			{
				return;
			}
			for (int n = touches_.Count - 1; n >= 0; n--)
			{
				int[] t = touches_[n];
				if ((x >= t[0]) && (x < t[0] + t[2]) && (y >= t[1]) && (y < t[1] + t[3]))
				{
					int index = t[4] & 0xffff;
					if (top.GetTouchValue(t[4], index) == index)
					{
						keyPulse_ |= KEY_DECIDE;
					}
					else
					{
						top.SetTouchValue(t[4], index);
					}
					return;
				}
			}
			if (screenTouch_)
			{
				keyPulse_ |= KEY_DECIDE;
			}
		}

		public void ClearTouch()
		{
			touches_.Clear();
			screenTouch_ = false;
		}

		/// <summary>
		/// A touch on the whole screen.
		/// </summary>
		public static void AddTouch(int kind)
		{
			instance_.screenTouch_ = true;
		}

		public static void AddTouch(int kind, TouchOption option)
		{
			AddTouch(kind);
		}

		/// <summary>
		/// A touch area: the rectangle at the origin, widened by the option's margins.
		/// </summary>
		public static void AddTouch(Graphics g, int kind, int x, int y, int width, int height, int value, TouchOption option)
		{
			int left = (g.GetOriginX() + x) - option.left_;
			int top = (g.GetOriginY() + y) - option.top_;
			instance_.touches_.Add(new int[] { left, top, width + option.left_ + option.right_, height + option.top_ + option.bottom_, value });
		}
	}
}
