/*
 * Declares a parameterless void callback delegate and two progress-bar enums, whose default values
 * are Unspecified and StaticOnBottom.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using EvriVia.Helpers;
using EvriVia.HGHelpers;

namespace EvriVia.Graphics
{	
	public delegate void PlaySoundEffectCallbackType();
	
	public enum ProgressBarDirection
	{
		Unspecified,
		Left,
		Right,
		Up,
		Down,
	}

	public enum ProgressBarDrawOrder
	{
		StaticOnBottom,
		StaticOnTop,
	}
}
