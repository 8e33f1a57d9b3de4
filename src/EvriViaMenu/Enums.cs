/*
 * Shared delegates, small data structs and enums for the menu code. ScreenManager reads
 * ScreenState to route input and skip drawing, and records an InputDeviceType on every screen it
 * adds. InputActionType sits outside the namespace.
 */
namespace EvriVia.Menu
{
	#region Custom delegates

	public delegate Microsoft.Xna.Framework.Vector2 TransitionFunction(ScreenState screenState, MenuGraphicType type, float fTransitionPosition, int iItem, int iNumItems);

	public delegate void ButtonSetCallbackEx(int iNewButtonPressed, int iNewButtonSelected, int iOldButtonSelected);

	public delegate void MenuMovedBack();
	public delegate void MenuMovedUpOrDown();

	#endregion

	#region Custom structs

	public struct BITMAPITEM
	{
		public Microsoft.Xna.Framework.Graphics.Texture2D tex;
		public string szName;
		public Microsoft.Xna.Framework.Vector2 vPos;
		public float fSize;
		public SizeDimension Dim;
	}

	public struct TEXTITEM
	{
		public Microsoft.Xna.Framework.Vector2 vPos;
		public float fHeight;
		public eFonts font;
		public eAlignHoriz AlignHoriz;
		public eAlignVert AlignVert;
		public string szText;
	}

	public struct MenuVisibility
	{
		public MenuVisibilityState state;
		public bool bVisible;
		public float fMenuAlpha;
	}

	public struct InputActionGesture
	{
		public Microsoft.Xna.Framework.Input.Touch.GestureSample GestureSample;
		public int iMenuItem;
	}
	#endregion

	#region Enums
	/// <summary>
	/// ScreenManager.Update treats TransitionOn and Active alike: the topmost such screen gets
	/// HandleInput and, unless a popup, marks lower screens as covered. Draw skips only Hidden, so
	/// TransitionOff screens still draw.
	/// </summary>
	public enum ScreenState
	{
		TransitionOn,
		Active,
		TransitionOff,
		Hidden,
	}

	public enum MenuVerticalAlignment
	{
		Top,
		Center		//the whole of the MenuEntries under this ScreenManager will be aligned in this fashion
	}

	public enum MENUALIGN
	{
		ALIGN_LEFT,
		ALIGN_CENTER,
		ALIGN_RIGHT,
		ALIGN_IGNORE
	}

	public enum MenuVisibilityState
	{
		Visible,
		Fading,
		Invisible
	}

	public enum MenuGraphicType
	{
		Item,
		Title,
		Arrows
	}

	public enum MEBSizeType
	{
		Constant,
		Variable
	}

	public enum MEBOrder
	{
		SelectedOnTop,
		SelectedOnBottom,
		SelectedOnly
	}

	public enum InfoGlyphAnchor
	{
		Center,
		LowerRight,
		LowerLeft,
		UpperRight,
		UpperLeft
	}

	public enum SizeDimension
	{
		Height,
		Width
	}

	public enum MenuHorizontalAlignment
	{
		Left,
		Center
	}

	/// <summary>
	/// The two-argument ScreenManager.AddScreen passes NonTouch.
	/// </summary>
	public enum InputDeviceType
	{
		Touch = 0,
		NonTouch = 1
	}

	#endregion
}

/// <summary>
/// Declared outside EvriVia.Menu, so it is in the global namespace, with explicit values 0 to 12.
/// </summary>
public enum InputActionType : int
{
	Select				= 0,
	DecSmall			= 1,
	IncSmall			= 2,
	DecMedium			= 3,
	IncMedium			= 4,
	DecLarge			= 5,
	IncLarge			= 6,
	Back				= 7,
	Up					= 8,
	Down				= 9,
	UpPage				= 10,
	DownPage			= 11,
	Gesture				= 12
}
