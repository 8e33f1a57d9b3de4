using System.Collections.Generic;
using EvriVia.HGPacking;
using EvriVia.PureHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Linq;
using System.Linq;


namespace CharLib
{
    public struct SpriteSheet
    {
        public Texture2D Sheet;
        public int[] iMappings;

        /// <summary>Returns sorted part index (from unsorted sheet)</summary>
        public int MapPartIndex(int iIndex)
        {
            // Maps a name-sorted index to a grid cell; unmapped entries hold -1.
            return iMappings[iIndex];
        }


        public int NumMappings
        {
            get { return iMappings.Length; }
        }
    }
    public class SpriteSheetSet
    {
        readonly SpriteSheet[] sSheets;

        readonly int iSheetWidth;//Pixels
        readonly int iSheetHeight;

        readonly int iSpritesPerRow;
        readonly int iSpritesPerColumn;

        readonly int iSpriteWidth;//Pixels
        readonly int iSpriteHeight;

        readonly Vector2 vOriginCenter;
        readonly Vector2 vPartSize;

        //constructor
        public SpriteSheetSet(CustomContentManagerBase customContent, string szBasePath, int iNumSheets, int iSpriteWidth, int iSpriteHeight)
        {
            // Sheet files are numbered from 1, e.g. base path "x" loads "x1", "x2"...
            sSheets = new SpriteSheet[iNumSheets];

            //Load textures and mappings
            for (int i = 0; i < iNumSheets; i++)
            {
                sSheets[i].Sheet = customContent.Load<Texture2D>(szBasePath + (i + 1));//File names start at 1, with no leading zero

                if (i == 0)
                {
                    // Grid size is taken from the first sheet only; all sheets are assumed the
                    // same size.
                    iSheetWidth = sSheets[i].Sheet.Width;
                    iSheetHeight = sSheets[i].Sheet.Height;
                }
            }


            //Save sprite sheet data (how many parts per sprite sheet, how many pixels per part)
            this.iSpriteWidth = iSpriteWidth;
            this.iSpriteHeight = iSpriteHeight;

            // Integer division drops partial cells, e.g. a 1000 px wide sheet with 128 px sprites
            // gives 7 per row.
            this.iSpritesPerRow = iSheetWidth / this.iSpriteWidth;
            this.iSpritesPerColumn = iSheetHeight / this.iSpriteHeight;

            vPartSize = new Vector2(iSpriteWidth, iSpriteHeight);
            vOriginCenter = vPartSize / 2f;


            //Load mapping

            //NEW (XML version)
            loadXMLMapping(customContent, szBasePath, iNumSheets);
        }

        //Helper func for part map
        //*******************************
        int IndexOf(List<string> list, string obj)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == obj) return i;
            }
            return -1;
        }
        //*******************************

        void loadXMLMapping(CustomContentManagerBase customContent, string szBasePath, int iNumSheets)
        {
            //Create mappings for every sheet
            for (int isheet = 0; isheet < iNumSheets; isheet++)
            {
                string szFileName = "data/tex/chara/" + szBasePath + (isheet + 1) + ".txt";

                List<string> sDataRead = customContent.ReadAllLinesFromFile(szFileName);
                List<string> sPartNames = new List<string>();

                //Gather all names (for counting purposes later on)
                for (int j = 0; j < sDataRead.Count; j++)
                {
                    // Lines that are blank or start with ';' are skipped.
                    string szLine = sDataRead[j].Trim();
                    if (!HELPGENERIC.IsEmptyOrNull(szLine) && szLine[0] != ';')
                    {
                        //Header π\Game/Face0013.png // Comments π\Sprites/Head/001.png NS Normal smile
                        string[] szSplit = szLine.Split(new char[] { '\\' });
                        // Keeps the text between the first backslash and the following dot; a line
                        // without a backslash throws.
                        szSplit = szSplit[1].Split(new char[] { '.' });

                        // Line order defines the sorted index each name maps to.
                        sPartNames.Add(szSplit[0]);
                    }
                }

                //XML part mapping
                //******************************************************
                szFileName = "data/tex/chara/" + szBasePath + (isheet + 1) + ".xml";
                XElement xmlData = customContent.LoadXElementFromXMLFile(szFileName);

                IEnumerable<XElement> listParts = xmlData
                    .Elements("Parts")
                        .Elements("Part");

                int iNumParts = listParts.Count();
                // The mapping size follows the XML part count, not the text file's line count.
                sSheets[isheet].iMappings = new int[iNumParts];

                for (int i = 0; i < sSheets[isheet].iMappings.Length; i++)
                {
                    sSheets[isheet].iMappings[i] = -1;//Fill with -1
                }

                // ElementAt on a lazy sequence rescans from the start each time, so this loop is
                // quadratic in part count.
                for (int i = 0; i < listParts.Count(); i++)
                {
                    XElement p = listParts.ElementAt(i);

                    string szPartName = HELPXML.GetString(p, "Name", true);
                    string szCords = HELPXML.GetString(p, "CordsInSheetInPixels", true);

                    string[] szCordSplit = szCords.Split(new char[] { ' ' }, System.StringSplitOptions.RemoveEmptyEntries);


                    // A name missing from the text file gives -1, and the assignment below then
                    // throws.
                    int iSortedPartIndex = IndexOf(sPartNames, szPartName);

                    int[] cCoords = new int[4];
                    for (int iCoord = 0; iCoord < 4; iCoord++)
                    {
                        // Values that fail to parse stay 0.
                        HELPGENERIC.TryParseStringToInt(szCordSplit[iCoord], out cCoords[iCoord]);
                    }


                    Rectangle rect = new Rectangle(cCoords[0], cCoords[1], cCoords[2], cCoords[3]);

                    // Only the top-left corner matters; width and height are ignored.
                    int iUnsortedPartIndex = getPartIndex(rect);

                    sSheets[isheet].iMappings[iSortedPartIndex] = iUnsortedPartIndex;
                }
            }
        }



        int getPartIndex(Rectangle rect)
        {
            //Converts a rectangle into a square based coordinate value
            int xCell = rect.Left / iSpriteWidth;
            int yCell = rect.Top / iSpriteHeight;

            // Row-major cell number, e.g. cell (2,1) with 7 per row gives 9.
            return (yCell * iSpritesPerRow) + xCell;
        }




        /// <summary>Returns the unsorted and re-mapped part of a sprite sheet</summary>
        public Rectangle GetSourceRect(int iSheetIndex, int iPartIndex)
        {
            //NEW: Do NOT calculate anything as we have sorted all elements abc (and num parts are for now different per sprite sheet)
            //NEW: Remapped to accomodate for the 323 parts
            int iMappedIndex = sSheets[iSheetIndex].MapPartIndex(iPartIndex);
            // Inverse of getPartIndex, e.g. cell 9 with 7 per row and 128 px sprites gives
            // (256,128).
            return new Rectangle()
            {
                X = (iMappedIndex % iSpritesPerRow) * iSpriteWidth,
                Y = (iMappedIndex / iSpritesPerRow) * iSpriteHeight,
                Width = iSpriteWidth,
                Height = iSpriteHeight,
            };
        }

        public Texture2D GetTexture(int iSheetIndex)
        {
            return sSheets[iSheetIndex].Sheet;
        }


        public int NumSheets { get { return sSheets.Length; } }
        public int SpritesPerRow { get { return iSpritesPerRow; } }
        public int SpritesPerColumn { get { return iSpritesPerColumn; } }
        public int MaxPossibleSpritesPerSheet { get { return iSpritesPerRow * iSpritesPerColumn; } }

        /// <summary>Returns the number of sprites per specified sheet index (to the end of each file)</summary>
        public int GetNumValidSprites(int iSheetIndex)
        {
            return sSheets[iSheetIndex].iMappings.Length;
        }

        public Vector2 SpriteSize { get { return vPartSize; } }
        public Vector2 OriginCenter { get { return vOriginCenter; } }
    }
}
