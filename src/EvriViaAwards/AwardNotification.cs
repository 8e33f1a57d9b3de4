/*
 * Runs one award pop-up that slides in from a chosen edge while fading in, holds still at full
 * opacity, then slides back out while fading out. Update steps a small state machine from
 * TransitionOn to Active to TransitionOff to Finished, replaces its DurationTimer at each step,
 * and each call rebuilds the on-screen rectangle and alpha from the fixed starting rectangle. Draw
 * paints the result through the static DrawAwardNotification, which lays out a background, an icon
 * on the left and two text lines on the right.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Helpers;
using EvriVia.Graphics;
using EvriVia.PureHelpers;

namespace EvriVia.Awards
{
    public class AwardNotification
    {
        readonly AWARDDESC awardDesc;
        readonly int m_iAwardIndex;
        readonly AWARDINFODISPLAY displayInfo;
        readonly AWARDINFOANIMATION animationInfo;
        readonly FloatRect frInitial;

        /// <summary>
        /// Replaced with a fresh timer at each state change and set to null on Finished, which
        /// stops all further animation work in Update.
        /// </summary>
        DurationTimer transitionTimer;
        AwardNotificationState state;
        float m_fAlpha;
        /// <summary>
        /// False until the first Update, so Draw paints nothing for a notification that has not
        /// been updated yet.
        /// </summary>
        bool m_bRequestsDrawn;
        FloatRect m_frActual;

        public AwardNotification(AWARDDESC desc, int iAwardIndex, AWARDINFODISPLAY displayInfo, AWARDINFOANIMATION animationInfo, FloatRect frArea)
        {
            awardDesc = desc;
            m_iAwardIndex = iAwardIndex;
            this.displayInfo = displayInfo;
            this.animationInfo = animationInfo;
            frInitial = frArea;

            state = AwardNotificationState.TransitionOn;
            transitionTimer = new DurationTimer(animationInfo.TransitionTime);
            m_fAlpha = 0;
        }
        public int AwardIndex { get { return m_iAwardIndex; } }
        public AwardNotificationState State { get { return state; } }
        public AWARDDESC Desc { get { return awardDesc; } }

        public void Update(TimeSpan timeElapsed)
        {
            m_bRequestsDrawn = true;
            // Starting from frInitial on every call keeps offsets from piling up across frames;
            // only the two transition states move this copy.
            m_frActual = frInitial;

            float fAmount;
            Vector2 v_OffScreenOffset = Vector2.Zero;
            if (transitionTimer != null)
            {
                transitionTimer.UpdateElapsed(timeElapsed);
                switch (state)
                {
                    // If SnappyLerpValue is 0.25 during TransitionOn, fAmount is 0.75, so a
                    // 400-wide box sliding FromRight sits 300 right of its resting place with
                    // alpha 0.25.
                    case AwardNotificationState.TransitionOn: fAmount = 1 - transitionTimer.SnappyLerpValue; break;
                    case AwardNotificationState.TransitionOff: fAmount = transitionTimer.SnappyLerpValue; break;
                    default: fAmount = 0; break;
                }

                if (state == AwardNotificationState.TransitionOff ||
                    state == AwardNotificationState.TransitionOn)
                {
                    switch (animationInfo.Direction)
                    {
                        case AwardSlideDirection.FromRight: v_OffScreenOffset.X = m_frActual.Width * fAmount; break;
                        case AwardSlideDirection.FromLeft: v_OffScreenOffset.X = -m_frActual.Width * fAmount; break;
                        case AwardSlideDirection.FromTop: v_OffScreenOffset.Y = -m_frActual.Height * fAmount; break;
                        case AwardSlideDirection.FromBottom: v_OffScreenOffset.Y = m_frActual.Height * fAmount; break;
                    }
                }

                switch (state)
                {
                    case AwardNotificationState.TransitionOn:
                        // Alpha is the complement of the offset share, so it grows just as the
                        // offset shrinks.
                        m_fAlpha = (1 - fAmount);

                        m_frActual.Move(v_OffScreenOffset);

                        if (transitionTimer.IsDone)
                        {
                            state = AwardNotificationState.Active;
                            // The hold timer starts unadvanced; time first counts against it on
                            // the next Update.
                            transitionTimer = new DurationTimer(animationInfo.HoldTime);
                        }
                        break;
                    case AwardNotificationState.Active:
                        m_fAlpha = 1;
                        if (transitionTimer.IsDone)
                        {
                            state = AwardNotificationState.TransitionOff;
                            transitionTimer = new DurationTimer(animationInfo.TransitionTime);
                        }
                        break;
                    case AwardNotificationState.TransitionOff:
                        // The pop-up leaves along the side it came in from; fAmount counts up to
                        // 1, so it ends one full width or height off its resting place.
                        m_frActual.Move(v_OffScreenOffset);
                        m_fAlpha = 1 - fAmount;
                        if (transitionTimer.IsDone)
                        {
                            state = AwardNotificationState.Finished;
                            // With the timer null, later Update calls skip all animation work;
                            // AwardComponent drops the notification once it sees Finished.
                            transitionTimer = null;
                        }
                        break;
                }
            }
        }
        public void Draw(SpriteBatch spriteBatch)
        {
            if (state == AwardNotificationState.Finished) return;
            if (!m_bRequestsDrawn) return;

            DrawAwardNotification(spriteBatch, awardDesc, displayInfo, m_frActual, m_fAlpha, true);
        }

        /// <summary>
        /// Static, so a pop-up can be painted without a notification object; bIsActive picks the
        /// active or inactive icon, and every element is tinted white with fAlpha applied.
        /// </summary>
        public static void DrawAwardNotification(SpriteBatch spriteBatch, AWARDDESC awardDesc, AWARDINFODISPLAY displayInfo, FloatRect frActual, float fAlpha, bool bIsActive)
        {
            Texture2D icon = bIsActive ? awardDesc.ActiveTexture : awardDesc.InactiveTexture;
            Color colWhiteFade = HELPXNA.ApplyAlphaToColor(Color.White, fAlpha);
            float fIconSize = frActual.Height - (displayInfo.BorderBitmap * 2);
            // With a box 100 high and BorderText.Y 10 this is 80, split below into 32 for the term
            // line and 48 for the name line.
            float fMaxTextHeight = frActual.Height - (displayInfo.BorderText.Y * 2);

            // Position.
            Vector2 v_TextCenter;
            // The icon is centred half the box height in from the left edge, as if in a square
            // slot, then shifted by BitmapOffset.
            Vector2 v_BitmapCenter = new Vector2(frActual.Left + frActual.Height / 2, frActual.Center.Y);
            v_BitmapCenter.X += displayInfo.BitmapOffset;
            const int numberOfLines = 2;
            float fMaxStringWidth = frActual.Width - frActual.Height - displayInfo.BorderBitmap;
            // With a 400x100 box and BorderBitmap 10, the text area is 290 wide and centred at
            // Left+245.
            v_TextCenter = new Vector2(frActual.Right - displayInfo.BorderBitmap - fMaxStringWidth / 2, frActual.Center.Y);

            // Determine size of each string, and resize larger ones.
            float[] v_LineHeights = new float[] { (fMaxTextHeight * 0.4f), (fMaxTextHeight * 0.6f) };
            string[] v_LineStrings = new string[] { displayInfo.AwardTerm + ": ", awardDesc.Name };
            float[] v_LineWidths = new float[numberOfLines];
            for (int i = 0; i < numberOfLines; i++) v_LineWidths[i] = CTextManager.textManager.StringLengthFromHeight(v_LineStrings[i], displayInfo.Font, v_LineHeights[i]);

            float[] v_FinalLineHeights = new float[numberOfLines];
            for (int i = 0; i < numberOfLines; i++)
            {
                if (v_LineWidths[i] > fMaxStringWidth)
                {
                    // A line wider than the text area has its height divided by the overflow
                    // ratio: a 580-wide line in 290 gives ratio 2, so a height of 48 becomes 24.
                    float fRatio = v_LineWidths[i] / fMaxStringWidth;
                    v_FinalLineHeights[i] = v_LineHeights[i] / fRatio;
                }
                else
                {
                    v_FinalLineHeights[i] = v_LineHeights[i];
                }
            }

            // Draw Background.
            HELPSPRITE.DrawSprite(spriteBatch, displayInfo.TexBG, frActual, 0f, SpriteEffects.None, colWhiteFade);

            // Draw icon.
            HELPSPRITE.DrawSpriteH(spriteBatch, icon, fIconSize, v_BitmapCenter, 0f, SpriteEffects.None, colWhiteFade);

            // Draw Text.
            Vector2 v_Position = new Vector2(v_TextCenter.X, frActual.Y + displayInfo.BorderText.Y);
            for (int i = 0; i < numberOfLines; i++)
            {
                CTextManager.textManager.DrawString(spriteBatch, displayInfo.Font, v_LineStrings[i], v_Position, colWhiteFade, v_FinalLineHeights[i], eAlignHoriz.Center, eAlignVert.Top, false);
                // Lines stack downward from BorderText.Y below the top, each moving down by its
                // final height, so shrunk lines leave spare space at the bottom rather than gaps
                // between lines.
                v_Position.Y += v_FinalLineHeights[i];
            }
        }
    }
}
