/*
 * Holds the per-frame data for a character: a fixed-size array of part slots, plus face feature
 * layouts and chosen feature indices. Each Frame starts with CHARDATA.iNumPartsPerFrame blank
 * parts whose idx is -1. Its queries count or collect only the slots that have been given an ID,
 * filtering by part type, by the editor's feature ID ranges, or by head type. A Frame counts as
 * valid only once it has a non-empty name.
 */
using System.Collections.Generic;
using EvriVia.PureHelpers;

namespace CharLib
{
    /// <summary>
    /// Feature part layouts that belong to one head; PartArrays is indexed by (int)FeatureType.
    /// </summary>
    public class FeatureFrame
    {
        public PartArray[] PartArrays;
    }

    /// <summary>
    /// The chosen sprite indices for one feature type; each entry starts at iIndexUnset until it is
    /// assigned.
    /// </summary>
    public struct FeatureIndexSet
    {
        public FeatureType featureType;
        public int[] iIndices;

        const int iIndexUnset = -1;

        public FeatureIndexSet(FeatureType p_featureType, int p_iCount)
        {
            featureType = p_featureType;
            iIndices = new int[p_iCount];
            // The array is allocated first, because SetAllIndices fills whatever iIndices
            // currently holds.
            SetAllIndices(iIndexUnset);
        }

        public void SetAllIndices(int iValue)
        {
            for (int i = 0; i < iIndices.Length; i++)
            {
                iIndices[i] = iValue;
            }
        }
    }


    public class Frame
    {
        /// <summary>
        /// Clear fills every slot with a Part, so slots are non-null unless SetPart stores null.
        /// </summary>
        Part[] partArray;

        //Implemented so I can select between two draw options (multiple tags for the future, too?)
        public string m_szName;


        //Constructor
        //*******************************************************************************
        public Frame()
        {
            Clear();
        }

        public void Clear()
        {
            // A new array replaces the old one, so arrays previously returned by GetPartArray no
            // longer reflect this frame.
            partArray = new Part[CHARDATA.iNumPartsPerFrame];

            for (int i = 0; i < partArray.Length; i++)
            {
                partArray[i] = new Part();
            }
            m_szName = string.Empty;
        }

        public int NumParts { get { return partArray.Length; } }


        //Returns if one of two frame drawing methods is selected in CharEditor (also workaround for PM's SkinEditor)
        public bool IsValid 
        {
            // Only an empty string counts as invalid; a null name, assigned through the public
            // field, reads as valid.
            get { return m_szName != string.Empty; }
        }


        public int NumValidParts()
        {
            int i = 0;
            foreach (Part p in partArray)
            {
                // Uninitialized slots, those with idx -1, are skipped here and in every query
                // below.
                if (p.IsInitialized) i++;
            }
            return i;
        }

        public Part GetPart(int idx)
        {
            // An idx outside 0 to NumParts − 1 throws IndexOutOfRangeException.
            return partArray[idx];
        }

        public void SetPart(int idx, Part _part)
        {
            partArray[idx] = _part;
        }

        public Part[] GetPartArray()
        {
            // Returns the live array, so changes made through it change the frame.
            return partArray;
        }

        public List<Part> GetAllParts(PartType partType)
        {
            List<Part> tmp = new List<Part>();
            foreach (Part p in partArray)
            {
                if (p.IsInitialized && p.PartType == partType)
                {
                    tmp.Add(p);
                }
            }
            return tmp;
        }

        public bool ContainsFeatures()
        {
            foreach (Part p in partArray)
            {
                // Detects features by ID alone: any set part whose idx is from the editor Brow
                // start up to, but not including, iTopPartID.
                if (p.IsInitialized && p.idx >= CHARDATA.iFeatureIDStartsEditor[(int)FeatureType.Brow] && p.idx < CHARDATA.iTopPartID)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetNumFeaturesEditor(FeatureType featureType)
        {
            int i = 0;
            foreach (Part p in partArray)
            {
                // The feature type is derived from the ID through the editor mapping, not read
                // from a stored field.
                if (p.IsInitialized && p.PartType == PartType.Feature && CHARDATA.FeatureTypeFromIDEditor(p.idx) == featureType) i++;
            }
            return i;
        }

        public List<Part> GetAllFeaturesEditor(FeatureType featureType)
        {
            List<Part> tmp = new List<Part>();
            foreach (Part p in partArray)
            {
                if (p.IsInitialized && p.PartType == PartType.Feature && CHARDATA.FeatureTypeFromIDEditor(p.idx) == featureType)
                {
                    tmp.Add(p);
                }
            }
            return tmp;
        }

        /// <summary>
        /// Keeps scanning after a match, so when several slots hold head IDs, the last one wins.
        /// The type is derived from the ID rather than from the part's stored PartType.
        /// </summary>
        public void FindHeadPart(out Part headPart, out int iHeadIndex)
        {
            headPart = null;
            iHeadIndex = -1;

            for (int i = 0; i < GetPartArray().Length; i++)
            {
                Part p = GetPart(i);
                if (p.idx > -1)
                {
                    PartType pType = CHARDATA.PartTypeFromID(p.idx);
                    if (pType == PartType.Head)
                    {
                        headPart = p;
                        // Index within the head range; e.g. if head IDs started at 100, idx 103
                        // would give 3.
                        iHeadIndex = p.idx - CHARDATA.iIDStarts[(int)pType];
                    }
                }
            }
        }
    }
}
