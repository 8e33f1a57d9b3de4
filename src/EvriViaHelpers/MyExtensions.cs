using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Helpers
{
	public static class MyExtensions
	{
		public static void Update(this DurationTimer moveBase, GameTimeM gtm)
		{
			// Lets a DurationTimer advance from a GameTimeM frame the same way as from a TimeSpan.
			moveBase.UpdateElapsed(gtm.ElapsedGameTime);
		}
	}
}
