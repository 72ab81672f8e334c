using kairo.unity.ui;
using kairo.unity.util;
using main;

namespace system.form
{
	/// <summary>
	/// The connecting indicator, shown while a server call runs.
	/// </summary>
	public class ConnectForm
	{
		public static void DrawConnect(Graphics g)
		{
			AppData.FillRect(g, 0, 108, 240, 24, AppData.COLOR_BLACK);
			g.SetColor(AppData.COLOR_WHITE);
			g.DrawString(KairoText.LT("通信中…"), 120f, 113f, 2);
		}
	}
}
