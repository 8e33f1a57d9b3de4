/*
 * Pairs a body part id with an array of avatar bones; the array is held by reference, not copied.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EvriVia.Avatars;

internal struct BodyPartBones
{
    public AnimationBodyPartID bodyPartId;
    public AvatarBone[] bones;
    public BodyPartBones(AnimationBodyPartID bodyPartID, AvatarBone[] avatarBones)
    {

        this.bodyPartId = bodyPartID;
        this.bones = avatarBones;
    }


}
