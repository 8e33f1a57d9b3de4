/*
 * Shows how many garbage collections were noticed in the last second, and the managed heap size in
 * kilobytes. Update holds a WeakReference to a fresh object; once a collection reclaims it,
 * IsAlive turns false, the count goes up and a new object is watched. Elapsed time is summed
 * across updates, and at each rollover one second is subtracted, which keeps the remainder, before
 * the count is published for Draw.
 */
namespace EvriVia.Graphics
{
    using EvriVia.PureHelpers;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;
    using System;

    public class GCCounters : DrawableGameComponent
    {
        private SpriteBatch m_pSpriteBatch;
        private TimeSpan m_tsSecondsCounter = TimeSpan.Zero;
        private Timer m_timerGC0 = new Timer();
        private WeakReference m_wrGC0 = new WeakReference(new object());
        private Vector2 m_vPosition;
        private float m_fTextHeight;
        private int m_iGC0Accumulated;
        private int m_iGC0Display;
        private float m_currentMemoryInKilobytes;

        public GCCounters(Game game, Vector2 vPosition, float fTextHeight) : base(game)
        {
            this.m_vPosition = vPosition;
            this.m_fTextHeight = fTextHeight;
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 vPosition = this.m_vPosition;
            // Red flags any collection noticed in the last second.
            Color color = (this.m_iGC0Display == 0) ? Color.White : Color.Red;
            this.m_pSpriteBatch.Begin();
            CTextManager.textManager.DrawStringAndInt(this.m_pSpriteBatch, eFonts.Miramonte_Bold, "GC0: ", this.m_iGC0Display, vPosition, color, this.m_fTextHeight, eAlignHoriz.Left, eAlignVert.Top);
            vPosition.Y += this.m_fTextHeight;
            CTextManager.textManager.DrawStringAndInt(this.m_pSpriteBatch, eFonts.Miramonte_Bold, "Mem(kb):", (int) this.m_currentMemoryInKilobytes, vPosition, Color.White, this.m_fTextHeight, eAlignHoriz.Left, eAlignVert.Top);
            this.m_pSpriteBatch.End();
        }

        protected override void LoadContent()
        {
            this.m_pSpriteBatch = new SpriteBatch(base.GraphicsDevice);
            base.LoadContent();
        }

        public override void Update(GameTime gameTime)
        {
            this.m_tsSecondsCounter += this.m_timerGC0.GetElapsed();
            this.m_timerGC0.Start();
            // At most one collection is counted per Update, even if several ran since the previous
            // one.
            if (!this.m_wrGC0.IsAlive)
            {
                this.m_wrGC0 = new WeakReference(new object());
                this.m_iGC0Accumulated++;
            }
            if (this.m_tsSecondsCounter > EvriVia.PureHelpers.HELPGENERIC.OneSecond)
            {
                this.m_tsSecondsCounter -= EvriVia.PureHelpers.HELPGENERIC.OneSecond;
                this.m_iGC0Display = this.m_iGC0Accumulated;
                this.m_iGC0Accumulated = 0;
            }
            // false asks GC.GetTotalMemory not to force a collection before measuring.
            this.m_currentMemoryInKilobytes = GC.GetTotalMemory(false) / 1024f;
        }
    }
}
