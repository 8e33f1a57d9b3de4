/*
 * Collects the input actions gathered for a frame and answers whether any has a given type and
 * which player made it.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace EvriVia.Menu
{
    public class InputSummary
    {
        public InputState InputState;
        public List<InputAction> InputActions;
        public InputSummary()
        {
            InputActions = new List<InputAction>();
        }

        public void Clear()
        {
            InputActions.Clear();
        }

        public bool ContainsInputActionType(InputActionType type)
        {
            PlayerIndex p;
            return ContainsInputActionType(type, out p);
        }

        /// <summary>
        /// Returns the first matching action in list order. With no match, pi is set to Four only
        /// to fill the out parameter, so check the return value first.
        /// </summary>
        public bool ContainsInputActionType(InputActionType type, out PlayerIndex pi)
        {
            foreach (InputAction act in InputActions)
            {
                if (act.InputActionType == type)
                {
                    pi = act.PlayerIndex;
                    return true;
                }
            }

            pi = PlayerIndex.Four;

            return false;
        }
    }
}
