/*
 * A message dialog: Draw lays the text out in a boxed window centred on the game view, and Update
 * pops the form when the decide key pulses.
 */
using kairo.unity.ui;
using main;
using global::surface;

namespace form
{
	/// <summary>
	/// A message dialog; a touch anywhere (the decide key) closes it.
	/// </summary>
	public class SubForm : MyFormBase
	{
		public const int FORMID_SUB = 0x64;

		private readonly string message_;

		private SubForm(string message)
			: base(FORMID_SUB)
		{
			message_ = message;
		}

		public static SubForm MakeDialog(string message)
		{
			return new SubForm(message);
		}

		public override bool Update()
		{
			if (canvas_.CheckKeyPulse(GameView.KEY_DECIDE))
			{
				return Pop();
			}
			return true;
		}

		public override void Draw(Graphics g)
		{
			g.SetOrigin((view_.GetGameWidth() - 240) / 2, (view_.GetGameHeight() - 240) / 2);
			// The 212x96 window sits at left 14, top 72, so its box spans x 20 to 220 and y 89 to
			// 161.
			int[] rect = DrawWindow(g, 0xd4, 0x60, LT("报告"), 5, 6, 7, WNDFLAG_BOX);
			g.SetColor(AppData.COLOR_BLACK);
			TextLayout.Draw(g, message_, (float)(rect[WNDRET_BOX_LEFT] + 6), (float)(rect[WNDRET_BOX_TOP] + 6), (float)(rect[WNDRET_BOX_WIDTH] - 12), (float)(rect[WNDRET_BOX_BOTTOM] - rect[WNDRET_BOX_TOP] - 12), AppData.COLOR_BLACK, 4, 34);
			// One Graphics serves every form in the stack, so the origin is reset for the forms
			// drawn next.
			g.SetOrigin(0, 0);
			GameView.AddTouch(2);
		}
	}
}
