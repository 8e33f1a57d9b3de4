/*
 * Event data for a menu choice: an optional player index, the list of chosen indices and an
 * optional caller object. The list is kept by reference, so later changes made by the sender show
 * through.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace EvriVia.Menu
{
	public class NestedMenuChoiceEventArgs : EventArgs
	{
		PlayerIndex? _playerIndex;
		List<int> _iChoiceIndices;
		object _tag;

		public NestedMenuChoiceEventArgs(PlayerIndex? playerIndex, List<int> iChoiceIndices, object tag)
		{
			_playerIndex = playerIndex;
			_tag = tag;
			_iChoiceIndices = iChoiceIndices;
		}
		/// <summary>
		/// The tag is null here.
		/// </summary>
		public NestedMenuChoiceEventArgs(PlayerIndex playerIndex, List<int> iChoiceIndices)
			: this(playerIndex, iChoiceIndices, null)
		{
		}

		public PlayerIndex? PlayerIndex
		{
			get { return _playerIndex; }
		}

		public List<int> ChoiceIndices
		{
			get { return _iChoiceIndices; }
		}

		public object UserObject
		{
			get { return _tag; }
		}
	}
}
