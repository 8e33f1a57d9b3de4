namespace CharLib
{
    /// <summary>
    /// A named animation: a fixed number of key frame slots, each pointing at a frame slot of the
    /// CharDef. Unused slots hold empty key frames rather than null.
    /// </summary>
    public class Animation
    {
        KeyFrame[] keyFrameArray;

        public string name;


        //Constructor
        //*******************************************************************************
        public Animation()
        {
            Clear();
        }

        public void Clear()
        {
            keyFrameArray = new KeyFrame[CHARDATA.iNumKeyframesPerAnimation];

            for (int i = 0; i < keyFrameArray.Length; i++)
            {
                keyFrameArray[i] = new KeyFrame();
            }
            name = string.Empty;
        }


        public bool IsValid
        {
            // As with Frame, an animation counts as valid once it has a name.
            get { return name != string.Empty; }
        }


        public int NumValidKeyframes()
        {
            int i = 0;
            foreach (KeyFrame kf in keyFrameArray)
            {
                if (kf.IsValid) i++;
            }
            return i;
        }

        public KeyFrame GetKeyFrame(int idx)
        {
            return keyFrameArray[idx];
        }

        public KeyFrame[] getKeyFrameArray()
        {
            return keyFrameArray;
        }


        //Frame references (used when frames are inserted or deleted in the CharDef)
        //*******************************************************************************
        public bool HasFrameReferences(int iFrame)
        {
            foreach (KeyFrame kf in keyFrameArray)
            {
                if (kf.frameRef == iFrame) return true;
            }
            return false;
        }

        public void ClearKeyFramesReferencingFrame(int iFrame)
        {
            // The slot stays where it is, emptied, so later key frames keep their places.
            foreach (KeyFrame kf in keyFrameArray)
            {
                if (kf.frameRef == iFrame) kf.Clear();
            }
        }

        public void DecreaseFramerefsAbove(int iFrame)
        {
            foreach (KeyFrame kf in keyFrameArray)
            {
                if (kf.frameRef > iFrame) kf.frameRef--;
            }
        }

        public void IncreaseFramerefsEqualOrAbove(int iFrame)
        {
            foreach (KeyFrame kf in keyFrameArray)
            {
                // Empty slots (-1) are never at or above a frame slot, so they stay empty.
                if (kf.frameRef >= iFrame) kf.frameRef++;
            }
        }
    }
}
