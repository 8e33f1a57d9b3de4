/*
 * Default lighting values shared by avatar rendering: ambient and directional light colours, a
 * light direction with all three components equal, and a strongly negative colour vector.
 */
using Microsoft.Xna.Framework;

namespace EvriVia.Avatars
{
    public static class AvatarConstants
    {
        public static readonly Vector3 vcDefaultAvatarAmbientLightColor     = new Vector3(0.55f, 0.55f, 0.55f);
        public static readonly Vector3 vcDefaultAvatarLightColor            = new Vector3(0.4f, 0.4f, 0.4f);
        public static readonly Vector3 vDefaultAvatarLightDirection         = new Vector3(-1.7246f);

        public static readonly Vector3 vcSuperBlack = new Vector3(-20, -20, -20);
    }
}
