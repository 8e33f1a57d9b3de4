/*
 * Event data for a menu action: the chosen menu index, the acting player, the input device type
 * and an optional tag of the generic type. All values are fixed at construction and exposed
 * read-only.
 */
using System;
using Microsoft.Xna.Framework;

namespace EvriVia.Menu
{
    public class MenuActionEventArgs<TagType> : EventArgs
    {
        private int menuSelection;
        private PlayerIndex playerIndex;
        private TagType tag;
        private InputDeviceType inputdevicetype;

        /// <summary>
        /// Leaves the tag at the default value for TagType, such as null for a class type.
        /// </summary>
        public MenuActionEventArgs(int menuSelection, PlayerIndex playerIndex, InputDeviceType inputDeviceType)
        {
            this.playerIndex = playerIndex;
            this.menuSelection = menuSelection;
            _SetInputDeviceType(inputDeviceType);
        }

        public MenuActionEventArgs(int menuSelection, PlayerIndex playerIndex, InputDeviceType inputDeviceType, TagType tag)
        {
            this.playerIndex = playerIndex;
            this.menuSelection = menuSelection;
            _SetInputDeviceType(inputDeviceType);
            this.tag = tag;
        }

        /// <summary>
        /// Turns untagged event data into tagged data by copying the selection, player and device
        /// type and adding the given tag. It reads the private fields of another constructed form
        /// of this generic class, which C# allows.
        /// </summary>
        public MenuActionEventArgs(MenuActionEventArgs<NO_TAG> inputMenuAction, TagType tag)
        {
            this.playerIndex = inputMenuAction.playerIndex;
            this.menuSelection = inputMenuAction.menuSelection;
            _SetInputDeviceType(inputMenuAction.InputDeviceType);
            this.tag = tag;
        }

        /// <summary>
        /// Gets the player whose input triggered this event
        /// </summary>
        public PlayerIndex PlayerIndex
        {
            get { return playerIndex; }
        }

        /// <summary>
        /// Gets which item in the menu was selected
        /// </summary>
        public int MenuSelection
        {
            get { return menuSelection; }
        }

        public InputDeviceType InputDeviceType
        {
            get { return inputdevicetype; }
        }

        private void _SetInputDeviceType(InputDeviceType type)
        {
            inputdevicetype = type;
        }

        public TagType Tag
        {
            get { return tag; }
        }
    }
}
