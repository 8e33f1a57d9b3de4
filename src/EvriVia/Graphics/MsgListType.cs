using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

using EvriVia.Helpers;

namespace EvriVia.Graphics
{
	/// <summary>
	/// DebugOnly is the first member, so a default type is DebugOnly.
	/// </summary>
	public enum MsgListType
	{
		DebugOnly,
		Normal,
		/// <summary>
		/// No list: MessageListComponent allocates nothing and every call returns at once.
		/// </summary>
		NoMessages,
	}

}
