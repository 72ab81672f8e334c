// Stand-in for the engine framework's sound (kairo.unity.sound): there is no sound device, so
// each sound effect asked for is only recorded.
using System.Collections.Generic;

namespace kairo.unity.sound
{
	public class Sound
	{
		public static readonly List<int> played_ = new List<int>();

		public static void PlaySe(int id)
		{
			played_.Add(id);
		}
	}
}
