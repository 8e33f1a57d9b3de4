/*
 * A popup screen built from an XML layout. LoadContent reads the file, through the custom content
 * manager when one is supplied, and LoadFromXML turns each TEXTITEM and BITMAPITEM element into an
 * entry in one of two lists, loading each bitmap's texture right away. Draw paints all bitmaps,
 * then all text items over them, fading with the screen transition. A text item's whole text is
 * swapped for a value registered with SetPlaceholder when that text matches a placeholder key. Any
 * tap, menu select or menu cancel closes the screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

using System.Xml.Linq;

using EvriVia.HGPacking;
using EvriVia.PureHelpers;
using EvriVia.Graphics;

using Timer = EvriVia.PureHelpers.Timer;

namespace EvriVia.Menu
{
    public class DisplayXMLScreen : GameScreen
    {
        /// <summary>
        /// Filled by LoadFromXML in document order; both lists stay null until LoadContent runs, so
        /// Draw needs LoadContent to have run first.
        /// </summary>
        protected List<TEXTITEM> m_TextItemList;
        protected List<BITMAPITEM> m_BitMapItemList;

        protected string m_szXMLFile;

        protected INFOGLYPHS m_InfoGlyphs;

        /// <summary>
        /// Keys compare ordinally ignoring case, so 'Score' and 'SCORE' name the same placeholder;
        /// Draw looks up each text item's full text here.
        /// </summary>
        protected Dictionary<string, string> m_PlaceholderDictionary;

        private object m_Tag;
        public DisplayXMLScreen(string szXMLFile)
        {
            m_szXMLFile = szXMLFile;

            // With a nonzero off time such as this 0.2 s, ExitScreen starts a fade-off rather than
            // removing the screen at once.
            IsPopup = true;

            TransitionOnTime = TimeSpan.FromSeconds(0.2);
            TransitionOffTime = TimeSpan.FromSeconds(0.2);

            m_PlaceholderDictionary = new Dictionary<string,string>(StringComparer.OrdinalIgnoreCase);
        }

        public object Tag
        {
            get { return m_Tag; }
            set { m_Tag = value; }
        }

        /// <summary>
        /// Goes through the base InfoGlyphs setter, which wraps the value in a one-element array
        /// and ignores null. The glyphs are read only at draw time, so this can be called before or
        /// after loading.
        /// </summary>
        public void SetInfoGlyphs(INFOGLYPHS InfoGlyphs)
        {
            this.InfoGlyphs = InfoGlyphs;
        }

        /// <summary>
        /// A later call with the same key overwrites the value. The key must match a text item's
        /// entire text: a text item whose text is 'SCORE' is drawn as the value set for 'score'.
        /// </summary>
        public void SetPlaceholder(string szPlaceholder, string szValue)
        {
            m_PlaceholderDictionary[ szPlaceholder.ToLower() ] = szValue;
        }

        /// <summary>
        /// A CustomContentManagerBase resolves the path its own way; any other manager falls back
        /// to XElement.Load on the path as given.
        /// </summary>
        public override void LoadContent(ContentManager Content)
        {
            XElement xmlDoc = null;
            if (Content is CustomContentManagerBase)
            {
                xmlDoc = ((CustomContentManagerBase)Content).LoadXElementFromXMLFile(m_szXMLFile);
            }
            else
            {
                xmlDoc = XElement.Load(m_szXMLFile);
            }

            LoadFromXML(Content, xmlDoc);
        }

        /// <summary>
        /// Rebuilds both lists from scratch, so loading again drops earlier items. Only direct
        /// children named TEXTITEM and BITMAPITEM are read; other elements are ignored.
        /// </summary>
        private void LoadFromXML(ContentManager Content, XElement e)
        {
            Timer timer = new Timer();
            
            m_TextItemList = new List<TEXTITEM>();
            m_BitMapItemList = new List<BITMAPITEM>();

            var TextItemList = from c in e.Elements("TEXTITEM") select c;
            foreach (XElement t in TextItemList)
            {
                TEXTITEM myTextItem = new TEXTITEM();

                string parse = (string)t.Element("alignHoriz");
                // Only left and center are recognised, in any letter case; any other value leaves
                // the item's default horizontal alignment.
                switch (parse.ToLower())
                {
                    case "left":
                        myTextItem.AlignHoriz = eAlignHoriz.Left;
                        break;
                    case "center":
                        myTextItem.AlignHoriz = eAlignHoriz.Center;
                        break;
                    default:
                        break;
                }

                parse = (string)t.Element("alignVert");
                // Only top and center change the vertical alignment; other values keep the
                // default.
                switch (parse.ToLower())
                {
                    case "top":
                        myTextItem.AlignVert = eAlignVert.Top;
                        break;
                    case "center":
                        myTextItem.AlignVert = eAlignVert.Center;
                        break;
                    default:
                        break;
                }

                string szFont = (string)t.Element("font");
                // Compares the font name with each eFonts value from FONT_14 through FONT_18 using
                // HELPGENERIC.StringsAreIdenticalI; with no match the item keeps its default font.
                for (eFonts curFont = eFonts.FONT_14; curFont <= eFonts.FONT_18; curFont++)
                {
                    if (HELPGENERIC.StringsAreIdenticalI(szFont, curFont.ToString())) {
                        myTextItem.font = curFont;
                        break;
                    }
                }
                

                myTextItem.fHeight = (float)t.Element("height");
                myTextItem.szText = (string)t.Element("text");
                myTextItem.vPos.X = (float)t.Element("posX");
                myTextItem.vPos.Y = (float)t.Element("posY");

                m_TextItemList.Add(myTextItem);
            }

            var BitmapItemList = from c in e.Elements("BITMAPITEM") select c;

            foreach (XElement i in BitmapItemList)
            {
                BITMAPITEM myBitmapItem = new BITMAPITEM();

                myBitmapItem.szName = (string)i.Element("texname");
                myBitmapItem.fSize = (float)i.Element("size");
                myBitmapItem.vPos.X = (float)i.Element("posX");
                myBitmapItem.vPos.Y = (float)i.Element("posY");

                // The texname element doubles as the asset name for the same ContentManager, so
                // each texture is loaded once here and kept on the item for every draw.
                myBitmapItem.tex = Content.Load<Texture2D>(myBitmapItem.szName);

                string szDim = (string)i.Element("dim");
                // A dim of height or width picks which sprite helper Draw uses with fSize; any
                // other value leaves Dim unchanged, and Draw treats anything but Width as
                // height-based.
                switch (szDim.ToLower())
                {
                    case "height":
                        myBitmapItem.Dim = SizeDimension.Height;
                        break;
                    case "width":
                        myBitmapItem.Dim = SizeDimension.Width;
                        break;
                }

                m_BitMapItemList.Add(myBitmapItem);
            }
        }

        /// <summary>
        /// Any tap closes the screen before menu keys are checked. The base HandleInput is not
        /// called, so a BackButton set on this screen receives no taps.
        /// </summary>
        public override void HandleInput(InputState input)
        {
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
                ExitScreen();
			}
			else if (HELPMENUMAPPING.IsMenuCancel(input, null, null, ControllingPlayer, out playerIndex))
			{
                ExitScreen();
			}
        }

        public override void Update(GameTime gameTime, bool otherScreenHasFocus, bool coveredByOtherScreen)
        {
            base.Update(gameTime, otherScreenHasFocus, coveredByOtherScreen);
        }

        /// <summary>
        /// Virtual so a subclass can change how one item is drawn; Draw calls it once per text
        /// item, with any placeholder text already substituted and the fading colour.
        /// </summary>
        public virtual void DrawTextItem(SpriteBatch spriteBatch, TEXTITEM ti, Color c)
        {
            CTextManager.textManager.DrawString(spriteBatch,
                ti.font, ti.szText, ti.vPos,
                c,
                ti.fHeight, ti.AlignHoriz,
                ti.AlignVert, false);
        }

        public override void Draw(SpriteBatch spriteBatch)
        {
            // Dims whatever lies under this popup in step with TransitionAlpha.
            ScreenManager.FadeBackBufferToBlack(((TransitionAlpha * 3) / 3));

            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied);

            // Bitmaps go first so the text is drawn over them.
            foreach (BITMAPITEM bi in m_BitMapItemList)
            {
                if (bi.Dim == SizeDimension.Width)
                {
                    HELPSPRITE.DrawSpriteW(spriteBatch, bi.tex, bi.fSize, bi.vPos, 0, SpriteEffects.None, ColorWithMenuAlpha(Color.White));
                }
                else
                {
                    HELPSPRITE.DrawSpriteH(spriteBatch, bi.tex, bi.fSize, bi.vPos, 0, SpriteEffects.None, ColorWithMenuAlpha(Color.White));
                }
            }

            foreach (TEXTITEM ti in m_TextItemList)
            {
                TEXTITEM ModifiedTextItem = ti;
                // The lookup uses the whole stored text, so a placeholder key inside a longer
                // string is not replaced.
                if (m_PlaceholderDictionary.ContainsKey(ti.szText))
                {
                    ModifiedTextItem.szText = m_PlaceholderDictionary[ti.szText];
                }
                DrawTextItem(spriteBatch, ModifiedTextItem, ColorWithMenuAlpha(Color.White));
            }

            spriteBatch.End();
            
            // The base opens its own batch after this one ends, so a scroller, tiled background,
            // back button or info glyphs land on top of this screen's content.
            base.Draw(spriteBatch);
        }
    }
}
