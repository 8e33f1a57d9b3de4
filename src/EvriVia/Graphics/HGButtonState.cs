/*
 * Three states a button can be in; a default-initialized value is Normal.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using EvriVia.Helpers;
using EvriVia.PureHelpers;

namespace EvriVia.Graphics
{
	public enum HGButtonState
	{
		Normal,
		Selected,
		Pushed,
	}
}
