/*
 * Lets a DurationTimer be advanced from a GameTimeM by passing on its elapsed game time.
 */
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public static class MyExtensions
	{
		public static void Update(this DurationTimer timer, GameTimeM gtm)
		{
			timer.UpdateElapsed(gtm.ElapsedGameTime);
		}
	}
}
