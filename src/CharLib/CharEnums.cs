/*
 * Enumerations of facial feature kinds and body part kinds, each ending with a MAX count value.
 */
namespace CharLib
{
    public enum FeatureType
    {
        Brow = 0,
        Eye = 1,
        Mouth = 2,
        MAX = 3,
    }

    public enum PartType
    {
        Head = 0,
        Torso = 1,
        Legs = 2,
        Hand = 3,
        Feature = 4,
        MAX = 5,
    }
}
