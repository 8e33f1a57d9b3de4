namespace EvriVia.Helpers
{
    using Microsoft.Xna.Framework.Graphics;

    public struct TEXTUREANDSTRING
    {
        /// <summary>
        /// A texture paired with a text label.
        /// </summary>
        public Texture2D Texture;
        public string Text;

        public TEXTUREANDSTRING(Texture2D m_tex, string m_sz)
        {
            Texture = m_tex;
            Text = m_sz;
        }
    }
}
