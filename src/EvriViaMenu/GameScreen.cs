/*
 * The base class for menu screens that run a fade transition and share optional decorations.
 * TransitionPosition runs from 1 (fully off) to 0 (fully on). Each Update moves it by elapsed time
 * over the matching transition time and sets ScreenState. ExitScreen either removes the screen at
 * once or flags it so Update fades it off and then removes it through ScreenManager.
 * TransitionAlpha is derived from the position and sets the alpha of the tiled background, slow
 * scroller, back button and info glyphs, which Update advances and Draw paints in its own sprite
 * batch.
 */
using System;
using System.IO;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

using EvriVia.Graphics;
using EvriVia.Helpers;

namespace EvriVia.Menu
{
    public abstract class GameScreen
    {
        private INFOGLYPHS[] m_InfoGlyphs;
        private SlowScroller m_SlowScroller;
        private HGButton m_BackButton;
        private bool m_ShowInfoGlyphs = true;
        private bool m_IsPopup = false;
        private TimeSpan m_TransitionOnTime = TimeSpan.Zero;
        private TimeSpan m_TransitionOffTime = TimeSpan.Zero;
        /// <summary>
        /// Starts at 1, fully off, so a new screen fades in from invisible.
        /// </summary>
        private float m_TransitionPosition = 1;
        private float m_InfoGlyphAlpha = 1;
        private ScreenState m_ScreenState = ScreenState.TransitionOn;
        private bool m_IsExiting = false;
        private bool m_OtherScreenHasFocus;
        protected ScreenManager screenManager;
        protected PlayerIndex? controllingPlayer;
        private TiledSpriteBackground m_tiledSpriteBackground;
        /// <summary>
        /// Pushed to TouchPanel only when set while the screen is Active.
        /// </summary>
        private GestureType m_enabledGestures = GestureType.None;
        private bool m_IsSerializable = true;

        public GameScreen()
        {
            m_InfoGlyphs = null;
            m_SlowScroller = null;
        }

        public HGButton BackButton
        {
            set
            {
                // The stored button is a new HGButton built from the given one, so the getter
                // returns that new object rather than the assigned one; its callback leads to
                // OnCancel.
                m_BackButton = new HGButton(value);
                m_BackButton.Callback = BackButtonPressed;
            }
            get { return m_BackButton; }
        }

        public SlowScroller SlowScroller
        {
            get { return m_SlowScroller; }
            set { m_SlowScroller = value; }
        }

        public INFOGLYPHS[] InfoGlyphsArray
        {
            get { return m_InfoGlyphs; }
            set { m_InfoGlyphs = value; }
        }
        public INFOGLYPHS InfoGlyphs
        {
            set
            {
                // Null is ignored, leaving any earlier glyph array in place; otherwise the single
                // glyph set replaces the whole array.
                if (value != null)
                {
                    m_InfoGlyphs = new INFOGLYPHS[] { value };
                }
            }
        }

        protected bool ShowInfoGlyphs
        {
            get { return m_ShowInfoGlyphs; }
            set { m_ShowInfoGlyphs = value; }
        }

        public bool IsPopup
        {
            get { return m_IsPopup; }
            protected set
            {
                m_IsPopup = value;
            }
        }

        public TimeSpan TransitionOnTime
        {
            get { return m_TransitionOnTime; }
            protected set { m_TransitionOnTime = value; }
        }

        public TimeSpan TransitionOffTime
        {
            get { return m_TransitionOffTime; }
            protected set { m_TransitionOffTime = value; }
        }

        public float TransitionPosition
        {
            get { return m_TransitionPosition; }
            protected set { m_TransitionPosition = value; }
        }

        public byte TransitionAlpha
        {
           // The inverse of TransitionPosition scaled to a byte: a position of 0.25 gives 255 -
           // 63.75 = 191.25, truncated to 191.
           get { return (byte)(255 - TransitionPosition * 255); }
        }

        /// <summary>
        /// The same alpha as a 0..1 float, handed to the tiled background and slow scroller on each
        /// Update.
        /// </summary>
        protected float SpriteBackgroundAlpha
        {
            get
            {
                return TransitionAlpha / 255f;
            }
        }

        protected float InfoGlyphAlpha
        {
            get { return m_InfoGlyphAlpha; }
            set { m_InfoGlyphAlpha = value; }
        }

        public ScreenState ScreenState
        {
            get { return m_ScreenState; }
            protected set { m_ScreenState = value; }
        }

        public bool IsExiting
        {
            get { return m_IsExiting; }
            protected internal set { m_IsExiting = value; }
        }

        public bool IsActive
        {
            get
            {
                // A screen counts as active while fading in as well as when fully shown, but never
                // while fading off, hidden, or while another screen has focus.
                return !m_OtherScreenHasFocus && (m_ScreenState == ScreenState.TransitionOn ||
                                                    m_ScreenState == ScreenState.Active);
            }
        }

        public ScreenManager ScreenManager
        {
            get { return screenManager; }
            internal set { screenManager = value; }
        }

        public PlayerIndex? ControllingPlayer
        {
            get { return controllingPlayer; }
            internal set { controllingPlayer = value; }
        }

        protected TiledSpriteBackground TiledSpriteBackground
        {
            get { return m_tiledSpriteBackground; }
            set { m_tiledSpriteBackground = value; }
        }

        public GestureType EnabledGestures
        {
            get { return m_enabledGestures; }
            protected set
            {
                // Stored first, so the mask is kept even when it is not pushed to TouchPanel now.
                m_enabledGestures = value;

                // If we are the active screen, we want to listen to all the requested gestures
                if (ScreenState == EvriVia.Menu.ScreenState.Active)
                    TouchPanel.EnabledGestures = value;
            }
        }

        public bool IsSerializable
        {
            get { return m_IsSerializable; }
            protected set { m_IsSerializable = value; }
        }

        public virtual void LoadContent(ContentManager Content)
        {
        }

        public virtual void UnloadContent()
        {
        }

        public virtual void OnDeactivated()
        {
        }

        public virtual void OnActivated()
        {
        }


        /// <summary>
        /// The default reaction to the back button; subclasses can override it to do more or to
        /// keep the screen open.
        /// </summary>
        protected virtual void OnCancel()
        {
            ExitScreen();
        }

        public virtual void Update(GameTime gameTime, bool otherScreenHasFocus,
                                                      bool coveredByOtherScreen)
        {
            // Stored for IsActive, which Draw reads to decide on info glyphs.
            m_OtherScreenHasFocus = otherScreenHasFocus;

            if (m_IsExiting)
            {
                // If the screen is going away to die, it should transition off.
                m_ScreenState = ScreenState.TransitionOff;

                // The exiting branch comes before the covered check, so an exiting screen keeps
                // fading off and is removed even if another screen covers it.
                if (!UpdateTransition(gameTime, m_TransitionOffTime, 1))
                {
                    // When the transition finishes, remove the screen.
                    ScreenManager.RemoveScreen(this);
                }
            }
            else if (coveredByOtherScreen)
            {
                // If the screen is covered by another, it should transition off.
                if (UpdateTransition(gameTime, m_TransitionOffTime, 1))
                {
                    // Still busy transitioning.
                    m_ScreenState = ScreenState.TransitionOff;
                }
                else
                {
                    // Transition finished!
                    m_ScreenState = ScreenState.Hidden;
                }
            }
            else
            {
                // Otherwise the screen should transition on and become active.
                if (UpdateTransition(gameTime, m_TransitionOnTime, -1))
                {
                    // Still busy transitioning.
                    m_ScreenState = ScreenState.TransitionOn;
                }
                else
                {
                    // Transition finished!
                    m_ScreenState = ScreenState.Active;
                }
            }

            if (m_tiledSpriteBackground != null)
            {
                // Decorations get the alpha before they update, so their next draw matches the
                // current fade.
                m_tiledSpriteBackground.Alpha = SpriteBackgroundAlpha;
                m_tiledSpriteBackground.Update(gameTime);
            }

            if (m_BackButton != null)
            {
                m_BackButton.Update(gameTime.ElapsedGameTime);
            }
            if (m_SlowScroller != null)
            {
                m_SlowScroller.Alpha = SpriteBackgroundAlpha;
                m_SlowScroller.Update(gameTime.ElapsedGameTime);
            }

        }

        /// <summary>
        /// Returns true while still moving and false once the end is reached. Example: 16 ms
        /// elapsed over a 200 ms transition moves the position by 0.08, so a full fade takes about
        /// 13 frames. A zero time moves the whole way in one call.
        /// </summary>
        private bool UpdateTransition(GameTime gameTime, TimeSpan time, int direction)
        {
            // How much should we move by?
            float transitionDelta;

            if (time == TimeSpan.Zero)
                transitionDelta = 1;
            else
                transitionDelta = (float)(gameTime.ElapsedGameTime.TotalMilliseconds /
                                          time.TotalMilliseconds);

            // Update the transition position.
            m_TransitionPosition += transitionDelta * direction;

            // Did we reach the end of the transition?
            if (((direction < 0) && (m_TransitionPosition <= 0)) ||
                ((direction > 0) && (m_TransitionPosition >= 1)))
            {
                // Clamping keeps an overshoot, such as 1.04 after the last step, from pushing the
                // position outside 0..1 and TransitionAlpha out of its byte range.
                m_TransitionPosition = MathHelper.Clamp(m_TransitionPosition, 0, 1);
                return false;
            }

            // Otherwise we are still busy transitioning.
            return true;
        }

        public virtual void HandleInput(InputState input)
        {
            // Taps are checked only when a back button exists, after conversion to logical
            // coordinates; an overriding screen that skips this call does not route taps to the
            // button.
            if (m_BackButton != null)
            {
                foreach (GestureSample sample in input.Gestures)
                {
                    if (sample.GestureType == GestureType.Tap)
                    {
                        // Check the press of the unscaled button
                        Vector2 pos = VirtualScreen.Screen.ScreenToLogicalPos(sample.Position);
                        m_BackButton.ProcessTapSolo(pos);
                    }
                }
            }
        }

        protected virtual float GetTotalAlpha()
        {
            float totalAlpha = TransitionAlpha / 255.0f;
            return totalAlpha;
        }

        protected virtual Color ColorWithMenuAlpha(Color color)
        {
            // Colour channels stay as they are and only alpha follows the fade, which suits the
            // NonPremultiplied blend used in Draw.
            return new Color(color.R / 255f, color.G / 255f, color.B / 255f, GetTotalAlpha());
        }

        protected virtual Color ColorWithTransitionAlpha(Color color)
        {
            // Works the same way with integer channels, taking the byte TransitionAlpha directly
            // as alpha.
            return new Color((int)color.R, (int)color.G, (int)color.B, (int)TransitionAlpha);
        }


        public virtual void Draw(SpriteBatch spriteBatch)
        {
            // DisplayXMLScreen and ExceptionScreen call this after ending their own batch, so
            // everything here is drawn after and over their content.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            if (m_SlowScroller != null)
            {
                m_SlowScroller.Draw(spriteBatch);
            }

            if (m_tiledSpriteBackground != null)
            {
                m_tiledSpriteBackground.Draw(spriteBatch);
            }

            if (m_BackButton != null)
            {
                m_BackButton.Draw(spriteBatch, GetTotalAlpha());
            }

            // Info Glyph
            if (IsActive && m_InfoGlyphs != null && ShowInfoGlyphs)
            {
                // This alpha is on a 0..255 scale, InfoGlyphAlpha times TransitionAlpha, for
                // example 0.5 * 255 = 127.5, unlike the 0..1 alpha given to the back button.
                float alpha = m_InfoGlyphAlpha * TransitionAlpha;

                foreach (INFOGLYPHS infoGlyphs in m_InfoGlyphs)
                {
                    infoGlyphs.Draw(spriteBatch, alpha);
                }
            }

            spriteBatch.End();
        }

        public virtual void SpecifyCreatedInputDeviceType(InputDeviceType createdByInputDeviceType) { }

        /// <summary>
        /// Empty by default; a screen with state to keep overrides these, and IsSerializable
        /// defaults to true.
        /// </summary>
        public virtual void Serialize(Stream stream) { }
        public virtual void Deserialize(Stream stream) { }

        public void ExitScreen()
        {
            // With a zero off time the screen leaves during this call; otherwise it stays in the
            // manager until Update finishes the fade-off.
            if (TransitionOffTime == TimeSpan.Zero)
            {
                // If the screen has a zero transition time, remove it immediately.
                ScreenManager.RemoveScreen(this);
            }
            else
            {
                // Otherwise flag that it should transition off and then exit.
                m_IsExiting = true;
            }
        }

        void BackButtonPressed(object Tag)
        {
            OnCancel();
        }
    }
}
