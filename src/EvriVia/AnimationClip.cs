using System;
using Microsoft.Xna.Framework.Graphics;

internal sealed class AnimationClip {
    private Texture2D m_spriteSheet;
    private int m_iFrames;
    private string m_createdBy;
    private int m_iFramesPerSecond;
    private TimeSpan m_clipLength;

    /// <summary>
    /// Defaults to 60 frames per second.
    /// </summary>
    public AnimationClip(Texture2D p_spriteSheet, int p_iFrames, string p_createdBy) : this(p_spriteSheet, p_iFrames, GetDefaultFramesPerSecond(), p_createdBy) {
    }

    public AnimationClip(Texture2D p_spriteSheet, int p_iFrames, int p_iFramesPerSecond, string p_createdBy) {
        m_spriteSheet = p_spriteSheet;
        m_iFrames = p_iFrames;
        m_createdBy = p_createdBy;
        m_iFramesPerSecond = p_iFramesPerSecond;
        // This is the length of the whole clip. For example, 8
        // frames at 16 fps give 5,000,000 ticks, which is half a second. A frame rate of zero
        // throws.
        m_clipLength = new TimeSpan(TimeSpan.TicksPerSecond * p_iFrames / m_iFramesPerSecond);
    }

    public TimeSpan GetClipLength() { return m_clipLength; }
    public int GetFramesPerSecond() { return m_iFramesPerSecond; }
    public Texture2D GetSpriteSheet() { return m_spriteSheet; }
    /// <summary>
    /// The rate the three-argument constructor uses.
    /// </summary>
    public static int GetDefaultFramesPerSecond() { return 60; }
}
