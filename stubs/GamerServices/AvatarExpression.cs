// Stand-in for Microsoft.Xna.Framework.GamerServices.AvatarExpression (Xbox-only XNA 4.0): the
// face of an avatar (eyes, eyebrows, mouth); the default value is all Neutral.
namespace Microsoft.Xna.Framework.GamerServices
{
	public struct AvatarExpression
	{
		public AvatarEye LeftEye { get; set; }
		public AvatarEye RightEye { get; set; }
		public AvatarEyebrow LeftEyebrow { get; set; }
		public AvatarEyebrow RightEyebrow { get; set; }
		public AvatarMouth Mouth { get; set; }
	}
}
