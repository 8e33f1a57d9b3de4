/*
 * A tappable rectangle that runs a callback with a stored tag and draws one of three textures for
 * its Normal, Selected and Pushed states. InvokeTap sets Pushed and starts a DurationTimer of
 * TapDuration. Update counts that timer down and then moves the button to Selected, so Update has
 * to run every frame for the pushed look to end. A disabled button rejects taps in ContainsTap and
 * is drawn with its colour pulled toward DisabledColor. Optional text is centred on the drawn
 * rectangle and moves with the push offset.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Helpers;
using EvriVia.PureHelpers;

namespace EvriVia.Graphics
{
    public class HGButton
    {
        #region Constructor

        /// <summary>
        /// The selected and pushed textures start as the normal one, and the pushed tint starts as
        /// white with a zero offset, so all three states look alike until those properties are set.
        /// Disabled drawing defaults to 70% of the way toward black.
        /// </summary>
        public HGButton
        (
            FloatRect frArea,
            Texture2D texNormal,
            object tag,
            Action<object> callback
        )
        {
            Enabled = true;
            DisabledColor = Color.Black;
            DisabledColorLerp = 0.7f;

            m_frArea = frArea;
            m_callback = callback;
            m_tag = tag;

            m_texNormal = texNormal;
            TexSelected = texNormal;
            TexPushed = texNormal;

            ColorPushed = Color.White;
            OffsetPushed = Vector2.Zero;

            m_state = HGButtonState.Normal;
            m_tapDelay = null;
        }

        // COPY CONSTUCTOR
        public HGButton(HGButton source)
        {
            // Copies every setting except the text and TapDuration. The text stays null and the
            // duration comes from the field initialiser, 80.
            Enabled = source.Enabled;
            DisabledColor = source.DisabledColor;
            DisabledColorLerp = source.DisabledColorLerp;

            m_frArea = source.m_frArea;
            m_callback = source.m_callback;
            m_tag = source.m_tag;

            m_texNormal = source.m_texNormal;
            TexSelected = source.TexSelected;
            TexPushed = source.TexPushed;

            ColorPushed = source.ColorPushed;
            OffsetPushed = source.OffsetPushed;

            // The copy always starts in Normal with no timer running, whatever state the source is
            // in.
            m_state = HGButtonState.Normal;
            m_tapDelay = null;
        }
        #endregion

        #region Public Methods

        public Action<object> Callback
        {
            set { m_callback = value; }
            get { return m_callback; }
        }

        public bool Enabled { set; get; }

        public Color DisabledColor { set; get; }
        public float DisabledColorLerp { set; get; }

        #region Textures
        public Texture2D TexSelected { set; get; }
        public Texture2D TexPushed { set; get; }

        public Color ColorPushed { set; get; }
        public Vector2 OffsetPushed { set; get; }

        #endregion

        /// <summary>
        /// For a button used outside a set. On a hit it runs the callback and then resets to Normal
        /// right away, which drops the pushed timer InvokeTap just started. Returns whether the tap
        /// hit.
        /// </summary>
        public bool ProcessTapSolo(Vector2 vTap)
        {
            if (ContainsTap(vTap))
            {
                InvokeTap();
                UnSelect();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Disabled buttons never contain a tap, so every tap path that goes through here ignores
        /// them.
        /// </summary>
        public bool ContainsTap(Vector2 vTap)
        {
            if (Enabled == false)
                return false;

            return m_frArea.Contains(vTap);
        }

        /// <summary>
        /// While the button is still Pushed from an earlier tap, further taps do not fire the
        /// callback again.
        /// </summary>
        public void ConfirmTap()
        {
            if (Enabled == true)
            {
                if (m_state != HGButtonState.Pushed)
                    InvokeTap();
            }
        }

        public void SetSelectedNoInvoke()
        {
            // Clearing the timer stops a pending Update from later overwriting this state.
            m_state = HGButtonState.Selected;
            m_tapDelay = null;
        }

        /// <summary>
        /// Does not check Enabled, so callers must. The state changes before the callback runs, so
        /// the callback sees Pushed. A null callback throws NullReferenceException.
        /// </summary>
        public void InvokeTap()
        {
            m_state = HGButtonState.Pushed;
            m_tapDelay = new DurationTimer(m_iTapDuration);

            m_callback.Invoke(m_tag);
        }

        public void UnSelect()
        {
            m_tapDelay = null;
            m_state = HGButtonState.Normal;
        }
        #endregion

        #region Text
        /// <summary>
        /// The position is an offset from the centre of the drawn rectangle. While the text is
        /// null, no text is drawn.
        /// </summary>
        public void SetText
        (
         string szButtonText,
         Vector2 vButtonTextPos,
         float fButtonTextHight
         )
        {
            m_szTextButton = szButtonText;
            m_vTextButton = vButtonTextPos;
            m_fButtonTextHight = fButtonTextHight;
        }

        public void SetText
        (
         string szButtonText,
         float fButtonTextHight
         )
        {
            SetText(szButtonText, Vector2.Zero, fButtonTextHight);
        }
        #endregion

        #region Tap Duration
        public FloatRect Area { get { return m_frArea; } }
        /// <summary>
        /// Always the constant 80, whatever TapDuration has been set to.
        /// </summary>
        public int DefaultTapDuration { get { return s_iDefaultTapDuration; } }
        public int TapDuration
        {
            // Only affects later InvokeTap calls; a timer already running keeps its old length.
            set { m_iTapDuration = value; }
            get { return m_iTapDuration; }
        }
        #endregion

        #region Virtual Methods

        /// <summary>
        /// When the timer finishes, the button goes to Selected, not Normal, so the last tapped
        /// button stays highlighted.
        /// </summary>
        public virtual void Update(TimeSpan tsElapsed)
        {
            if (m_tapDelay != null)
            {
                m_tapDelay.UpdateElapsed(tsElapsed);
                if (m_tapDelay.IsDone == true)
                {
                    m_state = HGButtonState.Selected;
                    m_tapDelay = null;
                }
            }
        }

        /// <summary>
        /// The state picks the texture. Pushed also applies ColorPushed and OffsetPushed.
        /// Color.Lerp blends alpha too, and both White and the default Black have A = 255, so
        /// disabling darkens the sprite without making it transparent.
        /// </summary>
        public virtual void Draw
        (
            SpriteBatch spriteBatch,
            float fAlpha
        )
        {
            Texture2D tex = null;
            Color color = Color.White;

            switch (m_state)
            {
                case HGButtonState.Normal:
                    tex = m_texNormal;
                    break;
                case HGButtonState.Selected:
                    tex = TexSelected;
                    break;
                case HGButtonState.Pushed:
                    {
                        tex = TexPushed;
                        color = ColorPushed;
                    }
                    break;
            }

            // Moving a new FloatRect built from the area leaves m_frArea where it is for
            // hit-testing.
            FloatRect fr = new FloatRect(m_frArea);
            if (m_state == HGButtonState.Pushed)
                fr.Move(OffsetPushed);
            if (Enabled == false)
                color = Color.Lerp(color, DisabledColor, DisabledColorLerp);

            HELPSPRITE.DrawSprite(spriteBatch, tex, fr, 0, SpriteEffects.None, HELPXNA.ApplyAlphaToColor(color, fAlpha));

            if (m_szTextButton != null)
            {
                // The text is always white faded by fAlpha and ignores ColorPushed. It still
                // follows the push offset because it is centred on fr.
                // The disabled darkening comes first, as for the sprite, so fAlpha alone sets A.
                Color colTextHGButton = Color.White;
                if (Enabled == false)
                    colTextHGButton = Color.Lerp(colTextHGButton, DisabledColor, DisabledColorLerp);
                colTextHGButton = HELPXNA.ApplyAlphaToColor(colTextHGButton, fAlpha);
                CTextManager.textManager.DrawString(spriteBatch, eFonts.Miramonte_Bold, m_szTextButton, fr.Center + m_vTextButton, colTextHGButton, m_fButtonTextHight, eAlignHoriz.Center, eAlignVert.Center, false);
            }
        }
        #endregion

        #region DATA
        /// <summary>
        /// The starting value for each button's TapDuration.
        /// </summary>
        private const int s_iDefaultTapDuration = 80;

        /// <summary>
        /// Readonly, so the hit area and drawn area can't change after construction.
        /// </summary>
        private readonly FloatRect m_frArea;
        private Action<object> m_callback;
        private readonly object m_tag;

        private readonly Texture2D m_texNormal;

        private string m_szTextButton;
        private Vector2 m_vTextButton;
        private float m_fButtonTextHight;

        private HGButtonState m_state;

        private DurationTimer m_tapDelay;
        private int m_iTapDuration = s_iDefaultTapDuration;
        #endregion
    }
}
