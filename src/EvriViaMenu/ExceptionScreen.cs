/*
 * A popup that shows an exception's message cut into 100-character lines, followed by its stack
 * trace one frame per line, in white text from the safe area's upper left. The text is prepared
 * once in the constructor, and Draw only walks the two string arrays. A tap closes it silently,
 * while menu select or cancel first raises Accepted or Cancelled.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using EvriVia.Graphics;
using EvriVia.Helpers;

namespace  EvriVia.Menu
{
    public class ExceptionScreen : GameScreen
    {
        /// <summary>
        /// Maximum characters per message line; a 250-character message becomes lines of 100, 100
        /// and 50.
        /// </summary>
        const int sizeToSplit = 100;

        readonly eFonts m_font;
        readonly Exception m_Exception;
        string[] m_szlMessage;
        string[] m_szlStackTrace;
        readonly Texture2D m_Background;
        readonly Texture2D m_WhiteTexture;
        readonly FloatRect m_safeArea;

        public event EventHandler<PlayerIndexEventArgs> Accepted;
        public event EventHandler<PlayerIndexEventArgs> Cancelled;

        public ExceptionScreen(Exception e, eFonts p_font)
        {
            IsPopup = true;

            m_font = p_font;
            m_Exception = e;

            EnabledGestures = GestureType.Tap;

            // Both 16x16 solid textures are created here and released in UnloadContent.
            m_Background = CreateTexture.CreateTextureSolidColor(16, 16, Color.Black);
            m_WhiteTexture = CreateTexture.CreateTextureSolidColor(16, 16, Color.White);
            m_safeArea = VirtualScreen.Screen.SafeArea;

            SplitExceptionMessage(e);
            ExtractStackTraceLines(e);
        }

        void SplitExceptionMessage(Exception e)
        {
            int steps = 0;
            // (Length-1)/100+1 is the ceiling of Length/100: a length of 200 gives 2 slots, 201
            // gives 3.
            m_szlMessage = new string[(e.Message.Length-1)/sizeToSplit + 1];
            for (int i=0; i < e.Message.Length; i+=sizeToSplit)
            {
                int max;
                // Full 100-character chunks are taken until the last one, which gets whatever
                // remains.
                if (e.Message.Length > i+sizeToSplit)
                {
                    max = sizeToSplit;
                }
                else
                {
                    max = e.Message.Length - i;
                }

                m_szlMessage[steps++] = e.Message.Substring(i,max);
            }

        }

        void ExtractStackTraceLines(Exception e)
        {
            string stackTrace = e.StackTrace;
            // Removing the namespace prefix from every frame shortens the lines drawn on screen.
            stackTrace = stackTrace.Replace("EvriVia.", string.Empty);

            m_szlStackTrace = stackTrace.Split('\n');
            
            for (int i = 0; i < m_szlStackTrace.Length; i++)
            {
                // Trimming also removes the carriage return left behind when CRLF text is split on
                // the newline alone.
                m_szlStackTrace[i] = m_szlStackTrace[i].Trim();
            }

        }

        public override void HandleInput(InputState input)
        {
            // A tap closes the screen without raising either event.
            foreach (GestureSample gesture in input.Gestures)
			{
				if (gesture.GestureType == GestureType.Tap)
				{
                    ExitScreen();
                    return;
				}
			}

            PlayerIndex playerIndex;

			if (HELPMENUMAPPING.IsMenuSelect(input, null, null, ControllingPlayer, out playerIndex))
			{
				// Subscribers run before ExitScreen and receive the player index reported by the
				// menu mapping.
				if (Accepted != null)
				{
					Accepted(this, new PlayerIndexEventArgs(playerIndex));
				}
                ExitScreen();
			}
			else if (HELPMENUMAPPING.IsMenuCancel(input, null, null, ControllingPlayer, out playerIndex))
			{
				if (Cancelled != null)
				{
					Cancelled(this, new PlayerIndexEventArgs(playerIndex));
				}
                ExitScreen();
			}
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            Vector2 pos = VirtualScreen.Screen.SafeArea.UpperLeft;
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);
            foreach (string szMessageLine in m_szlMessage)
            {
                CTextManager.textManager.DrawString(spriteBatch, m_font, szMessageLine, pos, Color.White, 3f, eAlignHoriz.Left, eAlignVert.Top, false);
                // Each row moves down by 3 units, equal to the text height passed to DrawString;
                // stack trace rows continue below the message.
                pos.Y += 3f;
            }
            foreach (string szSTLine in m_szlStackTrace)
            {
                CTextManager.textManager.DrawString(spriteBatch, m_font, szSTLine, pos, Color.White, 3f, eAlignHoriz.Left, eAlignVert.Top, false);
                pos.Y += 3f;
            }
            spriteBatch.End();

            base.Draw(spriteBatch);
        }

        public override void UnloadContent()
        {
            m_Background.Dispose();
            m_WhiteTexture.Dispose();
        }
    }
}
