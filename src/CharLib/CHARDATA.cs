using System.Linq;
using Microsoft.Xna.Framework;

namespace CharLib
{
    /// <summary>
    /// Per-type arrays here are indexed by (int)PartType and must keep iNumPartTypes (5) entries in
    /// the same order.
    /// </summary>
    public static class CHARDATA
    {
        /// <summary>
        /// File version
        /// </summary>
        public const int iFileVersion = 5;

        /// <summary>
        /// Number of animations
        /// </summary>
        public const int iNumAnimations = 64;

        /// <summary>
        /// Total number of frames across all animations
        /// </summary>
        public const int iNumFrames = 512;

        /// <summary>
        /// Number of animation frame scripts
        /// </summary>
        public const int iNumScripts = 4;

        /// <summary>
        /// Number of parts in a frame
        /// </summary>
        public const int iNumPartsPerFrame = 16;

        /// <summary>
        /// Maximum number of key frames for each animation
        /// </summary>
        public const int iNumKeyframesPerAnimation = 64;

        /// <summary>
        /// Number of Parts
        /// </summary>
        public const int iNumPartTypes = 5;

        /// <summary>
        /// Number of sheets per part
        /// </summary>
        public static int[] iSpriteSheetCount = { 1, 1, 1, 1, 1 };
        /// <summary>
        /// These constants are separate from iSpriteSheetCount, so changing one does not change the
        /// other.
        /// </summary>
        public const int iNumSheetsHead = 1;
        public const int iNumSheetsTorso = 1;
        public const int iNumSheetsLegs = 1;
        public const int iNumSheetsHand = 1;
        public const int iNumSheetsFeature = 1;

        /// <summary>
        /// Top part ID value
        /// </summary>
        public const int iTopPartID = 1000;

        /// <summary>
        /// Sprite dimensions for each part type
        /// </summary>
        public static Point[] ptSpriteSizes = { new Point(256, 256), new Point(256, 256), new Point(256, 256), new Point(128, 128), new Point(128, 128) };

        /// <summary>
        /// Amounts by which parts are scaled in XNA
        /// </summary>
        public static float[] fPartScalingAmounts = { 1.0f, 1.0f, 1.0f, 1.0f, 1.0f };

        /// <summary>
        /// An array of the lowest ID value for each part type
        /// </summary>
        public static int[] iIDStarts = { 0, 64, 128, 192, 256 };

        /// <summary>
        /// An array of the lowest ID values for each feature type in the data loaded by the editor (which is different from the game).
        /// </summary>
        public static int[] iFeatureIDStartsEditor = { 256, 257, 258 };

        /// <summary>
        /// An array of the lowest ID values for each feature type in the data loaded by the game.
        /// </summary>
        public static int[] iFeatureIDStartsGame = { 256, 260, 266 };

        /// <summary>
        /// An array containing the number of indices to use on each feature type.
        /// </summary>
        public static int[] iFeatureIndexCounts = { 1, 2, 1, };

        /// <summary>
        /// Gets a specific part's ID value given its part type and index.
        /// </summary>
        /// <param name="partType">The part type.</param>
        /// <param name="iIndex">The part's index for this part type. (IE, "Shirt 2")</param>
        /// <returns>The part ID</returns>
        public static int IDFromPartType( PartType partType, int iIndex ) { return iIDStarts[ (int)partType ] + iIndex; }

        /// <summary>
        /// An array containing strings of the part names for each part's index
        /// </summary>
        public static string[] szPartNames = { "Hts", "Tf", "Lgs", "Hs", "Ftrs"  ,};

        /// <summary>
        /// Gets the part name given its ID
        /// </summary>
        /// <param name="iID">The part ID</param>
        /// <returns>The part name</returns>
        public static string PartNameFromID( int iID ) { return szPartNames[ (int)PartTypeFromID( iID ) ]; }

        /// <summary>
        /// Gets the feature type given its ID in the editor. (Any feature type that can be selected is permitted)
        /// </summary>
        /// <param name="iID">The feature ID</param>
        /// <returns>The feature type</returns>
        public static FeatureType FeatureTypeFromIDEditor( int[] iFeatureIDStarts, int iID )
        {
            // The starts must be ascending, because the first range whose upper bound reaches iID
            // wins.
            for ( int i = 0; i < iFeatureIDStarts.Length; i++ )
            {
                int iRangeEnd;
                // Each range ends one below the next start; the last range always ends at 999.
                if ( i < iFeatureIDStarts.Length - 1 ) iRangeEnd = iFeatureIDStarts[ i + 1 ] - 1;
                else iRangeEnd = 999;

                // No lower bound is checked, so an ID below the first start still maps to type 0.
                if ( iID <= iRangeEnd ) return (FeatureType)i;
            }

            // Only IDs above 999 get here; PartNameFromID would then index szPartNames with -1 and
            // throw.
            return (FeatureType)( -1 );
        }

        public static FeatureType FeatureTypeFromIDEditor( int iID )
        {
            return FeatureTypeFromIDEditor( iFeatureIDStartsEditor, iID );
        }

        public static FeatureType FeatureTypeFromIDGame( int iID )
        {
            // The game uses the same lookup with its own starts: ID 262 falls in 260..265, giving
            // type 1.
            return FeatureTypeFromIDEditor( iFeatureIDStartsGame, iID );
        }

        /// <summary>
        /// Gets the PartType given a certain ID
        /// </summary>
        /// <param name="iID">The ID</param>
        /// <returns>The PartType</returns>
        public static PartType PartTypeFromID( int iID )
        {
            for ( int i = 0; i < iIDStarts.Length; i++ )
            {
                int iRangeEnd;
                // With {0, 64, 128, 192, 256}, ID 130 falls in 128..191 and gives type 2, and ID
                // 300 falls in 256..999 and gives type 4.
                if ( i < iIDStarts.Length - 1 ) iRangeEnd = iIDStarts[ i + 1 ] - 1;
                else iRangeEnd = 999;

                if ( iID <= iRangeEnd ) return (PartType)i;
            }

            return (PartType)( -1 );
        }
    }
}
