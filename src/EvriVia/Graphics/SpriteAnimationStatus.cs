/*
 * Stages of a sprite animation in declared order; a default-initialized value is NotStarted.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using EvriVia.Helpers;
using EvriVia.PureHelpers;

namespace EvriVia.Graphics
{
	public enum SpriteAnimationStatus
	{
		NotStarted,
		Starting,
		Playing,
		Ended,
	}
}
