/*
 * Holds one character's editable animation data: fixed-size slot arrays of animations and frames,
 * a sprite sheet index per part type, and head-relative feature frames, together with a binary
 * save and load format for them. Editor commands move, rotate, scale, renumber and copy parts
 * inside frames, and reorder, insert or delete animations and frames while keeping keyframe frame
 * references in step. Write emits counts followed by only the valid slots, each tagged with its
 * slot index, then a feature section built from frames that contain features. LoadCommon reads
 * that same order back into the slots created by Reset. InitSkinColor samples a head sprite's
 * pixels to choose a dominant skin colour.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.HGPacking;
using System.Collections.Generic;
using System.IO;
using EvriVia.Helpers;
using System;

namespace CharLib
{
    /// <summary>
    /// A character is a set of numbered slots rather than growable lists: animation, frame and part
    /// positions are identities, so keyframes refer to frames by slot number and every insert or
    /// delete shifts contents between slots instead of resizing arrays.
    /// </summary>
    public class CharDef
    {
        /// <summary>
        /// Sized to CHARDATA.iNumAnimations by Reset; an unused slot holds an Animation whose
        /// IsValid is false, and Write skips such slots.
        /// </summary>
        Animation[]     m_animation;
        Frame[]         m_frame;
        /// <summary>
        /// Set only by LoadCommon, with one entry per head sprite; an entry is null where the file
        /// stored -1 for that head, and parts are in head-local space as produced by Write.
        /// </summary>
        FeatureFrame[]  m_featureFrame;
        /// <summary>
        /// One sheet number per PartType, indexed by the enum's integer value; Write and LoadCommon
        /// move these values in array order with no count prefix, so the length must agree on both
        /// sides.
        /// </summary>
        int[]           m_iSheetIndices;
        string          m_szName = string.Empty;
        /// <summary>
        /// LoadCommon appends the name of each animation it reads; Reset does not clear this list,
        /// so names from repeated loads accumulate.
        /// </summary>
        private List<string> m_szValidAnimationNames = new List<string>();
        /// <summary>
        /// Reset runs here so the slot arrays exist before any load, edit or InitSkinColor call.
        /// </summary>
        public CharDef() { Reset(); }        

        /// <summary>
        /// Run after loading: frames that are not valid become null and valid frames lose their
        /// names. Reset is the only method that puts a new Frame back into a slot nulled here.
        /// </summary>
        public void CleanUpGarbageAfterLoading()
        {
            for (int i = 0; i < m_frame.Length; ++i)
            {
                if (!m_frame[i].IsValid)
                    m_frame[i] = null;
                else
                    m_frame[i].m_szName = null;
            }
        }

        Color m_cSkinColor;
        public Color SkinColor { get { return m_cSkinColor; } }
        /// <summary>
        /// Picks the most frequent qualifying colour from the head sprite's pixels. The head shown
        /// is the first head part found in the valid frames, or the first head ID when there is
        /// none; its image comes from the head sheet chosen by m_iSheetIndices.
        /// </summary>
        public void InitSkinColor()
        {
            // let's build a color tally - we'll base it off of the head sprites.
            // Figure out which type of head we're looking for.

            Part head = GetHeadForUseInColor();

            int iHead;
            if (head == null)
                iHead = CHARDATA.iIDStarts[(int)PartType.Head];
            else
                iHead = head.idx;

            // The sheet number picks which head sprite sheet in the set to sample, and iHead picks
            // the sprite's rectangle on that sheet.
            int iHeadSheet = m_iSheetIndices[(int)PartType.Head];

            SpriteSheetSet sheets = CharTextures.SpriteSheetSets[(int)PartType.Head];
            Texture2D headSheet = sheets.GetTexture(iHeadSheet);
            Rectangle headSource = sheets.GetSourceRect(iHeadSheet, iHead);

            Dictionary<Color, ColorTally> colCounter = new Dictionary<Color, ColorTally>();

            // Only the head's source rectangle is copied out, laid out row by row, so pixel (x, y)
            // sits at y * Width + x.
            Color[] pixelData = new Color[headSource.Width * headSource.Height];
            headSheet.GetData<Color>(0, headSource, pixelData, 0, headSource.Width * headSource.Height);
            // Starting at Height / 2 skips the top half; for a 32-pixel-tall head, rows 16 to 31
            // are sampled.
            for (int y = headSource.Height / 2; y < headSource.Height; ++y)
            {
                for (int x = 0; x < headSource.Width; ++x)
                {
                    Color col = pixelData[y * headSource.Width + x];
                    // Forcing alpha to 255 on a copy makes the black test ignore transparency, so
                    // black pixels are excluded whatever their alpha; the dictionary is still
                    // keyed by the original colour, so equal RGB values with different alpha count
                    // separately.
                    Color alphaStrippedCol = col;
                    alphaStrippedCol.A = 255;
                    // we only add if it's not 100% transparent and also not black
                    // We also only get the bottom half of the head strip.

                    if (col.A >= 240
                        && alphaStrippedCol != Color.Black)
                    {
                        // ColorTally is a reference type, so the instance returned by TryGetValue
                        // is the one stored in the dictionary, and incrementing it updates the
                        // stored count.
                        ColorTally tally;
                        // A colour's first hit stores 1, and each later hit adds one, so a
                        // colour seen n times ends with a count of n.
                        if (!colCounter.TryGetValue(col, out tally))
                        {
                            colCounter.Add(col, new ColorTally(1));
                        } else
                        {
                            tally.iCount++;
                        }
                    }
                }
            }            

            // The strict greater-than keeps the first colour reached in the dictionary's
            // enumeration when counts tie; with no qualifying pixels, the result stays Purple.
            int iMax = 0;
            Color selectedColor = Color.Purple;
            foreach (KeyValuePair<Color, ColorTally> entry in colCounter)
            {
                if (entry.Value.iCount > iMax)
                {
                    selectedColor = entry.Key;
                    iMax = entry.Value.iCount;
                }
            }

            m_cSkinColor = selectedColor;
        }

        /// <summary>
        /// Wraps the count in a class so it can be incremented in place through the dictionary
        /// lookup, without writing the entry back.
        /// </summary>
        private sealed class ColorTally
        {
            public int iCount;
            public ColorTally(int _i) { iCount = _i; }
        }

        /// <summary>
        /// Replaces every slot with a fresh object and zeroes the sheet indices. It does not touch
        /// the name, ValidAnimationNames or m_featureFrame.
        /// </summary>
        public void Reset()
        {
            m_animation = new Animation[CHARDATA.iNumAnimations];
            for (int i = 0; i < m_animation.Length; ++i)
                m_animation[i] = new Animation();
            m_frame = new Frame[CHARDATA.iNumFrames];
            for (int i = 0; i < m_frame.Length; ++i)
                m_frame[i] = new Frame();
            m_iSheetIndices = new int[CHARDATA.iNumPartTypes];
        }

        /// <summary>
        /// Uses the same IsValid filter as Write's frame loop, so the count written before the
        /// frames matches the number of entries that follow.
        /// </summary>
        private int getNumFramesValid()
        {
            int iNumValidFrames = 0;
            foreach (Frame f in m_frame)
                if (f.IsValid)
                    ++iNumValidFrames;
            return iNumValidFrames;
        }

        /// <summary>
        /// Uses the same IsValid filter as Write's animation loop, so the count written before the
        /// animations matches the number of entries that follow.
        /// </summary>
        private int getNumAnimsValid()
        {
            int iNumValidAnims = 0;
            foreach (Animation a in m_animation)
                if (a.IsValid)
                    ++iNumValidAnims;
            return iNumValidAnims;
        }

        /// <summary>
        /// Returns the live array, so writes through it change what InitSkinColor samples and what
        /// Write saves.
        /// </summary>
        public int[] SheetIndices
        {
            get { return m_iSheetIndices; }
        }

        public Animation GetAnimation(int idx) { return m_animation[idx]; }
        public void SetAnimation(int idx, Animation _animation) { m_animation[idx] = _animation; }
        /// <summary>
        /// Returns the internal array itself; reordering through it bypasses the frame reference
        /// upkeep done by the insert and delete methods.
        /// </summary>
        public Animation[] GetAnimationArray() { return m_animation; }

        public Frame GetFrame(int idx) { return m_frame[idx]; }
        public void SetFrame(int idx, Frame _frame){ m_frame[idx] = _frame; }
        public Frame[] GetFrameArray() { return m_frame; }

        public string Name { get { return m_szName; } set { m_szName = value; } }

        public List<string> ValidAnimationNames { get { return m_szValidAnimationNames; } }

        public FeatureFrame[] FeatureFrames { get { return m_featureFrame; } }

        #region Editor-Only Commands
        /// <summary>
        /// Scans frames in slot order and returns the first head part of the first valid frame that
        /// has one, or null when no valid frame has a head.
        /// </summary>
        private Part GetHeadForUseInColor()
        {
            List<Part> partlist = null;
            for (int i = 0; i < m_frame.Length; ++i)
                if (m_frame[i].IsValid)
                {
                    partlist = m_frame[i].GetAllParts(PartType.Head);
                    // return the first head we found
                    if (partlist.Count > 0)
                        return partlist[0];
                }

            return null;
        }

        /// <summary>
        /// Adds v to the location of every part whose ID equals iPartID, in every frame slot,
        /// including frames that are not valid; frames with features are skipped only when
        /// bExcludeFeatures is true.
        /// </summary>
        public void MoveOnePartInAllFrames(int iPartID, Vector2 v, bool bExcludeFeatures)
        {
            foreach (Frame frame in m_frame)
            {
                if (frame.ContainsFeatures() && bExcludeFeatures)
                    continue;
                Part[] part = frame.GetPartArray();
                foreach (Part p in part)
                    if (p.idx == iPartID)
                        p.location += v;
            }
        }

        /// <summary>
        /// Same as MoveOnePartInAllFrames without the ID filter, so every part slot in each
        /// non-excluded frame shifts by v.
        /// </summary>
        public void MoveAllPartsInAllFrames(Vector2 v, bool bExcludeFeatures)
        {
            foreach (Frame frame in m_frame)
            {
                if (frame.ContainsFeatures() && bExcludeFeatures)
                    continue;
                Part[] part = frame.GetPartArray();
                foreach (Part p in part)
                    p.location += v;
            }
        }

        /// <summary>
        /// Shifts every part slot in one frame by v, whatever its ID, type or features.
        /// </summary>
        public void MoveAllPartsInFrame(int iFrame, Vector2 v)
        {
            Part[] part = m_frame[iFrame].GetPartArray();
            foreach (Part p in part)
                p.location += v;
        }

        /// <summary>
        /// Like MoveAllPartsInFrame, but only parts whose idx matches iPartID move, so duplicates
        /// of that ID in the frame all shift together.
        /// </summary>
        public void MoveAllPartsOfIDInFrame(int iFrame, int iPartID, Vector2 v)
        {
            Part[] part = m_frame[iFrame].GetPartArray();
            foreach (Part p in part)
                if (p.idx == iPartID)
                    p.location += v;
        }

        /// <summary>
        /// Rotation is added to, not set, so repeated calls accumulate.
        /// </summary>
        public void RotateAllPartsOfIDInFrame(int iFrame, int iPartID, float f)
        {
            Part[] parray = m_frame[iFrame].GetPartArray();
            foreach (Part p in parray)
                if (p.idx == iPartID)
                    p.rotation += f;
        }

        /// <summary>
        /// Here iPartID is a slot index into the frame's part array: that slot's PartType is read
        /// first, then every part of that type in the frame is rotated by f.
        /// </summary>
        public void RotateAllPartsOfTypeInFrame(int iFrame, int iPartID, float f)
        {
            PartType type = m_frame[iFrame].GetPartArray()[iPartID].PartType;
            Part[] parray = m_frame[iFrame].GetPartArray();
            foreach (Part p in parray)
                if (p.PartType == type)
                    p.rotation += f;
        }

        /// <summary>
        /// Adds v to the scaling of parts with the given ID across frames without moving their
        /// locations, unlike ScaleAllPartsInAllFrames.
        /// </summary>
        public void ScaleAllPartsOfIDInAllFrames(int iPartID, Vector2 v, bool bExcludeFeatures)
        {
            foreach (Frame pframe in m_frame)
            {
                if (pframe.ContainsFeatures() && bExcludeFeatures)
                    continue;
                Part[] part = pframe.GetPartArray();
                foreach (Part p in part)
                    if (p.idx == iPartID)
                        p.scaling += v;
            }
        }

        /// <summary>
        /// Scales every part by the same factor, 1 + v / base scaling, and scales each location
        /// about the origin by that factor. Example: base scaling (2,2), v (0.5,0.5), a part with
        /// scaling (1,1): relative (0.5,0.5), trueScaling (0.25,0.25), factor 1.25, so scaling
        /// becomes (1.25,1.25) and location is multiplied by 1.25.
        /// </summary>
        public void ScaleAllPartsInAllFrames(int iFrameBase, int iPartBase, Vector2 v, bool bExcludeFeatures)
        {
            Vector2 trueScaling;
            // Read once before the loop: the base part itself is scaled during the loop, and
            // reading it afterwards would change the ratio for parts visited later.
            Vector2 originalScaling = m_frame[iFrameBase].GetPartArray()[iPartBase].scaling;

            foreach (Frame frame in m_frame)
            {
                if (frame.ContainsFeatures() && bExcludeFeatures)
                    continue;
                Part[] parray = frame.GetPartArray();
                foreach (Part p in parray)
                {
                    // Component-wise ratio of this part's size to the base part's, so smaller
                    // parts receive proportionally smaller increments.
                    Vector2 relativeScaling = p.scaling / originalScaling;
                    trueScaling = v * relativeScaling;

                    // The part's growth factor is computed before scaling is updated, so the same
                    // factor is applied to location and the part keeps its relative position.
                    Vector2 absoluteScaling = (p.scaling + trueScaling) / p.scaling;
                    p.scaling += trueScaling;
                    p.location *= absoluteScaling;
                }
            }
        }

        /// <summary>
        /// Single-frame version of ScaleAllPartsInAllFrames with the same per-part factor; it
        /// returns early only when the frame has features and bExcludeFeatures is set.
        /// </summary>
        public void ScaleAllPartsInFrame(int iFrame, int iPartBase, Vector2 v, bool bExcludeFeatures)
        {
            if (m_frame[iFrame].ContainsFeatures())
                if (bExcludeFeatures)
                    return;
            Part[] parray = m_frame[iFrame].GetPartArray();
            Vector2 trueScaling;
            // Taken before the loop for the same reason as in ScaleAllPartsInAllFrames, since the
            // base part is one of the parts being scaled.
            Vector2 originalScaling = parray[iPartBase].scaling;
            foreach (Part p in parray)
            {
                Vector2 relativeScaling = p.scaling / originalScaling;
                trueScaling = v * relativeScaling;

                Vector2 absoluteScaling = (p.scaling + trueScaling) / p.scaling;
                p.scaling += trueScaling;
                p.location *= absoluteScaling;
            }
        }

        /// <summary>
        /// Adds v to the scaling of matching IDs in one frame, leaving locations unchanged.
        /// </summary>
        public void ScaleAllPartsOfID(int iFrame, int iPartID, Vector2 v)
        {
            Part[] part = m_frame[iFrame].GetPartArray();
            foreach (Part p in part)
                if (p.idx == iPartID)
                    p.scaling += v;
        }

        /// <summary>
        /// Copies contents into the destination frame's existing Part objects through Part.Copy
        /// instead of swapping objects, so references held to the destination parts stay attached
        /// to that slot.
        /// </summary>
        public void CopyFrame(int src, int dest)
        {
            Frame srcFrame = m_frame[src];
            Frame destFrame = m_frame[dest];

            destFrame.m_szName = srcFrame.m_szName;
            // The loop bound comes from the destination frame and the same index is read from the
            // source, so both frames need at least that many part slots.
            for (int j = 0; j < destFrame.GetPartArray().Length; ++j)
            {
                Part srcPart = srcFrame.GetPart(j);

                Part destPart = destFrame.GetPart(j);
                destPart.Copy(srcPart);
            }
        }

        /// <summary>
        /// Swaps with the previous slot; slot 0 has no predecessor, so nothing happens.
        /// </summary>
        public void MoveUpAnimation(int iAnim)
        {
            if (iAnim == 0)
                return;

            Animation temp = m_animation[iAnim - 1];
            m_animation[iAnim - 1] = m_animation[iAnim];
            m_animation[iAnim] = temp;
        }

        /// <summary>
        /// Swaps with the next slot; the last slot stays put.
        /// </summary>
        public void MoveDownAnimation(int iAnim)
        {
            if (iAnim == m_animation.Length - 1)
                return;
            Animation temp = m_animation[iAnim];
            m_animation[iAnim] = m_animation[iAnim + 1];
            m_animation[iAnim + 1] = temp;
        }

        /// <summary>
        /// Shifts every later animation down one slot and puts a fresh Animation in the freed last
        /// slot, so the array length stays fixed.
        /// </summary>
        public void DeleteAnimation(int iAnim)
        {
            for (int i = iAnim; i < m_animation.Length - 1; ++i)
                m_animation[i] = m_animation[i + 1];
            m_animation[m_animation.Length-1] = new Animation();
        }

        /// <summary>
        /// Shifts animations up from the end, so whatever was in the last slot is overwritten.
        /// Example with four slots: [A,B,C,D] after inserting at 1 becomes [A,new,B,C].
        /// </summary>
        public void InsertAnimation(int iAnim)
        {
            for (int i = m_animation.Length - 1; i > iAnim; --i)
                m_animation[i] = m_animation[i - 1];
            m_animation[iAnim] = new Animation();
        }

        /// <summary>
        /// Keyframe references are fixed before frame contents move: keyframes pointing at the
        /// deleted frame are cleared, and references above it drop by one to follow their frames
        /// down.
        /// </summary>
        public void DeleteFrame(int iFrame)
        {
            // Clear any and all references to that frame.
            for (int i = 0; i < m_animation.Length; ++i)
            {
                Animation a = m_animation[i];
                if (a.IsValid)
                {
                    a.ClearKeyFramesReferencingFrame(iFrame);
                    a.DecreaseFramerefsAbove(iFrame);
                }
            }
            // Moving downwards from the deleted slot reads each source before it is overwritten.
            // Example: deleting frame 3 copies 4 into 3 and 5 into 4, and a keyframe that pointed
            // at 5 now points at 4.
            for (int i = iFrame; i < m_frame.Length - 1; ++i)
                CopyFrame(i + 1, i);
            // The last slot's content has been copied down, so it is cleared to leave a free slot.
            m_frame[m_frame.Length - 1].Clear();
        }

        public void InsertFrame(int iFrame)
        {
            // A valid last frame would be pushed out of the array by the shift, so the insert is
            // refused.
            if (m_frame[m_frame.Length-1].IsValid)
                return;

            for (int i = 0; i < m_animation.Length; ++i)
            {
                Animation a = m_animation[i];
                if (a.IsValid)
                {
                    // References at or above the insert point move up by one to follow their
                    // frames, which shift into the next slot.
                    a.IncreaseFramerefsEqualOrAbove(iFrame);
                }
            }
            // Copying from the end backwards reads each frame before its slot is overwritten;
            // going forwards would spread one frame over every later slot.
            for (int i = m_frame.Length - 1; i > iFrame; --i)
                CopyFrame(i - 1, i);
            m_frame[iFrame].Clear();
        }

        /// <summary>
        /// Renumbers every part with ID iOldPart to iNewPart in valid frames only; slots are not
        /// reordered.
        /// </summary>
        public void ReplaceAllInstanceOfPartIDGlobally(int iOldPart, int iNewPart)
        {
            foreach (Frame f in m_frame)
                if (f.IsValid)
                    foreach (Part p in f.GetPartArray())
                        if (p.idx == iOldPart)
                            p.idx = iNewPart;
        }

        /// <summary>
        /// Changes part IDs only in frames reached through this animation's valid keyframes,
        /// matching either the selected part's exact ID or its PartType depending on bUsePartID.
        /// </summary>
        public void ReplaceAllInstanceOfPartIDOrTypeInAnimation(
            bool    bUsePartID,
            int     iSelectedAnimation,
            int     iSelectedFrameForPart,
            int     iSelectedPart,
            int     iNewPart)
        {
            Animation pAnim = m_animation[iSelectedAnimation];
            if (!pAnim.IsValid)
                return;
            Part selectedPart;
            KeyFrame[] keyframeArray;
            keyframeArray = pAnim.getKeyFrameArray();
            selectedPart  = m_frame[iSelectedFrameForPart].GetPartArray()[iSelectedPart];
            // The ID is captured before the loop because the selected part itself can be
            // renumbered during the loop; comparing against its live idx afterwards would match
            // the new ID instead.
            int tempID    = selectedPart.idx;

            // Obtain a list of frames that this animation actually references
            // and cull any frames not included in this animation.
            // Trying to modify the Animation for a character that it doesn't
            // actually belong to is like trying to modify another character's animation.
            if (!pAnim.HasFrameReferences(iSelectedFrameForPart))
                return;

            // A frame used by several keyframes is visited once per keyframe; assigning the same
            // ID again leaves the result unchanged, so no visited set is needed here, unlike in
            // UpdatePartIDOrTypeInAnimation.
            foreach (KeyFrame kf in keyframeArray)
            {
                if (!kf.IsValid) continue;

                Frame frame = m_frame[kf.frameRef];
                Part[] parray = frame.GetPartArray();
                foreach (Part p in parray)
                {

// The only thing that's meant to differ between the two routines.
// duplicating to avoid module call calcs on the heavily used part.
#region Target specific PartIDs
if (p.IsInitialized)
    if (bUsePartID)
    {
        if (p.idx == tempID)
        {
            p.idx = iNewPart;
        }
    }
    else
    {
        if (p.PartType == selectedPart.PartType)
        {
            p.idx = iNewPart;
        }

    }
#endregion

                }
            }
        }

        /// <summary>
        /// Applies relative changes to matching parts in the frames this animation uses. vAmount
        /// supplies location and scaling deltas, and its X alone is the rotation delta.
        /// </summary>
        public void UpdatePartIDOrTypeInAnimation(
            bool    bUsePartID,
            int     iSelectedAnimation,
            int     iSelectedFrameForPart,
            int     iSelectedPart,
            Vector2 vAmount,            
            bool    bLocation,
            bool    bRotation,
            bool    bScaling,
            bool    bFlip)
        {            
            Animation pAnim = m_animation[iSelectedAnimation];
            if (!pAnim.IsValid)
                return;
            // The changes add to current values, so each frame must be changed only once even when
            // several keyframes reference it; this array records frames already handled.
            bool[] bFrameUpdated = new bool[CHARDATA.iNumFrames];
            Part selectedPart;
            KeyFrame[] keyframeArray;
            keyframeArray   = pAnim.getKeyFrameArray();
            selectedPart    = m_frame[iSelectedFrameForPart].GetPartArray()[iSelectedPart];
            
            // Obtain a list of frames that this animation actually references
            // and cull any frames not included in this animation.
            // Trying to modify the Animation for a character that it doesn't
            // actually belong to is like trying to modify another character's animation.
            if (!pAnim.HasFrameReferences(iSelectedFrameForPart))
                return;

            foreach (KeyFrame kf in keyframeArray)
            {
                if (!kf.IsValid || bFrameUpdated[kf.frameRef]) continue;
                bFrameUpdated[kf.frameRef] = true;

                Frame frame = m_frame[kf.frameRef];
                Part[] parray = frame.GetPartArray();
                foreach (Part p in parray)
                {
                    if (!p.IsInitialized)
                        continue;
                    // The only thing that's meant to differ between the two routines.
                    // duplicating to avoid module call calcs on the heavily used part.
                    #region Update all Part.IDs or PartTypes
                    if (bUsePartID ? p.idx == selectedPart.idx : p.PartType == selectedPart.PartType)
                    {
                        if (bLocation)
                            p.location += vAmount;

                        if (bRotation)                        
                            p.rotation += (p.flip == 0 ? vAmount.X : -vAmount.X);

                        if (bScaling)
                            p.scaling += vAmount;

                        // Toggles 0 and 1; the values stay within 0 and 1 as long as flip starts
                        // at one of them.
                        if (bFlip)
                            p.flip = 1 - p.flip;
                    }
                    #endregion
                }
            }
        }

        // Used for inserting or deleting parts before their true deletion or insertion.
        public void FauxDeletePartInFrames(int iPart)
        {
            // Renumbers IDs of the same part type above the removed ID so they stay contiguous.
            // Example: deleting head ID 12 turns heads 13 and 14 into 12 and 13; parts with ID 12
            // itself are left alone.
            PartType type = CHARDATA.PartTypeFromID(iPart);
            foreach (Frame f in m_frame)
            {
                if (!f.IsValid) continue;
                foreach (Part p in f.GetPartArray())
                    if (p.idx > iPart)
                        if (CHARDATA.PartTypeFromID(p.idx) == type)
                            p.idx -= 1;
            }
        }
        /// <summary>
        /// Opens a gap at iPart by moving same-type IDs at or above it up one. Example: inserting
        /// at 12 turns heads 12 and 13 into 13 and 14. Invalid frames are not renumbered.
        /// </summary>
        public void FauxInsertPartInFrames(int iPart)
        {
            PartType type = CHARDATA.PartTypeFromID(iPart);
            foreach (Frame f in m_frame)
            {
                if (!f.IsValid) continue;
                foreach (Part p in f.GetPartArray())
                    if (p.idx >= iPart)
                        if (CHARDATA.PartTypeFromID(p.idx) == type)
                            p.idx += 1;
            }
        }

        /// <summary>
        /// Query the current frame part specified by selFrame and selPart for its ID.
        /// Once ID is acquired, replace all parts throughout all frames that contain that ID
        /// with the attributes of that part in this frame/index.
        /// </summary>
        /// <param name="selFrame"></param>
        /// <param name="selPart"></param>
        /// <param name="bLocation"></param>
        /// <param name="bRotation"></param>
        /// <param name="bScaling"></param>
        public void MatchAllPartIDs(
            int selFrame,
            int selPart,
            bool bLocation,
            bool bRotation,
            bool bScaling)
        {           
            // Every frame and part slot is compared, with no IsValid or IsInitialized filter; the
            // source part matches itself and is set to its own values.
            Part fromPart_ = GetFrame(selFrame).GetPart(selPart);
            foreach (Frame f in m_frame)
            {
                foreach (Part p in f.GetPartArray())
                {
                    if (fromPart_.idx == p.idx)
                    {
                        if (bLocation)
                            p.location = fromPart_.location;
                        if (bRotation)
                            p.rotation = fromPart_.rotation;
                        if (bScaling)
                            p.scaling = fromPart_.scaling;
                    }
                }
            }
        }        
        /// <summary>
        /// Copies the selected flags from one part to every initialized part of the same PartType
        /// in all frames, including parts with different IDs.
        /// </summary>
        public void MatchAllPartTypes(
            int selFrame,
            int selPart,
            bool bLocation,
            bool bRotation,
            bool bScaling)
        {
            Part fromPart_ = GetFrame(selFrame).GetPart(selPart);
            foreach (Frame pframe in m_frame)
            {
                foreach (Part p in pframe.GetPartArray())
                {
                    if (p.IsInitialized)
                        if (fromPart_.PartType == p.PartType)
                        {
                            if (bLocation)
                                p.location = fromPart_.location;
                            if (bRotation)
                                p.rotation = fromPart_.rotation;
                            if (bScaling)
                                p.scaling = fromPart_.scaling;
                        }
                }
            }
        }
        #endregion

        /// <summary>
        /// Writes one part record as an int ID, five floats (location X and Y, rotation, scaling X
        /// and Y) and an int flip; ReadPart must consume exactly this order.
        /// </summary>
        static void WritePart(BinaryWriter binWriter, Part part)
        {
            binWriter.Write(part.idx);
            binWriter.Write(part.location.X);
            binWriter.Write(part.location.Y);
            binWriter.Write(part.rotation);
            binWriter.Write(part.scaling.X);
            binWriter.Write(part.scaling.Y);
            binWriter.Write(part.flip);
        }
        /// <summary>
        /// Fills an existing Part in place from one 28-byte record, seven 4-byte values, mirroring
        /// WritePart.
        /// </summary>
        static void ReadPart(BinaryReader binReader, Part part)
        {
            part.idx = binReader.ReadInt32();
            part.location.X = binReader.ReadSingle();
            part.location.Y = binReader.ReadSingle();
            part.rotation = binReader.ReadSingle();
            part.scaling.X = binReader.ReadSingle();
            part.scaling.Y = binReader.ReadSingle();
            part.flip = binReader.ReadInt32();
        }

        /// <summary>
        /// Writes the version, name, sheet indices, valid animations, valid frames and then the
        /// feature section, in the order LoadCommon reads them. FileMode.Create replaces any
        /// existing file.
        /// </summary>
        public void Write(string writePath)
        {
            FileStream fileStream = File.Open(writePath, FileMode.Create);
            using BinaryWriter binWriter = new BinaryWriter(fileStream);

            // Write version
            binWriter.Write(CHARDATA.iFileVersion);

            // BinaryWriter stores strings with a length prefix, which BinaryReader.ReadString
            // expects on load.
            binWriter.Write(m_szName);

            // Write the frame index for each asset class.
            for (int j = 0; j < m_iSheetIndices.Length; ++j)
            {
                binWriter.Write(m_iSheetIndices[j]);
            }

            // Write the number of valid animations
            binWriter.Write(getNumAnimsValid());
            // Each valid animation is written as its slot index, name, keyframe count, then each
            // valid keyframe's slot index, frameRef, duration and scripts, so LoadCommon can
            // return them to the same slots.
            for (int i = 0; i < m_animation.Length; ++i)
            {
                if (m_animation[i].IsValid == false) continue;

                binWriter.Write(i);
                binWriter.Write(m_animation[i].name);
                
                int numKeyFrames = m_animation[i].NumValidKeyframes();
                binWriter.Write(numKeyFrames);
                for (int kf = 0; kf < m_animation[i].getKeyFrameArray().Length; ++kf)
                {
                    KeyFrame kFrame = m_animation[i].GetKeyFrame(kf);
                    if (!kFrame.IsValid)
                        continue;

                    binWriter.Write(kf);
                    binWriter.Write(kFrame.frameRef);
                    binWriter.Write(kFrame.duration);

                    string[] scripts = kFrame.GetScriptArray();
                    // The script count comes from the array length with no prefix, so the loader
                    // must have the same script slot count per keyframe.
                    for (int script = 0; script < scripts.Length; ++script)
                    {
                        binWriter.Write(scripts[script]);
                    }
                }
            }


            // Write the number of valid frames
            int validFrames = getNumFramesValid();
            binWriter.Write(validFrames);
            // Each valid frame is written as slot index, name and valid part count, followed by a
            // slot index and a WritePart record for each initialized part.
            for (int i = 0; i < m_frame.Length; ++i)
            {
                if (m_frame[i].IsValid == false) continue;

                binWriter.Write(i);
                binWriter.Write(m_frame[i].m_szName);

                int numValidParts = m_frame[i].NumValidParts();
                binWriter.Write(numValidParts);

                for (int p = 0; p < m_frame[i].GetPartArray().Length; ++p)
                {
                    Part part = m_frame[i].GetPart(p);
                    if (part.IsInitialized == false) continue;

                    binWriter.Write(p);
                    WritePart(binWriter, part);
                }
            }

            List<Part> partlist;
            bool bCreateDefaultFeatures = false;

            // One feature frame per valid sprite on the head sheet; head part IDs are mapped to
            // this range by subtracting iIDStarts for Head.
            int iNumFeatureFrames = CharTextures.SpriteSheetSets[(int)PartType.Head].GetNumValidSprites(m_iSheetIndices[(int)PartType.Head]);
            // There is one entry per head sprite on the head sheet. bHeadUsed marks heads used by
            // ordinary frames, and frameRefs holds the feature frame for each head, or -1.
            bool[] bHeadUsed = new bool[iNumFeatureFrames];

            // Used for reference
            int[] frameRefs = new int[iNumFeatureFrames];
            for (int i = 0; i < bHeadUsed.Length; ++i)
            {
                bHeadUsed[i] = false;
                frameRefs[i] = -1;
            }

            // First see whether we need to procure our own default featureset.
            // It's going to be written based on each of the individual heads of the game data,
            // This way we'll run the editor once and get a bunch of normal features from some face sprites.
            // This gets saved, and then independently we can go and load those features.

            // Get heads and place them in an area that won't be exported.
            for (int i = 0; i < m_frame.Length; ++i)
            {
                // Only ordinary frames are counted here; frames that contain features are handled
                // by the next loop, which maps each one to its head.
                if (m_frame[i].ContainsFeatures())
                    continue;
                partlist = m_frame[i].GetAllParts(PartType.Head);
                foreach (Part p in partlist)
                {
                    // Head part ids lie from iIDStarts[Head] up to that plus the number of
                    // sprites. A head outside that range can have no feature frame, so no
                    // features are written.
                    int which = p.idx-CHARDATA.iIDStarts[(int)PartType.Head];
                    // Example: with iIDStarts[Head] at 100 and four head sprites, head 102 gives
                    // which = 2, while head 99 or 104 falls outside and switches off feature
                    // output.
                    if (which < 0 || which >= iNumFeatureFrames)
                        bCreateDefaultFeatures = true;
                    else
                        bHeadUsed[which] = true;
                }
            }
            // Each feature frame must have exactly one head within range; that head's slot in
            // frameRefs gets this frame's number, and a later feature frame with the same head
            // overwrites it.
            for (int i = 0; i < m_frame.Length; ++i)
            {
                Frame f = m_frame[i];
                if (!f.ContainsFeatures())
                    continue;
                partlist = f.GetAllParts(PartType.Head);
                if (partlist.Count == 0)
                {
                    bCreateDefaultFeatures = true;
                    break;
                }
                else if (partlist.Count > 1)
                {
                    bCreateDefaultFeatures = true;
                    break;
                }
                int iWhich = partlist[0].idx-CHARDATA.iIDStarts[(int)PartType.Head];
                if (iWhich < 0 || iWhich >= iNumFeatureFrames)
                {
                    bCreateDefaultFeatures = true;
                    break;
                }

                frameRefs[iWhich] = i;
            }
            // Every head used by an ordinary frame needs a feature frame; if any is missing, the
            // whole feature section is replaced by a zero count.
            for (int i = 0; i < iNumFeatureFrames; ++i)
            {
                if (bHeadUsed[i] == true)
                {
                    if (frameRefs[i] == -1)
                    {
                        // This is where we tell the editor to spit up the default features set.
                        bCreateDefaultFeatures = true;
                        break;
                    }
                }
            }
            if (!bCreateDefaultFeatures) // some detritus exists in the system; or default features might not be initialized, 
            {
                // The layout is: the count, then one frame ref per head, then, for each ref that
                // is not -1, FeatureType.MAX lists of count plus parts. LoadCommon reads three
                // lists per frame, so the number of feature types must match that.
                binWriter.Write(frameRefs.Length);

                // Only now can we output the features.
                for (int i = 0; i < frameRefs.Length; ++i)
                {
                    binWriter.Write(frameRefs[i]);
                }

                Vector2 trueRes;
                // http://gamedev.stackexchange.com/questions/34465/what-is-the-correct-way-to-build-a-rotation-matrix
                for (int i = 0; i < frameRefs.Length; ++i)
                {
                    if (frameRefs[i]!= -1)
                    {
                        // The parts of each feature type are converted into the head's local
                        // space: moved so the head is at the origin, unrotated, and divided by
                        // head scaling, so a head at 1:1 scale and zero rotation reproduces them.
                        for (FeatureType t = 0; t < FeatureType.MAX; ++t)
                        {
                            int iFrame = frameRefs[i];
                            List<Part> partArray = m_frame[iFrame].GetAllFeaturesEditor(t);
                            Part headPart = m_frame[iFrame].GetAllParts(PartType.Head)[0];
                            binWriter.Write(partArray.Count);
                            foreach (Part p in partArray)
                            {
                                Part pNEW = new Part(p);

                                // to shift motion of feature based on the motion of the head.
                                pNEW.location -= headPart.location;

                                // Rotate the part normally (a character would take Rotation pivot from their head,
                                // // but we're just dealing with absolute base here)
                                trueRes = Vector2.Zero;
                                Vector2 vLocation = pNEW.location;
                                // Rotating by the negative of the head's rotation undoes that
                                // rotation, using the standard 2D rotation of X and Y.
                                float c = (float)Math.Cos(-headPart.rotation);
                                float s = (float)Math.Sin(-headPart.rotation);
                                trueRes.X = (vLocation.X * c) - (vLocation.Y * s);
                                trueRes.Y = (vLocation.X * s) + (vLocation.Y * c);
                                // Example: head at (10,0), rotation 0, scaling (2,2); a feature at
                                // (14,2) with scaling (1,1) ends at (2,1) with scaling (0.5,0.5).
                                pNEW.location = trueRes;

                                // Scale the icon parent center out
                                // (consider the size of the head to be zero, and everything about it is motion;
                                // we base everything off of the head size to be 1:1 in the end.)
                                pNEW.location /= headPart.scaling;

                                // Scale back the icon size
                                pNEW.scaling /= headPart.scaling;

                                // Rotate back the icon size
                                pNEW.rotation -= headPart.rotation;

                                WritePart(binWriter, pNEW);
                            }
                        }
                    }
                }
            }
            else
            {
                // A zero count makes LoadCommon create an empty feature array and read nothing
                // more.
                binWriter.Write(0);
            }
            binWriter.Dispose();
        }

        /// <summary>
        /// Returns false only when opening the stream fails; errors from LoadCommon propagate.
        /// Unlike LoadUsingFileOpen it does not call Reset, so slots absent from the file keep
        /// their current contents.
        /// </summary>
        public bool Load(CustomContentManagerBase customContent, string szPath)
        {
            BinaryReader binReader = null;
            try
            {
                binReader = new BinaryReader(customContent.FileOpen(szPath));
            }
            catch (Exception) { return false; }
            using (binReader) LoadCommon(binReader);
            return true;
        }

        /// <summary>
        /// Reset runs first so only slots named in the file end up valid; ValidAnimationNames is
        /// not cleared by Reset.
        /// </summary>
        public bool LoadUsingFileOpen(string szPath)
        {
            Reset();
            BinaryReader binReader = null;
            try
            {
                binReader = new BinaryReader(File.Open(szPath, FileMode.Open, FileAccess.Read));
            }
            catch (Exception) { return false; }
            using (binReader) LoadCommon(binReader);
            return true;
        }

        /// <summary>
        /// Chooses between HELPSTORAGE.FileOpen and a direct read-only File.Open; as in the public
        /// overloads, only the open is guarded.
        /// </summary>
        private bool Load(string szPath, bool bUseFileOpen, AppType atype)
        {
            BinaryReader binReader = null;
            try
            {
                if (!bUseFileOpen)
                    binReader = new BinaryReader(HELPSTORAGE.FileOpen(szPath));
                else
                    binReader = new BinaryReader(File.Open(szPath, FileMode.Open, FileAccess.Read));
            }
            catch (Exception) { return false; }
            using (binReader) LoadCommon(binReader);
            return true;    
        }

        /// <summary>
        /// Turns an out-of-range slot index from the file into InvalidDataException before it is
        /// used to index an array.
        /// </summary>
        private static void CheckIndex(int idx, int length)
        {
            if (idx < 0 || idx >= length)
                throw new InvalidDataException();
        }

        /// <summary>
        /// Rejects negative counts and, on seekable streams, counts that need more bytes than
        /// remain. The product is computed as long so a count near int.MaxValue times 4 cannot
        /// overflow. Non-seekable streams get only the sign check.
        /// </summary>
        private static void CheckCount(BinaryReader binReader, int count, int bytesPerItem)
        {
            if (count < 0)
                throw new InvalidDataException();
            Stream s = binReader.BaseStream;
            if (s.CanSeek && (long)count * bytesPerItem > s.Length - s.Position)
                throw new InvalidDataException();
        }

        /// <summary>
        /// Reads back the layout from Write into existing slots, checking each slot index. Errors
        /// in the animation and frame sections throw to the caller; errors in the feature section
        /// are caught and ignored.
        /// </summary>
        private void LoadCommon(BinaryReader binReader)
        {
            int versionnum = binReader.ReadInt32();
            m_szName = binReader.ReadString();
            // The number of sheet indices read comes from the current array length, matching
            // Write, which writes no count.
            for (int j = 0; j < m_iSheetIndices.Length; ++j)
            {
                m_iSheetIndices[j] = binReader.ReadInt32();
            }

            // for each animation present
            int animations = binReader.ReadInt32();
            for (int a = 0; a < animations; ++a)
            {
                int iAnimIndex = binReader.ReadInt32();
                CheckIndex(iAnimIndex, m_animation.Length);
                // add this anim name.
                m_animation[iAnimIndex].name = binReader.ReadString();
                // The name is appended as it is read, so names from a failed load that stopped
                // partway stay in the list.
                m_szValidAnimationNames.Add(m_animation[iAnimIndex].name);
                // Now get the number of keyframes this animation has
                int numValidKeyFrames = binReader.ReadInt32();
                for (int f = 0; f < numValidKeyFrames; ++f)
                {
                    int iKeyFrameIndex = binReader.ReadInt32();
                    CheckIndex(iKeyFrameIndex, m_animation[iAnimIndex].getKeyFrameArray().Length);

                    KeyFrame pkf = m_animation[iAnimIndex].GetKeyFrame(iKeyFrameIndex);
                    pkf.frameRef = binReader.ReadInt32();
                    pkf.duration = binReader.ReadInt32();
                    // Scripts are read into the keyframe's existing array, whose length decides
                    // how many strings are read.
                    string[] scripts = pkf.GetScriptArray();
                    for (int script = 0; script < scripts.Length; ++script)
                    {
                        scripts[script] = binReader.ReadString();
                    }
                }
            }

            int frameCount = binReader.ReadInt32();

            for (int i = 0; i < frameCount; ++i)
            {
                int iFrameIndex = binReader.ReadInt32();
                CheckIndex(iFrameIndex, m_frame.Length);
                m_frame[iFrameIndex].m_szName = binReader.ReadString();

                int partCount = binReader.ReadInt32();
                for (int j = 0; j < partCount; ++j)
                {
                    int iPartIndex = binReader.ReadInt32();
                    CheckIndex(iPartIndex, m_frame[iFrameIndex].GetPartArray().Length);
                    // ReadPart fills the existing Part object in this slot; parts not listed in
                    // the file keep their prior values.
                    Part part = m_frame[iFrameIndex].GetPart(iPartIndex);
                    ReadPart(binReader, part);
                }
            }
            
            // Once we've read up until now
            // Input the remaining data determining features as such.
            try {
            // From here on any exception, such as reading past the end of the stream, is
            // swallowed, so a file without a valid feature section still loads. m_featureFrame
            // then keeps whatever it held before the failure.
            int iFeatureFrames = binReader.ReadInt32();
            CheckCount(binReader, iFeatureFrames, sizeof(int));
            int[] validFeatures = new int[iFeatureFrames];
            for (int i = 0; i < iFeatureFrames; ++i)
            {
                validFeatures[i] = binReader.ReadInt32();
            }
            m_featureFrame = new FeatureFrame[iFeatureFrames];
            for (int i = 0; i < iFeatureFrames; ++i)
            {
                // Only -1 versus any other value matters here; for each non-negative entry, a
                // block of lists follows, one per feature type.
                if (validFeatures[i] == -1)
                {
                    m_featureFrame[i] = null;
                }
                else
                {
                    m_featureFrame[i] = new FeatureFrame();
                    m_featureFrame[i].PartArrays = new PartArray[(int)FeatureType.MAX];
                    for (int f = 0; f < (int)FeatureType.MAX; ++f)
                    {
                        int featurePartCount = binReader.ReadInt32();
                        // The minimum check uses 4 bytes per part, below the 28 bytes a part
                        // record takes, so it rejects only counts that could not fit even at that
                        // size.
                        CheckCount(binReader, featurePartCount, sizeof(int));
                        m_featureFrame[i].PartArrays[f].Parts = new Part[featurePartCount];
                        for (int j = 0; j < featurePartCount; ++j)
                        {
                            m_featureFrame[i].PartArrays[f].Parts[j] = new Part();
                            ReadPart(binReader, m_featureFrame[i].PartArrays[f].Parts[j]);
                        }                        
                    }
                }
            }
            } catch (Exception){ }
            binReader.Close();
            binReader.Dispose();
        }

        /// <summary>
        /// Passed to the private Load overload.
        /// </summary>
        public enum AppType { Game, Editor }
    }
}
