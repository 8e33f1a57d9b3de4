using Microsoft.Xna.Framework;

namespace EvriVia.Menu
{
	/// <summary>
	/// Tag type of a menu event that carries no tag.
	/// </summary>
	public sealed class NO_TAG
	{
	}

	/// <summary>
	/// A menu entry tag that fixes the entry's colour, height, position and alignment.
	/// </summary>
	public class TextToggle
	{
		public Color m_color;
		public float m_fHeight;
		public Vector2 m_position;
		public eAlignHoriz m_AlignHoriz;
	}

	/// <summary>
	/// One column of a MenuEntryColumns: its x-coordinate and the alignment of its text there.
	/// </summary>
	public class CPositonInfo
	{
		public readonly float MinX;
		public readonly eAlignHoriz Align;

		public CPositonInfo(float fXCoordinate, eAlignHoriz align)
		{
			MinX = fXCoordinate;
			Align = align;
		}
	}

	/// <summary>
	/// The part's logger, set by InitMenu.SetLogging.
	/// </summary>
	public static class MenuLog
	{
		public static PureHelpers.ILogging log;
	}

	/// <summary>
	/// Captions of the yes/no message box.
	/// </summary>
	public static class MenuConstants
	{
		public const string YES = "Yes";
		public const string NO = "No";
	}

	public static class STRINGS
	{
		public const string PURCHASE_NOT_POSSIBLE_FOR_PLAYER_MESSAGEBOX = "This profile cannot buy the full game: sign in with one that can make purchases.";
	}

	/// <summary>
	/// Menu texts with a special meaning.
	/// </summary>
	public static class MyStrings
	{
		/// <summary>
		/// An entry with this text keeps its place in the menu but is not drawn.
		/// </summary>
		public const string SpaceBlockingEntryForTallerMenu = " ";
	}

	/// <summary>
	/// Where ScreenManager.SerializeState keeps the screen stack in isolated storage: a list of the
	/// screens' type names and one state file per screen.
	/// </summary>
	public static class SERIALIZE
	{
		public const string SAVE_DIRECTORY = "ScreenManager";
		public const string SCREEN_FACTORY_LIST = SAVE_DIRECTORY + "/ScreenList.dat";
		public const string SCREEN_STATE_FILE = SAVE_DIRECTORY + "/Screen{0}.dat";
		public const string SAVE_DIRECTORY_FILES = SAVE_DIRECTORY + "/*";
	}
}
