/*
 * Event data carrying only the player index, which is set once in the constructor.
 */
using System;
using Microsoft.Xna.Framework;

namespace EvriVia.Menu
{
	public class PlayerIndexEventArgs : EventArgs
	{
		PlayerIndex _playerIndex;

		public PlayerIndexEventArgs(PlayerIndex playerIndex)
		{
			_playerIndex = playerIndex;
		}

		public PlayerIndex PlayerIndex
		{
			get { return _playerIndex; }
		}


	}
}
