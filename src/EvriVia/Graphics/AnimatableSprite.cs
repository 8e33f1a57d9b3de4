using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace EvriVia.Graphics
{
    /// <summary>
    /// Plays one clip through the sheet's frames, read left to right, then top to bottom. Status
    /// goes NotStarted, Starting, Playing, then Ended. Play restarts the clip from any of these
    /// states.
    /// </summary>
    public class AnimatableSprite : IDrawFunctions
    {
        /// <summary>
        /// User is expected to provide a texture to use as the sprite sheet
        /// </summary>
        /// <param name="p_spriteSheet">Sprite sheet to use</param>
        /// <param name="p_ptSpriteSize">Size of one sprite within the sprite sheet (dimensions of all sprites must be uniform)</param>
        /// <param name="p_iNumSprites">Number of sprites contained within sprite sheet</param>
        /// <param name="p_iFramesPerSecond">Number of frames per second</param>
        public AnimatableSprite(Texture2D p_spriteSheet, Point p_ptSpriteSize, int p_iNumSprites, int p_iFramesPerSecond)
        {
            m_bNeverPlayed = true;
            m_ptSpriteSize = p_ptSpriteSize;
            m_iNumSprites = p_iNumSprites;
            m_spriteAnimation = new AnimationClip(p_spriteSheet,
                p_iNumSprites, p_iFramesPerSecond, StringLookup.GetString(-1747054303));
            m_status = SpriteAnimationStatus.NotStarted;
            // Integer division ignores leftover pixels past the last full sprite: a 100-pixel-wide
            // sheet with 32-pixel sprites gives 3 columns. A sheet narrower than one sprite gives
            // 0, and GetSourceRect then divides by zero.
            m_iSpritesWide = p_spriteSheet.Width / p_ptSpriteSize.X;
            m_iSpritesTall = p_spriteSheet.Height / p_ptSpriteSize.Y;
        }

        /// <summary>
        /// User is expected to provide a texture to use as the sprite sheet
        /// </summary>
        /// <param name="p_spriteSheet">Sprite sheet to use</param>
        /// <param name="p_ptSpriteSize">Size of one sprite within the sprite sheet (dimensions of all sprites must be uniform)</param>
        /// <param name="p_iNumSprites">Number of sprites contained within sprite sheet</param>
        /// <remarks>Uses the DefaultFramesPerSecond static value as frame rate</remarks>
        public AnimatableSprite(Texture2D p_spriteSheet, Point p_ptSpriteSize, int p_iNumSprites)
            : this(p_spriteSheet, p_ptSpriteSize, p_iNumSprites, DefaultFramesPerSecond)
        {
        }

        /// <summary>
        /// User is expected to provide a texture to use as the sprite sheet
        /// </summary>
        /// <param name="p_spriteSheet">Sprite sheet to use</param>
        /// <param name="iSpriteWidth">Width of one sprite within the sprite sheet (dimensions of all sprites must be uniform)</param>
        /// <param name="iSpriteHeight">Height of one sprite within the sprite sheet (dimensions of all sprites must be uniform)</param>
        /// <param name="p_iNumSprites">Number of sprites contained within sprite sheet</param>
        /// <param name="p_iFramesPerSecond">Number of frames per second</param>
        public AnimatableSprite(Texture2D p_spriteSheet, int iSpriteWidth, int iSpriteHeight,
            int p_iNumSprites, int p_iFramesPerSecond)
            : this(p_spriteSheet, new Point(iSpriteWidth, iSpriteHeight), p_iNumSprites, p_iFramesPerSecond)
        {
        }

        /// <summary>
        /// User is expected to provide a texture to use as the sprite sheet
        /// </summary>
        /// <param name="p_spriteSheet">Sprite sheet to use</param>
        /// <param name="iSpriteWidth">Width of one sprite within the sprite sheet (dimensions of all sprites must be uniform)</param>
        /// <param name="iSpriteHeight">Height of one sprite within the sprite sheet (dimensions of all sprites must be uniform)</param>
        /// <param name="p_iNumSprites">Number of sprites contained within sprite sheet</param>
        /// <remarks>Uses the DefaultFramesPerSecond static value as frame rate</remarks>
        public AnimatableSprite(Texture2D p_spriteSheet, int iSpriteWidth, int iSpriteHeight,
            int p_iNumSprites)
            : this(p_spriteSheet, new Point(iSpriteWidth, iSpriteHeight), p_iNumSprites)
        {
        }

        /// <summary>
        /// No frame rate is passed here, so the sprite runs at DefaultFramesPerSecond even when the
        /// descriptor holds another rate. The descriptor's own CreateAnimatableSprite keeps its
        /// rate.
        /// </summary>
        public static AnimatableSprite CreateAnimatableSprite(AnimatableSpriteDescriptor asd)
        {
            return new AnimatableSprite(asd.Tex, asd.Width, asd.Height, asd.Frames);
        }

        public SpriteAnimationStatus Status { get { return m_status; } }

        /// <summary>
        /// Always rewinds to the first frame, even while already playing. Time only starts counting
        /// on the second Update after this call.
        /// </summary>
        public void Play(bool bLooping)
        {
            m_bLooping = bLooping;
            SetSpriteAnimation(m_spriteAnimation);
            m_status = SpriteAnimationStatus.Starting;
        }

        /// <summary>
        /// The current position is kept, so drawing still shows the frame it stopped on. Update no
        /// longer moves it.
        /// </summary>
        public void Stop()
        {
            m_status = SpriteAnimationStatus.Ended;
        }

        public void Update(TimeSpan tsElasped)
        {
            switch (m_status)
            {
                // The elapsed time passed to this first Update is dropped, so a long gap before
                // Play does not skip frames.
                case SpriteAnimationStatus.Starting:
                    m_posTimeInClip = TimeSpan.Zero;
                    m_status = SpriteAnimationStatus.Playing;
                    break;

                case SpriteAnimationStatus.Playing:
                    {
                        // Holds the position within the whole clip, not within one frame.
                        // GetSourceRect turns it into a frame index.
                        m_posTimeInClip += tsElasped;
                        if (m_posTimeInClip >= m_spriteAnimation.GetClipLength())
                        {
                            if (m_bLooping == false)
                            {
                                // Stopping one tick short of the end keeps the index on the last
                                // frame. If GetClipLength() is 0.5 s at 16 fps, 4,999,999 ticks
                                // give index 7. The full 5,000,000 ticks would give 8, one past an
                                // 8-frame clip.
                                m_posTimeInClip = m_spriteAnimation.GetClipLength() - TimeSpan.FromTicks(1); // stick on last frame.
                                    // so it doesn't roll all the way around again.
                                m_status = SpriteAnimationStatus.Ended;
                            }
                            else
                            {
                                // Subtracting in a loop brings a large step, such as one after a
                                // stall, back inside the clip. GetClipLength() must be above
                                // zero, or this loop never ends.
                                do
                                {
                                    m_posTimeInClip -= m_spriteAnimation.GetClipLength();
                                } while (m_posTimeInClip >= m_spriteAnimation.GetClipLength());
                            }
                        }
                    }
                    break;

                case SpriteAnimationStatus.NotStarted:
                case SpriteAnimationStatus.Ended:
                default:
                    // do nothing
                    break;
            }
        }

        /// <summary>
        /// The index is not checked against the sprite count. It stays in range only while Update
        /// keeps the position below the clip length. Example: index 5 on a sheet 4 sprites wide,
        /// with 32×32 sprites, gives column 1 and row 1, so the rectangle starts at (32, 32).
        /// </summary>
        private Rectangle GetSourceRect()
        {
            // Frame index is position ticks × fps ÷ ticks per second, truncated. Multiplying first
            // keeps the fraction of a second that dividing first would lose.
            long lFrameIndex = m_posTimeInClip.Ticks
                * m_spriteAnimation.GetFramesPerSecond() / TimeSpan.TicksPerSecond;
            Rectangle rec = new Rectangle();
            rec.X = (int)lFrameIndex % m_iSpritesWide;
            rec.Y = (int)lFrameIndex / m_iSpritesWide;
            rec.X *= m_ptSpriteSize.X;
            rec.Y *= m_ptSpriteSize.Y;
            rec.Width = m_ptSpriteSize.X;
            rec.Height = m_ptSpriteSize.Y;

            return rec;
        }

        /// <summary>
        /// Every draw overload takes its source rectangle from the position at the moment of the
        /// call. Drawing before playback has advanced shows frame 0.
        /// </summary>
        public void DrawW(SpriteBatch spriteBatch,
            float fWidth, Vector2 vPos, float fAngle, SpriteEffects Effects, Color Color)
        {
            HELPSPRITE.DrawSpriteW(spriteBatch, m_spriteAnimation.GetSpriteSheet(),
                GetSourceRect(), fWidth, vPos, fAngle, Effects, Color);
        }

        public void DrawH(SpriteBatch spriteBatch,
            float fHeight, Vector2 vPos, float fAngle, SpriteEffects Effects, Color Color)
        {
            HELPSPRITE.DrawSpriteH(spriteBatch, m_spriteAnimation.GetSpriteSheet(),
                GetSourceRect(), fHeight, vPos, fAngle, Effects, Color);
        }

        public void Draw(SpriteBatch spriteBatch,
            Vector2 vUpperLeft, Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color)
        {
            HELPSPRITE.DrawSprite(spriteBatch, m_spriteAnimation.GetSpriteSheet(),
                GetSourceRect(), vUpperLeft, vSize, fAngle, Effects, Color);
        }

        public void Draw(SpriteBatch spriteBatch,
            EvriVia.Helpers.FloatRect fr, float fAngle, SpriteEffects Effects, Color Color)
        {
            HELPSPRITE.DrawSprite(spriteBatch, m_spriteAnimation.GetSpriteSheet(),
                GetSourceRect(), fr.UpperLeft, fr.Size, fAngle, Effects, Color);
        }

        public void DrawCenter(SpriteBatch spriteBatch,
            Vector2 vCenter, Vector2 vSize, float fAngle, SpriteEffects Effects, Color Color)
        {
            HELPSPRITE.DrawSpriteCenter(spriteBatch, m_spriteAnimation.GetSpriteSheet(),
                GetSourceRect(), vCenter, vSize, fAngle, Effects, Color);
        }

        /// <summary>
        /// Resets the position, so passing the current clip restarts it.
        /// </summary>
        private void SetSpriteAnimation(AnimationClip anim)
        {
            m_spriteAnimation = anim;
            m_posTimeInClip = TimeSpan.Zero;
        }

        /// <summary>
        /// Returns the default amount of frames per second
        /// </summary>
        public static int DefaultFramesPerSecond { get { return AnimationClip.GetDefaultFramesPerSecond(); } }

        // members
        bool m_bNeverPlayed;
        AnimationClip m_spriteAnimation;
        TimeSpan m_posTimeInClip;
        SpriteAnimationStatus m_status;
        Point m_ptSpriteSize; // this is the size of a single sprite in the sheet
        int m_iNumSprites; // how many sprites are in the sheet
        int m_iSpritesWide;
        int m_iSpritesTall;
        bool m_bLooping;
    }
}

namespace EvriVia.Graphics
{
    /// <summary>
    /// Holds sprite settings so that many AnimatableSprite instances can be built from one
    /// description. Each instance keeps its own playback position.
    /// </summary>
    public class AnimatableSpriteDescriptor
    {
        public AnimatableSpriteDescriptor(
            Texture2D p_tex,
            int p_iWidth,
            int p_iHeight,
            int p_iFrames)
            : this(p_tex, p_iWidth, p_iHeight, p_iFrames, DefaultFramesPerSecond) { }
        public AnimatableSpriteDescriptor(
            Texture2D p_tex,
            int p_iWidth,
            int p_iHeight,
            int p_iFrames,
            int p_iFPS)
        {
            m_tex = p_tex;
            m_iWidth = p_iWidth;
            m_iHeight = p_iHeight;
            m_iFrames = p_iFrames;
            m_iFPS = p_iFPS;
        }
        /// <summary>
        /// Unlike AnimatableSprite.CreateAnimatableSprite, this passes the stored frame rate on.
        /// </summary>
        public AnimatableSprite CreateAnimatableSprite() {
            return new AnimatableSprite(m_tex, m_iWidth, m_iHeight, m_iFrames, m_iFPS);
        }
        public Texture2D Tex { get { return m_tex; } }
        public int Width { get { return m_iWidth; } }
        public int Height { get { return m_iHeight; } }
        public int Frames { get { return m_iFrames; } }
        public static int DefaultFramesPerSecond { get { return AnimatableSprite.DefaultFramesPerSecond; } }
        //
        Texture2D m_tex;
        int m_iWidth;
        int m_iHeight;
        int m_iFrames;
        int m_iFPS; // Frames Per Second
    }
}

namespace EvriVia.Graphics
{
    public static class CreateTexture
    {
        /// <summary>
        /// Fills every pixel with one colour. SetData needs an array of exactly width × height
        /// entries. The caller owns the returned texture and disposes of it.
        /// </summary>
        public static Texture2D CreateTextureSolidColor(int iWidth, int iHeight, Color color)
        {
            int iSize = iWidth * iHeight;
            Color[] colors = new Color[iSize];
            for (int i = 0; i < iSize; i++)
            {
                colors[i] = color;
            }
            Texture2D tex = new Texture2D(AppServices.Device, iWidth, iHeight);
            tex.SetData<Color>(colors);
            return tex;
        }
    }

}
