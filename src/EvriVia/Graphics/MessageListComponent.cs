/*
 * An XNA game component that shows a fixed number of text lines, holds them for a time, fades them
 * out and then clears them. MsgListSettings carries the colour, timings, layout, capacity and
 * font. Each added message shifts the older ones up one slot, restarts the shared timer and sets
 * the duration state. Update then moves from the duration state to the fade-out state and on to
 * Presented, which clears the list; Draw sets alpha from that state. With NoMessages, the
 * constructor, Initialize, Update, Draw and the add methods return early, and no array or sprite
 * batch is made. Messages are accepted only after Initialize has made the array.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.PureHelpers;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
	/// <summary>
	/// Colour and both timings are readonly. Layout, limit, font and type are mutable fields, but a
	/// struct copy is stored.
	/// </summary>
	public struct MsgListSettings
	{
		public readonly Color color;
		public readonly int iMsgDurationMS;
        public readonly int iMsgFadeoutMS;
		public Vector2 vMsgStart;
		public float fMsgTextSpacing;
        public float fMsgTextHeight;
		public eAlignHoriz alignHoriz;
		public eAlignVert alignVert;
		public uint uiMsgLimit;
        public eFonts FontMsgComponent;
        public MsgListType msgListType;

        public MsgListSettings
        (
            Color p_color,
            int p_iMsgDurationMS,
                int p_iMsgFadeoutMS,
            Vector2 p_vMsgStart,
            float p_fMsgTextSpacing,
            float p_fMsgTextHeight,
            eAlignHoriz p_alignHoriz,
            eAlignVert p_alignVert,
            uint p_uiMsgLimit,
            eFonts p_FontMsgComponent,
            MsgListType p_MsgListType
        )
        {
            this.color = p_color;
            this.iMsgDurationMS = p_iMsgDurationMS;
            this.iMsgFadeoutMS = p_iMsgFadeoutMS;
            this.vMsgStart = p_vMsgStart;
            this.fMsgTextSpacing = p_fMsgTextSpacing;
            this.fMsgTextHeight = p_fMsgTextHeight;
            this.alignHoriz = p_alignHoriz;
            this.alignVert = p_alignVert;
            this.uiMsgLimit = p_uiMsgLimit;
            this.FontMsgComponent = p_FontMsgComponent;
            this.msgListType = p_MsgListType;
        }
	}

	public class MessageListComponent:DrawableGameComponent
	{
		/// <summary>
		/// m_AppState starts at its default, the first enum member Presented, so nothing is drawn
		/// until a message is added.
		/// </summary>
		public MessageListComponent
		(
            Game game,
			MsgListSettings settings
		): base(game)
		{
			///////////////////////
			// MEMBERS ////////////
			///////////////////////
            m_Settings = settings;

			// Check if Component Initialization is even neccessary
			if(m_Settings.msgListType == MsgListType.NoMessages)
				return;

			m_MessagesInitialized = false;
			m_Timer.Start();
		}

		public override void Initialize()
		{
			// Check if Component Initialization is even neccessary
            if (m_Settings.msgListType == MsgListType.NoMessages)
				return;

            base.Initialize();

            // One slot per allowed message; the count comes from uiMsgLimit.
            m_Messages = new string[m_Settings.uiMsgLimit];
            for (int i = 0; i < m_Messages.Length; i++)
                m_Messages[i] = null;

            m_SpriteBatch = new SpriteBatch(GraphicsDevice);

			// Until this is set, AddDebugMessage drops messages silently.
			m_MessagesInitialized = true;
		}

		public override void Update(GameTime gameTime)
		{
			// Check if Component Initialization is even neccessary
            if (m_Settings.msgListType == MsgListType.NoMessages)
				return;

			// In Presented, Update returns before base.Update.
			switch(m_AppState)
			{
				case MessageListState.AppState_MessagesPresented:
					return;
				case MessageListState.AppState_MessagesDurationTimerActive:
					// Example: duration 3000 and fade-out 1000. Text shows fully until 3000 ms
					// after the last add, fades until 4000 ms, and is then cleared.
					if(m_Timer.GetElapsedMS() > m_Settings.iMsgDurationMS)
						m_AppState = MessageListState.AppState_MessagesFadeoutTimerActive;
					break;
				case MessageListState.AppState_MessagesFadeoutTimerActive:
					if(m_Timer.GetElapsedMS() > m_Settings.iMsgDurationMS + m_Settings.iMsgFadeoutMS)
					{
						m_AppState = MessageListState.AppState_MessagesPresented;
						ClearAll();
					}
					break;
			}
			base.Update(gameTime);
		}

		/// <summary>
		/// Needs Initialize to have run, because it walks m_Messages. It hides the list at once by
		/// setting Presented.
		/// </summary>
		public void ClearAll()
		{
			m_AppState = MessageListState.AppState_MessagesPresented;

            for (int i = 0; i < m_Messages.Length; i++)
                m_Messages[i] = null;
		}

		public override void Draw(GameTime gameTime)
		{
			// Check if Component Initialization is even neccessary
            if (m_Settings.msgListType == MsgListType.NoMessages)
				return;

			float fAlpha;
			Color color;
			switch(m_AppState)
			{
				case MessageListState.AppState_MessagesPresented:
					return;
				case MessageListState.AppState_MessagesDurationTimerActive:
					color = m_Settings.color;
					break;
				case MessageListState.AppState_MessagesFadeoutTimerActive:
                    {
                        color = m_Settings.color;

                        float fFadetimeElapsed = m_Timer.GetElapsedMS() - m_Settings.iMsgDurationMS;
                        // With the example timings, at 3500 ms the fade is 500 of 1000, so alpha
                        // is 0.5 and A becomes (byte)127.5, which is 127.
                        fAlpha = 1.0f - (fFadetimeElapsed / m_Settings.iMsgFadeoutMS);

                        fAlpha = MathHelper.Clamp(fAlpha, 0.0f, 1.0f);

                        // Only the alpha byte changes; the settings colour's RGB is kept.
                        color.A = (byte)(255.0f * fAlpha);
                        break;
                    }
				default:
					return;
			}

            // Filled slots are drawn top to bottom from vMsgStart. Empty slots leave no gap, so
            // the oldest message is at the top and the newest last.
            Vector2 vMessagePos = m_Settings.vMsgStart;

            for (int i = 0; i < m_Messages.Length; i++)
            {
                if (m_Messages[i] != null)
                {

                    CTextManager.textManager.DrawString(
                        m_SpriteBatch,
                        m_Settings.FontMsgComponent,
                        m_Messages[i],
                        vMessagePos,
                        color,
                        m_Settings.fMsgTextHeight,
                        m_Settings.alignHoriz,
                        m_Settings.alignVert);

                    // Each line moves down by spacing plus text height, e.g. 4 + 20 = 24.
                    vMessagePos.Y += (m_Settings.fMsgTextSpacing + m_Settings.fMsgTextHeight);
                }
            }
		}

		public void AddDebugMessage(string szMessage)
		{
			if(m_Settings.msgListType == MsgListType.NoMessages)
				return;

            if (m_MessagesInitialized)
            {
                // Move messages upwards one slot, if new message is added
                // This creates a circular buffer
                for (int i = 0; i < m_Messages.Length - 1; i++)
                    m_Messages[i] = m_Messages[i + 1];

                m_Messages[m_Messages.Length - 1] = szMessage;

                // Every new message restarts the timer, so the whole list shows again for the full
                // duration.
                m_Timer.Start();
                m_AppState = MessageListState.AppState_MessagesDurationTimerActive;
            }
		}

		public void AddDebugMessages(string[] szMessages)
		{
			if(m_Settings.msgListType == MsgListType.NoMessages)
				return;

			// Added in array order, so the last one ends up at the bottom.
			foreach(string szMessage in szMessages)
				AddDebugMessage(szMessage);
		}

		/// <summary>
		/// Behaves the same as AddDebugMessage.
		/// </summary>
		public void AddWarningScreen(string szMessage)
		{
			if(m_Settings.msgListType == MsgListType.NoMessages)
				return;

			AddDebugMessage(szMessage);
		}

		#region DATA
        private readonly MsgListSettings m_Settings;

		#region Messages
		private string[] m_Messages;
		#endregion

		#region Drawing
		private SpriteBatch m_SpriteBatch;
		#endregion

		#region Timer
		private Timer m_Timer = new Timer();
		#endregion

		#region AppState
		private bool m_MessagesInitialized;
		private MessageListState m_AppState;
		#endregion
		#endregion

        /// <summary>
        /// Presented means nothing is shown; the other two states mark the hold and fade phases
        /// timed from the last add.
        /// </summary>
        enum MessageListState
        {
            AppState_MessagesPresented
            ,AppState_MessagesDurationTimerActive
            ,AppState_MessagesFadeoutTimerActive
        };
    }
}
