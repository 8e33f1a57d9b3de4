// Stand-in for Microsoft.Xna.Framework.GamerServices.AvatarRenderer (Xbox-only XNA 4.0): a renderer,
// so a plain stand-in. It keeps what is set on it, is Ready at once and draws nothing. The skeleton
// keeps XNA's 71 bones and their parent table; the bind pose it reports is identity.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
	public class AvatarRenderer : IDisposable
	{
		public const int BoneCount = 71;

		static readonly ReadOnlyCollection<int> s_ParentBones = new ReadOnlyCollection<int>(new int[]
		{
			-1, 0, 0, 0, 0, 1, 2, 2, 3, 3, 1, 6, 5, 6, 5, 8, 5, 8, 5, 14, 12, 11, 16, 15, 14, 20, 20, 20,
			22, 22, 22, 25, 25, 25, 28, 28, 28, 33, 33, 33, 33, 33, 33, 33, 36, 36, 36, 36, 36, 36, 36,
			37, 38, 39, 40, 43, 44, 45, 46, 47, 50, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60
		});
		static readonly ReadOnlyCollection<Matrix> s_BindPose = CreateBindPose();

		public AvatarRenderer(AvatarDescription avatarDescription)
			: this(avatarDescription, true)
		{
		}

		public AvatarRenderer(AvatarDescription avatarDescription, bool useLoadingEffect)
		{
			World = View = Projection = Matrix.Identity;
		}

		static ReadOnlyCollection<Matrix> CreateBindPose()
		{
			Matrix[] aBones = new Matrix[BoneCount];
			for (int i = 0; i < BoneCount; i++)
				aBones[i] = Matrix.Identity;
			return new ReadOnlyCollection<Matrix>(aBones);
		}

		public Vector3 AmbientLightColor { get; set; }
		public Vector3 LightColor { get; set; }
		public Vector3 LightDirection { get; set; }
		public Matrix Projection { get; set; }
		public Matrix View { get; set; }
		public Matrix World { get; set; }

		public ReadOnlyCollection<Matrix> BindPose
		{
			get { return s_BindPose; }
		}

		public ReadOnlyCollection<int> ParentBones
		{
			get { return s_ParentBones; }
		}

		public AvatarRendererState State
		{
			get { return AvatarRendererState.Ready; }
		}

		public bool IsDisposed { get; private set; }

		public void Draw(IList<Matrix> bones, AvatarExpression expression)
		{
		}

		public void Dispose()
		{
			IsDisposed = true;
		}
	}
}
