/*
 * Pairs a body part id with an animation cursor; because the cursor is a class reference, copies
 * of this struct share one cursor.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using EvriVia.Avatars;

//self-explanatory struct

internal struct BodyPartBinding
{
    public AnimationBodyPartID bodyPartId;
    public AnimationCursor cursor;
    public BodyPartBinding(AnimationBodyPartID part_,
    AnimationCursor cursor_)
    {
        this.bodyPartId = part_;
        this.cursor = cursor_;
    }

}
