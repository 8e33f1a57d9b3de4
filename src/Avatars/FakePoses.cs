/*
 * Holds a fixed avatar skeleton as static arrays: a parent index for each bone, a bind-pose matrix
 * for each bone, and a per-bone animation pose that starts as all identity. ParentBones and
 * BindPose each hold 71 entries and are filled by field initializers before the class is first
 * used. AnimationPose stays null until Initialize is called, so any code that reads it first gets
 * null. Because every member is static and public, all callers share and can overwrite the same
 * arrays.
 */
using Microsoft.Xna.Framework;
using EvriVia.PureHelpers;

namespace EvriVia.Avatars
{
	/// <summary>
	/// Static class with no instances, so every member is reached through FakePoses itself and each
	/// change is seen by every caller.
	/// </summary>
	public static class FakePoses
	{
		/// <summary>
		/// Allocates a new AnimationPose array and sets each element to identity. Its length comes
		/// from AvatarRendererW.BoneCount, not from the 71 entries of the tables below. Calling it
		/// again replaces the whole array, so any code still holding the old reference keeps the
		/// old contents and no longer sees later writes.
		/// </summary>
		public static void Initialize()
		{
			// Matrix is a struct, so a fresh array holds all-zero matrices, which map every point
			// to the origin; the loop below is what turns each entry into a usable pose.
			FakePoses.AnimationPose = new Matrix[AvatarRendererW.BoneCount];
			// Bounded by the array's own length, so it always matches whatever BoneCount returned.
			for (int i = 0; i < FakePoses.AnimationPose.Length; i++)
			{
				// Identity means no change, so until something writes a new matrix into a slot,
				// that bone adds no movement of its own.
				FakePoses.AnimationPose[i] = Matrix.Identity;
			}
		}

		/// <summary>
		/// Per-bone matrices written at run time. Nothing in this class resets individual entries
		/// after Initialize, so values written by one caller stay until overwritten.
		/// </summary>
		public static Matrix[] AnimationPose;

		/// <summary>
		/// Parent of each bone, indexed by bone. Entry 0 is -1 and marks the root; every other
		/// entry names a bone with a smaller index, for example bone 5 has parent 1 and bone 19 has
		/// parent 14. Because parents always come first, a single pass from index 0 upward that
		/// combines each bone with its parent's finished result reaches every parent before its
		/// children, and any inserted or reordered entry must keep that order. Bones 1 to 4 hang
		/// directly from the root, and bones 33 and 36 each have seven children.
		/// </summary>
		public static int[] ParentBones = new int[]
		{
			-1,
			0,
			0,
			0,
			0,
			1,
			2,
			2,
			3,
			3,
			1,
			6,
			5,
			6,
			5,
			8,
			5,
			8,
			5,
			14,
			12,
			11,
			16,
			15,
			14,
			20,
			20,
			20,
			22,
			22,
			22,
			25,
			25,
			25,
			28,
			28,
			28,
			33,
			33,
			33,
			33,
			33,
			33,
			33,
			36,
			36,
			36,
			36,
			36,
			36,
			36,
			37,
			38,
			39,
			40,
			43,
			44,
			45,
			46,
			47,
			50,
			51,
			52,
			53,
			54,
			55,
			56,
			57,
			58,
			59,
			60
		};

		/// <summary>
		/// One matrix per bone index, 71 in all like ParentBones, each given as the sixteen XNA
		/// Matrix fields M11 through M44 row by row. XNA treats vectors as rows, so the first three
		/// rows hold rotation and scale and the first three values of the fourth row hold the
		/// translation. Diagonal values such as 0.88 or 0.92 scale that bone's axes, and values
		/// near 1E-25 are effectively zero. Entry 0 has -1.05, 1.05 and -1.05 on its diagonal: a
		/// uniform scale of 1.05 combined with a half turn about Y, since X and Z are both negated.
		/// </summary>
		public static Matrix[] BindPose = new Matrix[]
		{
			new Matrix(-1.05f, 3.351485E-16f, 1.251697E-07f, 0f, 3.351486E-16f, 1.05f, -1.748601E-16f, 0f, -1.251697E-07f, -1.748601E-16f, -1.05f, 0f, 6.494639E-06f, 0.8157685f, -0.00909211f, 1f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, -7.071068E-06f, 0.02402931f, -4.082918E-06f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.09005711f, -0.1072602f, 0.008654863f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, -0.09005711f, -0.1072602f, 0.008654863f, 0.9999999f),
			new Matrix(0.92f, 0f, -7.940933E-25f, 0f, 0f, 1f, -1.985233E-25f, 0f, 7.61006E-25f, 2.067951E-25f, 0.96f, 0f, 0f, 0.03059953f, -2.910383E-11f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, 0f, 0.1158395f, -0.007715893f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0f, -0.2889061f, -0.01396209f, 0.9999999f),
			new Matrix(0.88f, 0f, -7.279188E-25f, 0f, 0f, 1f, -1.819797E-25f, 0f, 7.279188E-25f, 2.067951E-25f, 0.88f, 0f, 0f, -0.144453f, -0.006491147f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, 0f, -0.2889061f, -0.01396209f, 0.9999999f),
			new Matrix(0.88f, 4.135903E-25f, 0f, 0f, -3.639594E-25f, 1f, -1.819797E-25f, 0f, 0f, 2.067951E-25f, 0.88f, 0f, 0f, -0.144453f, -0.006491147f, 0.9999999f),
			new Matrix(0.84f, 4.135903E-25f, 0f, 0f, -3.474158E-25f, 1f, -1.737079E-25f, 0f, 0f, 2.067951E-25f, 0.84f, 0f, 7.071067E-06f, 0.06121063f, -0.005139845f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.006229609f, -0.2791719f, -0.02728323f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, 0.007396336f, 0.1224098f, 0.01427236f, 0.9999999f),
			new Matrix(0.88f, 0f, -7.279188E-25f, 0f, 0f, 1f, -1.819797E-25f, 0f, 7.279188E-25f, 2.067951E-25f, 0.88f, 0f, 0.002743572f, -0.1371553f, -0.01205149f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, 0f, 0.1737708f, -0.01882024f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.006243757f, -0.2791719f, -0.02728323f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.007396336f, 0.1224098f, 0.01427236f, 0.9999999f),
			new Matrix(0.88f, 4.135903E-25f, 0f, 0f, -3.639594E-25f, 1f, -1.819797E-25f, 0f, 0f, 2.067951E-25f, 0.88f, 0f, -0.00275772f, -0.1371553f, -0.01205149f, 0.9999999f),
			new Matrix(0.96f, 4.135903E-25f, 0f, 0f, -3.970467E-25f, 1f, -1.902515E-25f, 0f, 0f, 2.067951E-25f, 0.92f, 0f, 0f, 0.0434398f, -0.004703019f, 0.9999999f),
			new Matrix(0.95f, 3.929107E-25f, 0f, 0f, -3.929107E-25f, 0.95f, -1.964554E-25f, 0f, 0f, 1.964554E-25f, 0.95f, 0f, 0f, 0.100586f, 0.01940812f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.1176201f, 6.937608E-05f, -0.02792418f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.006682157f, -0.08587508f, 0.1141176f, 1f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.1176201f, 6.937236E-05f, -0.02792418f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.006682158f, -0.08587508f, 0.1141176f, 0.9999999f),
			new Matrix(0.88f, 4.135903E-25f, 0f, 0f, -3.639594E-25f, 1f, -1.819797E-25f, 0f, 0f, 2.067951E-25f, 0.88f, 0f, 0f, 0.03353249f, 0.006466653f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.2201223f, -0.005196214f, 0.0007593426f, 0.9999999f),
			new Matrix(1f, 0f, -7.279188E-25f, 0f, 0f, 0.88f, -1.819797E-25f, 0f, 8.271805E-25f, 1.819797E-25f, 0.88f, 0f, 0.1100541f, -0.001905322f, 0.0002776085f, 0.9999999f),
			new Matrix(1f, 0f, -7.279188E-25f, 0f, 0f, 0.88f, -1.819797E-25f, 0f, 8.271805E-25f, 1.819797E-25f, 0.88f, 0f, 0.004398212f, 0f, -5.820766E-11f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.2201223f, -0.005196217f, 0.0007593426f, 0.9999999f),
			new Matrix(1f, 3.639594E-25f, 0f, 0f, -4.135903E-25f, 0.88f, -1.819797E-25f, 0f, 0f, 1.819797E-25f, 0.88f, 0f, -0.1100541f, -0.001905326f, 0.0002776086f, 0.9999999f),
			new Matrix(1f, 3.639594E-25f, 0f, 0f, -4.135903E-25f, 0.88f, -1.819797E-25f, 0f, 0f, 1.819797E-25f, 0.88f, 0f, -0.004398196f, -3.72529E-09f, 0f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.1130734f, -0.002655864f, 0.00172689f, 0.9999999f),
			new Matrix(1f, 0f, -7.279188E-25f, 0f, 0f, 0.88f, -1.819797E-25f, 0f, 8.271805E-25f, 1.819797E-25f, 0.88f, 0f, 0.08480331f, -0.001720548f, 0.001122681f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.1696137f, -0.003995299f, 0.002584211f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.1130735f, -0.002655867f, 0.00172689f, 0.9999999f),
			new Matrix(1f, 3.639594E-25f, 0f, 0f, -4.135903E-25f, 0.88f, -1.819797E-25f, 0f, 0f, 1.819797E-25f, 0.88f, 0f, -0.08480334f, -0.001720551f, 0.001122681f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.1696136f, -0.003995303f, 0.002584211f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.09212189f, -0.02434099f, 0.03605649f, 1f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.09366339f, -0.02339423f, 0.009479524f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.08793581f, -0.02604997f, -0.01582371f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.07674938f, -0.02977967f, -0.03964907f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.06290424f, -0.1572471f, -5.820766E-11f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.09434927f, -0.09435052f, -4.082976E-06f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, -7.09109E-06f, 0f, 0.008413996f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.0921219f, -0.02434098f, 0.03605649f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.09366339f, -0.02339423f, 0.009479524f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.0879358f, -0.02604998f, -0.01582371f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.07673525f, -0.02977968f, -0.03964907f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.06290423f, -0.1572471f, 0f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.09434932f, -0.09435052f, -4.082918E-06f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, 7.033348E-06f, -3.72529E-09f, 0.008413996f, 0.9999999f),
			new Matrix(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0.03987372f, -3.72529E-09f, 0.0003306809f, 1f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.04226375f, 0f, -1.224695E-05f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.0405314f, 0f, -0.0002939367f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.03423101f, 0f, -0.0003061893f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.05561399f, -0.03163875f, 0.04206998f, 1f),
			new Matrix(1f, 4.135903E-25f, 8.271805E-25f, 0f, -4.135903E-25f, 1f, 0f, 0f, -8.271805E-25f, 0f, 1f, 0f, -0.03987378f, 0f, 0.000330681f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.0422638f, -3.72529E-09f, -1.224689E-05f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.04051721f, -3.72529E-09f, -0.0002939366f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.03424519f, -3.72529E-09f, -0.0003061891f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.05561393f, -0.03163874f, 0.04206999f, 0.9999999f),
			new Matrix(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0.02873683f, -3.72529E-09f, -2.910383E-11f, 1f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.0298894f, 0f, 1.224678E-05f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.02934492f, 0f, -1.164153E-10f, 0.9999999f),
			new Matrix(1f, 0f, -8.271805E-25f, 0f, 0f, 1f, -2.067951E-25f, 0f, 8.271805E-25f, 2.067951E-25f, 1f, 0f, 0.02515888f, 0f, -2.328306E-10f, 0.9999999f),
			new Matrix(1f, 0f, 0f, 0f, 0f, 1f, 0f, 0f, 0f, 0f, 1f, 0f, 0.02728015f, -0.01478017f, 0.01658304f, 1f),
			new Matrix(1f, 4.135903E-25f, 8.271805E-25f, 0f, -4.135903E-25f, 1f, 0f, 0f, -8.271805E-25f, 0f, 1f, 0f, -0.02873683f, 0f, 0f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.02987522f, -3.72529E-09f, 1.224683E-05f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.0293591f, -3.72529E-09f, 0f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 0f, 0f, -4.135903E-25f, 1f, -2.067951E-25f, 0f, 0f, 2.067951E-25f, 1f, 0f, -0.02515888f, -3.72529E-09f, 0f, 0.9999999f),
			new Matrix(1f, 4.135903E-25f, 8.271805E-25f, 0f, -4.135903E-25f, 1f, 0f, 0f, -8.271805E-25f, 0f, 1f, 0f, -0.02728015f, -0.01478016f, 0.01658304f, 0.9999999f)
		};
	}
}
