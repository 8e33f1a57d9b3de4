/*
 * Draws a three-layer progress bar: a static background, a dynamic fill texture cropped to the
 * current progress, and an optional indicator sprite at the fill's moving edge. Construction loads
 * the textures and records the dynamic texture's pixel size. One of the SetBG methods must then
 * place the background before Draw is called. The indicator size setters are optional. Each Draw
 * turns CurrentProgress (0–100) into a fill fraction and derives a source crop, a destination
 * rectangle and an indicator position from the chosen direction. It then draws the layers in the
 * configured order.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Vector2 = Microsoft.Xna.Framework.Vector2;
using EvriVia.Helpers;

namespace EvriVia.Graphics
{
    public class ProgressBar
    {
        readonly Texture2D _texStatic;
        readonly Texture2D _texDynamic;
        readonly Texture2D _texIndicator;
        /// <summary>
        /// Stays null until SetBGFloatRect, SetBGPosAndHeight or SetBGPosAndWidth runs. Draw reads
        /// _fr.Value, which throws InvalidOperationException while the nullable is empty.
        /// </summary>
        FloatRect? _fr = null;
        ProgressBarDirection _pbDirection;
        /// <summary>
        /// The default of (1, 1) maps progress 0–100 onto the full fill. Smaller values squeeze the
        /// fill range toward the middle, as traced in Draw.
        /// </summary>
        Vector2 _vecIndicatorRangeScale = new Vector2(1, 1);
        ProgressBarDrawOrder _pboDrawOrder;
        /// <summary>
        /// Gives the indicator its position on the axis the bar does not move along, such as Y for
        /// a Left or Right bar.
        /// </summary>
        Vector2 _vPosCenter;
        float _fBGHeight;
        float _fBGWidth;
        /// <summary>
        /// Stays 0 until SetIndicatorWidth or SetIndicatorHeight runs. Draw passes only this
        /// height, not the width, when it draws the indicator.
        /// </summary>
        float _fIndicatorHeight;
        float _fIndicatorWidth;
        /// <summary>
        /// A percentage that is stored as given, without clamping. Draw divides it by 100, so 150
        /// gives a fraction of 1.5 before range scaling.
        /// </summary>
        float _fProgress;

        //sourcerect of the dynamic bitmap
        Rectangle _dynamicSourceRect = new Rectangle();
        //destrect of the dynamic bitmap
        FloatRect _frDynamicDestRect = new FloatRect();
        //vector of the location of the indicator
        Vector2 _vIndicatorLocation = new Vector2();
        //pixel size of the dynamic bitmap, which Draw crops
        Point _ptDynamicSize;

        /// <summary>
        /// All Direct XNA versions to determine texture size
        /// </summary>
        /// <param name="texStatic"></param>
        /// <param name="texDynamic"></param>
        /// <param name="texIndicator"></param>
        public ProgressBar(Texture2D texStatic, Texture2D texDynamic, Texture2D texIndicator)
        {
            _texStatic = texStatic;
            _texDynamic = texDynamic;
            _texIndicator = texIndicator;
            Init();
        }

        /// <summary>
        /// A null asset name leaves that texture null. Draw skips a null dynamic or indicator
        /// texture but always draws the static one. Init also reads the static texture's size
        /// whenever a dynamic texture is present.
        /// </summary>
        public ProgressBar(string szTexStatic, string szTexDynamic, string szTexIndicator, ContentManager Content)
        {
            if (szTexStatic != null)
                _texStatic = Content.Load<Texture2D>(szTexStatic);
            if (szTexDynamic != null)
                _texDynamic = Content.Load<Texture2D>(szTexDynamic);
            if (szTexIndicator != null)
                _texIndicator = Content.Load<Texture2D>(szTexIndicator);
            Init();
        }

        public float CurrentProgress
        {
            get { return _fProgress; }
            set { _fProgress = value; }
        }

        /// <summary>
        /// Copies the rectangle through FloatRect's copy constructor and caches its center, height
        /// and width for Draw and the indicator position.
        /// </summary>
        public void SetBGFloatRect(FloatRect floatRect)
        {
            _fr = new FloatRect(floatRect);
            _vPosCenter = _fr.Value.Center;
            _fBGHeight = _fr.Value.Height;
            _fBGWidth = _fr.Value.Width;
        }

        /// <summary>
        /// Define the position and height of the background. Will use the Static texture to size the width.
        /// </summary>
        /// <param name="vCenter"></param>
        /// <param name="fHeight"></param>
        public void SetBGPosAndHeight(Vector2 vCenter, float fHeight)
        {
            // Asks VirtualScreen for the width that matches this height for the static texture,
            // then rebuilds _fr from the center and size so the cached fields and the rectangle
            // agree.
            _fBGWidth = VirtualScreen.Screen.BitmapWidthFromHeight(_texStatic, fHeight);
            _fBGHeight = fHeight;
            _vPosCenter = vCenter;
            _fr = new FloatRect(_vPosCenter, _fBGWidth, _fBGHeight);
        }


        public void SetBGPosAndWidth(Vector2 vCenter, float fWidth)
        {
            _fBGWidth = fWidth;
            _fBGHeight = VirtualScreen.Screen.BitmapHeightFromWidth(_texStatic, fWidth);
            _vPosCenter = vCenter;
            _fr = new FloatRect(_vPosCenter, _fBGWidth, _fBGHeight);
        }

        /// <summary>
        /// Must be called separate, only if the width is needed to be defined independently from the actual progressbar
        /// </summary>
        /// <param name="fWidth"></param>
        public void SetIndicatorWidth(float fWidth)
        {
            // The indicator is sized separately from the background. Both setters store width and
            // height, but Draw only uses the height.
            _fIndicatorWidth = fWidth;
            _fIndicatorHeight = VirtualScreen.Screen.BitmapHeightFromWidth(_texIndicator, fWidth);
        }

        /// <summary>
        /// Must be called separate, only if the height is needed to be defined independently from the actual progressbar
        /// </summary>
        /// <param name="fHeight"></param>
        public void SetIndicatorHeight(float fHeight)
        {
            _fIndicatorHeight = fHeight;
            _fIndicatorWidth = VirtualScreen.Screen.BitmapWidthFromHeight(_texIndicator, fHeight);
        }

        public ProgressBarDirection Direction
        {
            get { return _pbDirection;}
            set { _pbDirection = value;}
        }

        /// <summary>
        /// Internal accessors. The order only decides whether the static texture is drawn under or
        /// over the fill.
        /// </summary>
        internal ProgressBarDrawOrder GetDrawOrder()
        {
            return _pboDrawOrder;
        }

        internal void SetDrawOrder(ProgressBarDrawOrder drawOrder)
        {
            _pboDrawOrder = drawOrder;
        }

        /// <summary>
        /// X applies to Left and Right bars, and Y to Up and Down bars. Unspecified uses neither.
        /// </summary>
        public Vector2 IndicatorRangeScale
        {
            get { return _vecIndicatorRangeScale; }
            set { _vecIndicatorRangeScale = value; }
        }
        public void Draw(SpriteBatch spriteBatch, Color color)
        {
            FloatRect frBackground = _fr.Value;

            // Converts the percentage to a fraction. For example, 40 becomes 0.4.
            float fLittleProgress = _fProgress/100f;
            float scale = 0;
            // Picks the scale component along the bar's axis. Unspecified leaves scale at 0.
            switch (_pbDirection)
            {
                case ProgressBarDirection.Left:
                case ProgressBarDirection.Right:
                    scale = _vecIndicatorRangeScale.X;
                    break;
                case ProgressBarDirection.Up:
                case ProgressBarDirection.Down:
                    scale = _vecIndicatorRangeScale.Y;
                    break;
                case ProgressBarDirection.Unspecified:
                    break;
            }
            // The fraction is remapped into the scaled range. Example: scale 0.8 turns progress 0,
            // 50 and 100 into 0.1, 0.5 and 0.9. With Unspecified, scale stays 0, so fFill is always
            // 0.5.
            float fFill = scale * fLittleProgress + (1-scale)/2;

            //calculate the sourcerect of the dynamic texture
            switch (_pbDirection)
            {
                case ProgressBarDirection.Left:
                    // The source crop uses the dynamic texture's own pixel size, which may differ
                    // from the static one. Left keeps the right-hand part, starting at (1-fFill) of
                    // the width.
                    _dynamicSourceRect.X = (int)((1-fFill) * _ptDynamicSize.X);
                    _dynamicSourceRect.Y = 0;
                    _dynamicSourceRect.Width = _ptDynamicSize.X - _dynamicSourceRect.X;
                    _dynamicSourceRect.Height = _ptDynamicSize.Y;
                    break;
                // Right keeps the left part of the dynamic texture, from X = 0 across fFill of its
                // width.
                case ProgressBarDirection.Right:
                    _dynamicSourceRect.X = 0;
                    _dynamicSourceRect.Y = 0;
                    // The int cast truncates. Example: fFill = 0.5 with a 101-pixel texture gives a
                    // 50-pixel crop.
                    _dynamicSourceRect.Width = (int)(fFill * _ptDynamicSize.X);
                    _dynamicSourceRect.Height = _ptDynamicSize.Y;
                    break;
                // Up keeps the bottom part. Example: a 64-pixel-high texture with fFill 0.25
                // starts the crop at Y 48 with a height of 16.
                case ProgressBarDirection.Up:
                    _dynamicSourceRect.X = 0;
                    _dynamicSourceRect.Y = (int)((1-fFill) * _ptDynamicSize.Y);
                    _dynamicSourceRect.Width = _ptDynamicSize.X;
                    _dynamicSourceRect.Height = _ptDynamicSize.Y - _dynamicSourceRect.Y;
                    break;
                // Down keeps the top part, from Y = 0 down to fFill of the height.
                case ProgressBarDirection.Down:
                    _dynamicSourceRect.X = 0;
                    _dynamicSourceRect.Y = 0;
                    _dynamicSourceRect.Width = _ptDynamicSize.X;
                    _dynamicSourceRect.Height = (int)(fFill * _ptDynamicSize.Y);
                    break;
                // Unspecified leaves the source rectangle as it was after the previous Draw. On a
                // new instance that is an empty rectangle.
                case ProgressBarDirection.Unspecified:
                    break;
                default:
                    break;
            }

            //calculate the destrect of the dynamic texture
            switch (_pbDirection)
            {
                case ProgressBarDirection.Left:
                    // A Left fill is anchored to the right edge and grows leftward by Width*fFill.
                    _frDynamicDestRect.X = frBackground.Right - frBackground.Width*fFill;
                    _frDynamicDestRect.Y = frBackground.Y;
                    _frDynamicDestRect.Width = frBackground.Width*fFill;
                    _frDynamicDestRect.Height = frBackground.Height;
                    break;
                // A Right fill is anchored to the left edge of the background and widens
                // rightward.
                case ProgressBarDirection.Right:
                    _frDynamicDestRect.X = frBackground.X;
                    _frDynamicDestRect.Y = frBackground.Y;
                    _frDynamicDestRect.Width = frBackground.Width*fFill;
                    _frDynamicDestRect.Height = frBackground.Height;
                    break;
                // An Up fill is anchored to the bottom edge. Example: background Y 100, height 50
                // and fFill 0.4 give Y 130 and height 20.
                case ProgressBarDirection.Up:
                    _frDynamicDestRect.X = frBackground.X;
                    _frDynamicDestRect.Y = frBackground.Bottom - frBackground.Height * fFill;
                    _frDynamicDestRect.Width = frBackground.Width;
                    _frDynamicDestRect.Height = frBackground.Height*fFill;
                    break;
                case ProgressBarDirection.Down:
                    _frDynamicDestRect.X = frBackground.X;
                    _frDynamicDestRect.Y = frBackground.Y;
                    _frDynamicDestRect.Width = frBackground.Width;
                    _frDynamicDestRect.Height = frBackground.Height*fFill;
                    break;
                case ProgressBarDirection.Unspecified:
                    break;
                default:
                    break;
            }

            // The indicator sits on the moving edge of the fill: the left edge for Left, the right
            // edge for Right, the top for Up and the bottom for Down. It is centred on the other
            // axis. Unspecified keeps the previous location.
            switch (_pbDirection)
            {
                case ProgressBarDirection.Left:
                    _vIndicatorLocation.X = _frDynamicDestRect.X;
                    _vIndicatorLocation.Y = _vPosCenter.Y;
                    break;
                case ProgressBarDirection.Right:
                    _vIndicatorLocation.X = _frDynamicDestRect.Right;
                    _vIndicatorLocation.Y = _vPosCenter.Y;
                    break;
                case ProgressBarDirection.Up:
                    _vIndicatorLocation.X = _vPosCenter.X;
                    _vIndicatorLocation.Y = _frDynamicDestRect.Y;
                    break;
                case ProgressBarDirection.Down:
                    _vIndicatorLocation.X = _vPosCenter.X;
                    _vIndicatorLocation.Y = _frDynamicDestRect.Bottom;
                    break;
                case ProgressBarDirection.Unspecified:
                    break;
                default:
                    break;
            }

            // StaticOnBottom draws the background first and the fill over it. The other order draws
            // the static texture over the fill.
            if(_pboDrawOrder == ProgressBarDrawOrder.StaticOnBottom)
            {
                // The background is stretched over the full background rectangle. The fill uses
                // the cropped source rectangle and the computed destination rectangle, so the fill
                // and the crop shrink together.
                HELPSPRITE.DrawSprite(spriteBatch, _texStatic,
                                                              frBackground,
                                                              0f,
                                                              SpriteEffects.None,
                                                              color);

                // Without a dynamic texture, only the background and the optional indicator are
                // drawn. _ptDynamicSize is then never set, which is harmless because it is only
                // used for this texture.
                if (_texDynamic != null)
                {
                    HELPSPRITE.DrawSprite(spriteBatch,
                                                                  _texDynamic,
                                                                  _dynamicSourceRect,
                                                                  _frDynamicDestRect.UpperLeft,
                                                                  _frDynamicDestRect.Size,
                                                                  0f,
                                                                  SpriteEffects.None,
                                                                  color);
                }

            }
            else
            {

                if (_texDynamic != null)
                {
                    HELPSPRITE.DrawSprite(spriteBatch,
                                                                  _texDynamic,
                                                                  _dynamicSourceRect,
                                                                  _frDynamicDestRect.UpperLeft,
                                                                  _frDynamicDestRect.Size,
                                                                  0f,
                                                                  SpriteEffects.None,
                                                                  color);
                }

                HELPSPRITE.DrawSprite(spriteBatch, _texStatic,
                                                              frBackground,
                                                              0f,
                                                              SpriteEffects.None,
                                                              color);
            }

            // The indicator is drawn last in both orders, so it is always on top of both bar
            // layers.
            if(_texIndicator != null)
            {
                HELPSPRITE.DrawSpriteH(spriteBatch,
                                                                   _texIndicator,
                                                                   _fIndicatorHeight,
                                                                   _vIndicatorLocation,
                                                                   0f,
                                                                   SpriteEffects.None,
                                                                   color);
            }
        }
        

        /// <summary>
        /// Generic number crunching during the Constructor so we don't have to do it during the Draw call.
        /// </summary>
        void Init()
        {

            // Records the dynamic texture's pixel size once, so Draw can crop it without querying
            // the texture each frame.
            if(_texDynamic != null)
            {
                int iStaticWidth,iDynamicWidth;
                iStaticWidth = _texStatic.Width;
                iDynamicWidth = _texDynamic.Width;

                int iStaticHeight, iDynamicHeight;
                iStaticHeight = _texStatic.Height;
                iDynamicHeight = _texDynamic.Height;
                _ptDynamicSize = new Point(iDynamicWidth, iDynamicHeight);
            }
        }
    }
}
