/*
 * Shows two per-second counts on screen: how many times Draw ran (FPS) and how many times Update
 * ran (PPS). Each counter adds one per call. Once its timer reports more than a second, the
 * counter publishes the count, clears it and calls Start on the timer for the next window, so the
 * shown values change about once a second. Text goes through the shared CTextManager, which must
 * be initialized and loaded first.
 */
namespace EvriVia.Graphics
{
    using EvriVia.PureHelpers;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public class FrameRateCounter : DrawableGameComponent
    {
        private SpriteBatch m_pSpriteBatch;
        private int m_iAccumulatedFrames;
        private Timer m_AccumulatedTimer = new Timer();
        private int m_iDisplayFrames;
        private int m_iPointsAccumulated;
        private int m_iPointsDisplay;
        private Timer m_PointsTimer = new Timer();
        private Vector2 m_vPosition;
        private float m_fTextHeight;

        /// <summary>
        /// vPosition and fTextHeight are in the logical units CTextManager expects.
        /// </summary>
        public FrameRateCounter(Game game, Vector2 vPosition, float fTextHeight) : base(game)
        {
            this.m_vPosition = vPosition;
            this.m_fTextHeight = fTextHeight;
        }

        protected override void LoadContent()
        {
            this.m_pSpriteBatch = new SpriteBatch(base.GraphicsDevice);
        }

        private void RecordAccumulatedFrame()
        {
            this.m_iAccumulatedFrames++;
            // The window can run a little over a second, since the check happens only when a frame
            // is drawn, and that frame's count is included.
            if (this.m_AccumulatedTimer.GetElapsed() > EvriVia.PureHelpers.HELPGENERIC.OneSecond)
            {
                this.m_AccumulatedTimer.Start();
                this.m_iDisplayFrames = this.m_iAccumulatedFrames;
                this.m_iAccumulatedFrames = 0;
            }
        }

        private void RecordPoint()
        {
            this.m_iPointsAccumulated++;
            if (this.m_PointsTimer.GetElapsed() > EvriVia.PureHelpers.HELPGENERIC.OneSecond)
            {
                this.m_PointsTimer.Start();
                this.m_iPointsDisplay = this.m_iPointsAccumulated;
                this.m_iPointsAccumulated = 0;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            Vector2 vPosition = this.m_vPosition;
            this.RecordAccumulatedFrame();
            // DrawStringAndInt leaves Begin and End to its caller, so this component wraps both
            // lines in its own batch; the second line sits one text height below the first.
            this.m_pSpriteBatch.Begin();
            CTextManager.textManager.DrawStringAndInt(this.m_pSpriteBatch, eFonts.Miramonte_Bold, "PPS: ", this.m_iPointsDisplay, vPosition, Color.White, this.m_fTextHeight, eAlignHoriz.Left, eAlignVert.Top);
            vPosition.Y += this.m_fTextHeight;
            CTextManager.textManager.DrawStringAndInt(this.m_pSpriteBatch, eFonts.Miramonte_Bold, "FPS: ", this.m_iDisplayFrames, vPosition, Color.White, this.m_fTextHeight, eAlignHoriz.Left, eAlignVert.Top);
            this.m_pSpriteBatch.End();
        }

        public override void Update(GameTime gameTime)
        {
            this.RecordPoint();
        }
    }
}
