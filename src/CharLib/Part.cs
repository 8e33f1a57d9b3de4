/*
 * Stores one placed sprite piece of a frame: its sprite ID, location, rotation, scale and flip
 * flag. The part type is never set directly. It is derived from the ID whenever a real ID is
 * assigned through idx, and it is kept as it was when the ID is -1, which marks an unused slot.
 */
using Microsoft.Xna.Framework;

namespace CharLib
{
    public class Part
    {
        int iIndex;
        public Vector2 location;
        public float rotation;
        public Vector2 scaling;//2014-May-31
        public int flip;//0 = none, 1 = left flip
        PartType pType;



        /// <summary>
        /// A new part is unused and has unit scale; its type defaults to Head, the enum's zero
        /// value.
        /// </summary>
        public Part()
        {
            iIndex = -1;
            scaling = new Vector2(1f, 1f);
        }

        public Part(Part p1)
        {
            // When copying an unused part, the type is not copied, so the new part keeps the
            // default Head type.
            Copy(p1);
        }

        public void Copy(Part p1)
        {
            location = p1.location;
            rotation = p1.rotation;
            scaling = p1.scaling;
            // A source with idx -1 leaves this part's type as it was, while its ID still becomes
            // -1.
            if (p1.iIndex != -1)
            {
                pType = p1.pType;
            }
            iIndex = p1.iIndex;
            flip = p1.flip;
        }



        public int idx
        {
            get { return iIndex; }
            set
            {
                iIndex = value; 
                
                //Setting the idx will determine this part's type from the id
                if (iIndex != -1)
                {
                    pType = CHARDATA.PartTypeFromID(iIndex);
                }
            }
        }

        public PartType PartType { get { return pType; } }

        public bool IsInitialized { get { return iIndex != -1; } }
    }
}
