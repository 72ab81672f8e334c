// Stand-in for the engine framework's build settings (kairo.common.cfg): the game's product id
// and the debug and log switches.
namespace kairo.common.cfg
{
	public class Config
	{
		public static int PID = 1;

		public static bool DEBUG = false;

		public static bool PRINT = true;
	}
}
