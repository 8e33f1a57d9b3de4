// Stand-in for the avatar enums of Microsoft.Xna.Framework.GamerServices (Xbox-only XNA 4.0):
// AvatarBone, AvatarAnimationPreset, AvatarBodyType, AvatarRendererState, AvatarEye,
// AvatarEyebrow and AvatarMouth, with the members the code names. AvatarBone and
// AvatarAnimationPreset keep XNA's numbers (bones 0..70, as FakePoses and the parent table follow).
namespace Microsoft.Xna.Framework.GamerServices
{
	public enum AvatarBone
	{
		Root = 0,
		LegLeftUpper = 2,
		LegRightUpper = 3,
		Head = 19,
		ShoulderLeft = 20,
		ShoulderRight = 22
	}

	public enum AvatarAnimationPreset
	{
		Stand0 = 0,
		Stand1 = 1,
		Stand2 = 2,
		Stand3 = 3,
		Stand4 = 4,
		Stand5 = 5,
		Stand6 = 6,
		Stand7 = 7
	}

	public enum AvatarBodyType
	{
		Female = 0,
		Male = 1
	}

	public enum AvatarRendererState
	{
		Ready = 1
	}

	public enum AvatarEye
	{
		Neutral = 0,
		Blink,
		Confused,
		Happy,
		Laughing,
		LookUp,
		Sleepy,
		Squint,
		Surprised
	}

	public enum AvatarEyebrow
	{
		Neutral = 0,
		Angry,
		Confused,
		Raised
	}

	public enum AvatarMouth
	{
		Neutral = 0,
		Angry,
		Confused,
		Happy,
		Laughing,
		PhoneticAi,
		PhoneticFv,
		PhoneticW,
		Shocked
	}
}
