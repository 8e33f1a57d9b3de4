/*
 * Pairs a Texture2D with a string as one value; the constructor sets both fields.
 */
namespace EvriVia.Helpers
{
    using Microsoft.Xna.Framework.Graphics;

    public struct TEXTUREANDSTRING
    {
        public Texture2D Texture;
        public string Text;

        public TEXTUREANDSTRING(Texture2D tex, string sz)
        {
            Texture = tex;
            Text = sz;
        }
    }
}
