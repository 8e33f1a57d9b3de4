/*
 * Loads one sprite sheet set per part type and draws a character frame from them through
 * SpriteBatch or a caller-supplied delegate. LoadTextures must run before any drawing, because the
 * draw code indexes the static sheet-set array that it fills. DrawCharacter draws the frame's
 * parts in layers: legs, torso, head and feature parts through the filtering drawPart overload,
 * then face features placed relative to the head, then hands last. Both drawPart overloads end in
 * the second overload, which turns a part's location, scale, direction and flip into one sprite
 * draw.
 */
using System;
using EvriVia.HGPacking;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace CharLib
{
    public static class CharTextures
    {
        /// <summary>
        /// Indexed by (int)PartType and null until LoadTextures fills it.
        /// </summary>
        static SpriteSheetSet[] setSpriteSheetSet = null;
        static bool m_bLoaded = false;

        /// <summary>
        /// Shared scratch part that is overwritten for each face feature drawn, so its values only
        /// hold until the next feature is copied in.
        /// </summary>
        static Part tmpPart = new Part();
        /// <summary>
        /// Features are drawn in this order: eyes, then brows, then mouth.
        /// </summary>
        static readonly FeatureType[] FeatureTypeArray = new FeatureType[] { FeatureType.Eye, FeatureType.Brow, FeatureType.Mouth };


        //Variables
        //*******************************************************************************
        public static bool Loaded { get { return m_bLoaded; } }
        public static SpriteSheetSet[] SpriteSheetSets { get { return setSpriteSheetSet; } }
        //*******************************************************************************



        //Public methods
        //*******************************************************************************
        public static void LoadTextures(CustomContentManagerBase customContent, string[] szBasePaths)
        {
            // One set per PartType value below MAX, so szBasePaths and the CHARDATA per-type
            // arrays must have an entry for each of the five types, in enum order.
            setSpriteSheetSet = new SpriteSheetSet[(int)PartType.MAX];

            for (int i = 0; i < setSpriteSheetSet.Length; i++)
            {
                setSpriteSheetSet[i] = new SpriteSheetSet(customContent, szBasePaths[i],
                    CHARDATA.iSpriteSheetCount[i],
                    CHARDATA.ptSpriteSizes[i].X, CHARDATA.ptSpriteSizes[i].Y);
            }
            // Set only after every set has loaded; if a sheet fails to load, the exception leaves
            // Loaded false.
            m_bLoaded = true;
        }



        /// <summary>
        /// Takes the same arguments as SpriteBatch.Draw with a Vector2 scale, plus the batch
        /// itself, so a caller can replace the final draw call.
        /// </summary>
        public delegate void DrawDelegate(
            SpriteBatch spriteBatch,
            Texture2D texture,
            Vector2 position,
            Nullable<Rectangle> sourceRectangle,
            Color color,
            float rotation,
            Vector2 origin,
            Vector2 vScale,
            SpriteEffects effects,
            float layerDepth);



        /// <summary>
        /// Layer order gives the drawing order: hands are drawn after the face features and the
        /// head after the torso. featureIndexSets is indexed by (int)FeatureType; when it is null,
        /// no separate face features are drawn.
        /// </summary>
        public static void DrawCharacter(SpriteBatch spriteBatch,
            CharDef charDef, 
            Vector2 vCharLocation,
            float fScale,
            int iDirection,
            int iFrameIndex,
            bool bIsPreview,
            Color color, 
            float alpha, 
            Color selColor, 
            int iSelPart,
            DrawDelegate drawDelegate,
            FeatureIndexSet[] featureIndexSets)//Use for faces in Portrait Maker
        {
            Frame f = charDef.GetFrame(iFrameIndex);

            drawPart(spriteBatch, charDef, ref vCharLocation, fScale, iDirection, bIsPreview, ref color, alpha, ref selColor, iSelPart, drawDelegate, f, PartType.Legs);
            drawPart(spriteBatch, charDef, ref vCharLocation, fScale, iDirection, bIsPreview, ref color, alpha, ref selColor, iSelPart, drawDelegate, f, PartType.Torso);
            drawPart(spriteBatch, charDef, ref vCharLocation, fScale, iDirection, bIsPreview, ref color, alpha, ref selColor, iSelPart, drawDelegate, f, PartType.Head);

            drawPart(spriteBatch, charDef, ref vCharLocation, fScale, iDirection, bIsPreview, ref color, alpha, ref selColor, iSelPart, drawDelegate, f, PartType.Feature); //Obsolete... But still used in the CharEditor (featuresArray is null in PortraitMaker when drawing CharFrame)

            //Draw the features just after the head has been determined. Feature parts are stored in a special local array
            if (featureIndexSets != null)
            {
                Part headPart = null;
                int iHeadIndex = -1;

                // Gives the last head part in the frame and its index within the head ID range, or
                // null and -1 if the frame has no head.
                f.FindHeadPart(out headPart, out iHeadIndex);//Find the head's location and rotation
                if (headPart != null)
                {
                    // Feature layouts are stored per head sprite, so the head index picks which
                    // set of feature offsets to use.
                    FeatureFrame featureFrame = charDef.FeatureFrames[iHeadIndex];

                    for (int iFeature = 0; iFeature < FeatureTypeArray.Length; iFeature++)
                    {
                        int iFT = (int)FeatureTypeArray[iFeature];//FeatureType
                        // PartArrays is indexed by the FeatureType value, not by the loop
                        // position.
                        PartArray pa = featureFrame.PartArrays[iFT];

                        for (int iPart = 0; iPart < pa.Parts.Length; iPart++)
                        {
                            //Get part in new tmp Part
                            tmpPart.Copy(pa.Parts[iPart]);

                            //Calculate a new position
                            Vector2 vOriginalFeatureLocation = tmpPart.location;
                            Vector2 vNewLocation = tmpPart.location;

                            // Feature locations are offsets from the head's centre: they are
                            // scaled by the head scale first and then rotated by the head
                            // rotation, so features follow a stretched or tilted head.
                            vOriginalFeatureLocation.X *= headPart.scaling.X;
                            vOriginalFeatureLocation.Y *= headPart.scaling.Y;

                            float fCos = (float)Math.Cos(headPart.rotation);
                            float fSin = (float)Math.Sin(headPart.rotation);

                            // Standard 2D rotation; e.g. offset (10,0), head scaling (2,1) and
                            // rotation π/2 give (20,0), then cos 0 and sin 1 turn it into (0,20)
                            // before the head location is added.
                            vNewLocation.X = (vOriginalFeatureLocation.X * fCos) - (vOriginalFeatureLocation.Y * fSin);
                            vNewLocation.Y = (vOriginalFeatureLocation.X * fSin) + (vOriginalFeatureLocation.Y * fCos);

                            //Set the new position and rotation
                            tmpPart.location = vNewLocation + headPart.location;
                            tmpPart.rotation = headPart.rotation + tmpPart.rotation;
                            // Component-wise product, so a feature scaled (1,1) on a head scaled
                            // (2,0.5) is drawn at (2,0.5).
                            tmpPart.scaling *= headPart.scaling;


                            //Calculate the part index
                            int[] iIndices = featureIndexSets[iFT].iIndices;
                            // Indices repeat when a feature has more parts than chosen indices;
                            // e.g. 3 parts and 2 indices use iIndices[0], [1], [0]. An empty
                            // iIndices array makes the modulo throw DivideByZeroException.
                            tmpPart.idx = CHARDATA.iFeatureIDStartsGame[iFT] + iIndices[iPart % iIndices.Length];


                            //Draw it
                            drawPart(spriteBatch, charDef, tmpPart, vCharLocation, fScale, iDirection, color, alpha, drawDelegate);
                        }
                    }
                }
            }

            // Hands are drawn last so they cover the head and face features.
            drawPart(spriteBatch, charDef, ref vCharLocation, fScale, iDirection, bIsPreview, ref color, alpha, ref selColor, iSelPart, drawDelegate, f, PartType.Hand);
        }


        /// <summary>
        /// Walks every slot of the frame and draws only the slots whose idx is set and whose type
        /// matches pType. This is why DrawCharacter calls it once per layer. The slot position i is
        /// what selectedPart is compared against.
        /// </summary>
        static void drawPart(SpriteBatch spriteBatch, CharDef charDef,
                ref Vector2 vCharLocation, float fCharScale,//Location and scale of character
                int iDirection, bool isPreview,
                ref Color color, float alpha, 
                ref Color selColor, int selectedPart,//Editor variables
                DrawDelegate drawDelegate,
                Frame f, PartType pType)
        {
            for (int i = 0; i < f.GetPartArray().Length; i++)
            {
                Part p = f.GetPart(i);

                if (p.idx > -1 && p.PartType == pType)
                {
                    Color colorTmp;

                    //Editor only: SelectedPart
                    if (!isPreview && selectedPart == i)
                    {
                        colorTmp = selColor;
                    }
                    else
                    {
                        colorTmp = color; //Game
                    }

                    // At full alpha, only IDs below iTopPartID are drawn here. Higher IDs are
                    // drawn only when the character is translucent.
                    if (p.idx < CHARDATA.iTopPartID || alpha < 1f)//Don't draw a feature part that has alpha of 1f (because this feature part (combined in an array for the head) will be overlayed later on)
                    {
                        if (p.PartType == PartType.Hand)
                        {
                            // Hands take the character's skin tint by multiplying colour channels;
                            // e.g. a white draw colour (1,1,1,1) times a skin colour
                            // (0.8,0.6,0.5,1) gives the skin colour itself.
                            colorTmp = new Color(colorTmp.ToVector4() * charDef.SkinColor.ToVector4());
                        }
                        drawPart(spriteBatch, charDef, p, vCharLocation, fCharScale, iDirection, colorTmp, alpha, drawDelegate);//Draw part
                    }
                }
            }
        }

        //Same as above (use for character location, tmp stuff, placeholders...)
        static void drawPart(SpriteBatch spriteBatch, CharDef charDef,
                Part p, Vector2 vCharLocation, float fCharScale, int iDirection, Color color, float alpha,
                DrawDelegate drawDelegate)
        {
            // The part's location is relative to the character, so it is scaled by the character
            // scale and offset by the character's screen location.
            float rot = p.rotation;
            Vector2 pos = p.location * fCharScale + vCharLocation;//Scale part properly at drawing
            Vector2 scale = p.scaling * fCharScale;

            // Facing left mirrors the part around the character's x position. For location.X 10,
            // scale 2 and character x 100, pos.X goes from 120 to 120 − 40 = 80, and the rotation
            // is negated to match.
            if (iDirection == 0)//Left
            {
                rot = -rot;
                pos.X = pos.X - ((p.location.X * fCharScale * 2));
            }

            int iPartType = (int)p.PartType;
            SpriteSheetSet sss = setSpriteSheetSet[iPartType];

            // The character chooses which sheet of this part type's set is used.
            int iSheetIndex = charDef.SheetIndices[iPartType];


            // Part IDs are global across types, so the type's first ID is subtracted to get the
            // index within that type's sheets.
            int iPartIndex = p.idx - CHARDATA.iIDStarts[iPartType];
            Rectangle rect = sss.GetSourceRect(iSheetIndex, iPartIndex);//Gets sheet index and source rectangle

            // An extra fixed scale factor per part type is applied on top of the part and
            // character scales.
            scale *= CHARDATA.fPartScalingAmounts[(int)p.PartType];

            Texture2D texture = sss.GetTexture(iSheetIndex);
            bool isTmpPreviewLeft = false;



            // A part is drawn unflipped when facing right without the flip flag, or when facing
            // left with it. Every other combination is flipped horizontally.
            if ((iDirection == 1 && p.flip == 0) ||
                (iDirection == 0 && p.flip == 1))
            {
                isTmpPreviewLeft = true;
            }
            /////////////////////////
            if (texture != null)
            {
                // Both paths draw rotated around the sprite's centre with layer depth 1. When the
                // sheet texture is null, nothing is drawn.
                if (drawDelegate != null)
                    drawDelegate(spriteBatch, texture,
                        pos, rect, color, rot, sss.OriginCenter, scale,
                        (isTmpPreviewLeft ? SpriteEffects.None : SpriteEffects.FlipHorizontally), 1f);
                else
                    spriteBatch.Draw(texture,
                        pos, rect, color, rot, sss.OriginCenter, scale,
                        (isTmpPreviewLeft ? SpriteEffects.None : SpriteEffects.FlipHorizontally), 1f);
            }
        }
        //*******************************
    }
}
