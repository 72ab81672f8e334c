using kairo.unity.form;
using kairo.unity.system;
using kairo.unity.ui;
using kairo.unity.util;
using main;
using global::surface;

namespace form
{
	/// <summary>
	/// The base of the game's forms: the form stack, the game's data and view, and the window
	/// drawing. Forms lay out in a 240x240 area.
	/// </summary>
	public class MyFormBase : FormBase
	{
		public const int WNDFLAG_BOX = 1;

		// Indexes into what DrawWindow answers: 0 and 1 are the window's left and top.
		public const int WNDRET_RIGHT = 2;
		public const int WNDRET_BOTTOM = 3;
		public const int WNDRET_BOX_LEFT = 4;
		public const int WNDRET_BOX_TOP = 5;
		public const int WNDRET_BOX_RIGHT = 6;
		public const int WNDRET_BOX_BOTTOM = 7;
		public const int WNDRET_BOX_WIDTH = 8;

		private const int TITLE_HEIGHT = 12;

		protected AppData apdat_;
		protected FormManager formMan_;
		protected GameView view_;
		protected GameView canvas_;

		public MyFormBase(int formId)
		{
			apdat_ = AppData.GetInstance();
			formMan_ = FormManager.GetInstance();
			view_ = GameView.GetInstance();
			canvas_ = view_;
		}

		public static string LT(string text)
		{
			return KairoText.LT(text);
		}

		/// <summary>
		/// A font: "size,style,offset"; the renderer's stand-in draws every text alike.
		/// </summary>
		public static string LF(string spec)
		{
			return spec;
		}

		public static bool Jp()
		{
			return Language.Japanese();
		}

		/// <summary>
		/// The y of the buttons under a window's inner box.
		/// </summary>
		public static int GetBoxFooterY(int boxBottom)
		{
			return boxBottom + 2;
		}

		public bool Push(FormBase form)
		{
			return formMan_.Push(form);
		}

		public bool Pop()
		{
			return formMan_.Pop(this);
		}

		public bool Active()
		{
			return formMan_.GetTopForm() == this;
		}

		public static int[] DrawWindow(Graphics g, int width, int height, string title, int boxTop, int boxSide, int boxBottom, int flags)
		{
			return DrawWindow(g, width, height, title, boxTop, boxSide, boxBottom, flags, 0, 1);
		}

		/// <summary>
		/// A window centred in the 240x240 area, its title in the top bar; with WNDFLAG_BOX an inner
		/// box boxTop under the bar, boxSide in from the sides and boxBottom above the bottom; with
		/// more than one page, the page marks. Answers the rectangle (see WNDRET_*).
		/// </summary>
		public static int[] DrawWindow(Graphics g, int width, int height, string title, int boxTop, int boxSide, int boxBottom, int flags, int page, int pageCount)
		{
			int left = (240 - width) / 2;
			int top = (240 - height) / 2;
			int[] rect = new int[] { left, top, left + width, top + height, left + boxSide, top + TITLE_HEIGHT + boxTop, (left + width) - boxSide, (top + height) - boxBottom, width - (boxSide * 2) };
			AppData.FillRect3(g, left, top, width, height, Graphics.GetColorOfRGB(0x46, 0x46, 0x46), Graphics.GetColorOfRGB(0xd2, 0xd2, 0xd2), Graphics.GetColorOfRGB(0x5a, 0x6e, 0xaa));
			g.SetColor(AppData.COLOR_WHITE);
			g.DrawString(title, 120f, (float)(top + 3), 2);
			if (pageCount > 1)
			{
				g.DrawString("<", (float)(left + 6), (float)(top + 3));
				g.DrawString((page + 1) + "/" + pageCount, (float)((left + width) - 20), (float)(top + 3), 4);
				g.DrawString(">", (float)((left + width) - 12), (float)(top + 3));
			}
			if ((flags & WNDFLAG_BOX) != 0)
			{
				AppData.FillRect(g, rect[WNDRET_BOX_LEFT], rect[WNDRET_BOX_TOP], rect[WNDRET_BOX_WIDTH], rect[WNDRET_BOX_BOTTOM] - rect[WNDRET_BOX_TOP], AppData.COLOR_WHITE);
			}
			return rect;
		}
	}
}
