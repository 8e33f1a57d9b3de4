/*
 * Holds a struct that wraps an array of parts, and a helper that turns a numeric trigger index
 * into its display name.
 */
using System;
using EvriVia.PureHelpers;
using Microsoft.Xna.Framework;

namespace CharLib
{
    public struct PartArray//(separate brow, eyes and mouth parts so they stay where they are and don't scale strangely)
    {
        public Part[] Parts;
    }



    public class Triggers
    {
        public Triggers()
        {
        }



        /// <summary>
        /// A lookup by trigger index: indices 0 to 24 each return a fixed label, and any other
        /// value, including negatives, falls through to an empty string.
        /// </summary>
        public static string GetTrigName(int idx)
        {
            switch (idx)
            {
                case 0: return "Gender";
                case 2: return "Race";
                case 1: return "Size";

                case 4: return "Skin Color";

                case 8: return "Skin Texture";

                case 5: return "Hair Color";

                case 6: return "Hair Style";

                case 3: return "Head Shape";

                case 7: return "Eye Color";
                
                case 9: return "Clothes";

                //New portrait triggers
                case 10: return "Voice";//VoicePitch
                case 11: return "Hair Shine";
                case 12: return "Lipstick Color";
                case 13: return "Lipstick Texture";
                case 14: return "Eye Shadow Colour";
                case 15: return "Eye Shadow Type";
                case 16: return "Face Type 1";
                case 17: return "Face Type 2";
                case 18: return "Brow Type 1";
                case 19: return "Brow Type 2";
                case 20: return "Eye Type 1";
                case 21: return "Eye Type 2";
                case 22: return "Mouth Type 1";
                case 23: return "Mouth Type 2";
                case 24: return "Stubble Type";
            }

            // Callers can test for an empty result to detect an index with no trigger name.
            return string.Empty;
        }
    }
}
