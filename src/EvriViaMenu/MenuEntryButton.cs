/*
 * Describes a menu entry button as a background image, a selected image and an order value. Each
 * image is either an animated sprite descriptor or a plain texture, with a size and an offset.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Graphics;

namespace EvriVia.Menu
{
    public class MEB
    {
        public MEBImage mebImageBackground;
        public MEBImage mebImageSelected;

        public MEBOrder mebOrder;

        public float fMaxWidth;
        public float fMinWidth;

        /// <summary>
        /// Both images must be non-null, since their sizes are read here. The widths are the
        /// smaller and larger of the two image widths; for example, images 160 and 120 wide give a
        /// minimum of 120 and a maximum of 160.
        /// </summary>
        public MEB(MEBImage p_mebImageBackground, MEBImage p_mebImageSelected, MEBOrder p_mebOrder)
        {
            this.mebImageBackground = p_mebImageBackground;
            this.mebImageSelected = p_mebImageSelected;

            this.mebOrder = p_mebOrder;

            fMinWidth = MathHelper.Min(mebImageBackground.vSize.X, mebImageSelected.vSize.X);
            fMaxWidth = MathHelper.Max(mebImageBackground.vSize.X, mebImageSelected.vSize.X);
        }
    }

    public class MEBImage
    {
        /// <summary>
        /// True when animatableSpriteDescriptor is the image and tex is null; false for a texture,
        /// with the descriptor null. Each constructor sets the three together.
        /// </summary>
        public bool bSpriteOrTexture;
        public AnimatableSpriteDescriptor animatableSpriteDescriptor;
        public Texture2D tex;

        public MEBSizeType mebSizeType;

        public Vector2 vSize;
        public Vector2 vOffset;

        /// <summary>
        /// Neither constructor sets this, so it keeps its default until assigned.
        /// </summary>
        public TransitionFunction transitionFunction;

        public MEBImage(AnimatableSpriteDescriptor p_asd, MEBSizeType p_mebsizetype,
                        Vector2 p_vSize,
                        Vector2 p_vOffset)
        {
            this.animatableSpriteDescriptor = p_asd;
            this.mebSizeType = p_mebsizetype;

            this.vSize = p_vSize;
            this.vOffset = p_vOffset;
            this.tex = null;
            this.bSpriteOrTexture = true;
        }

        public MEBImage(Texture2D p_tex, MEBSizeType p_mebsize,
                        Vector2 p_vSize, Vector2 p_vOffset)
        {
            this.tex = p_tex;
            this.mebSizeType = p_mebsize;
            this.vSize = p_vSize;
            this.vOffset = p_vOffset;
            this.animatableSpriteDescriptor = null;
            this.bSpriteOrTexture = false;
        }
    }
}
