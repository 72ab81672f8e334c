// Stand-in for the engine framework's animation curves (kairo.unity.graph).
namespace kairo.unity.graph
{
	public class Graph
	{
		/// <summary>
		/// The value at frame of a move from one value to another over frames, eased out: rate is the
		/// percentage of ease-out mixed into the straight line.
		/// </summary>
		public static int Easing(int from, int to, int frames, int frame, int rate)
		{
			if (frame <= 0)
			{
				return from;
			}
			if (frame >= frames)
			{
				return to;
			}
			double t = (double)frame / frames;
			double eased = 1.0 - ((1.0 - t) * (1.0 - t));
			double mix = ((t * (100 - rate)) + (eased * rate)) / 100.0;
			return from + (int)((to - from) * mix);
		}
	}
}
