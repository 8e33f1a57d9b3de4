/*
 * Holds one input event for the menu code: the kind of action, an optional payload object, and the
 * player and device that raised it. It also has a bProcessedFlag, which both constructors leave
 * false.
 */
using System;
using System.Diagnostics;
using Microsoft.Xna.Framework;

namespace EvriVia.Menu
{
    public class InputAction
    {
        public InputActionType InputActionType;
        public Object InputActionObject;
        public PlayerIndex PlayerIndex;
        public Boolean bProcessedFlag;

        public InputDeviceType inputDeviceType;

        public InputAction(InputActionType p_InputActionType, Object p_InputActionObject, PlayerIndex p_iPlayerIndex, InputDeviceType p_inputDeviceType)
        {
            InputActionType = p_InputActionType;
            InputActionObject = p_InputActionObject;
            PlayerIndex = p_iPlayerIndex;
            inputDeviceType = p_inputDeviceType;

            DbgValidateAction(p_InputActionType);
        }

        public InputAction(InputActionType type, PlayerIndex p_iPlayerIndex, InputDeviceType p_inputDeviceType)
        {
            InputActionType = type;
            InputActionObject = null;
            PlayerIndex = p_iPlayerIndex;
            inputDeviceType = p_inputDeviceType;

            DbgValidateAction(type);
        }

        /// <summary>
        /// Calls to this method are dropped from builds without the DEBUG symbol, and its body is
        /// empty, so it does nothing in either build.
        /// </summary>
        [Conditional("DEBUG")]
        void DbgValidateAction(InputActionType type)
        {
        }
    }
}
