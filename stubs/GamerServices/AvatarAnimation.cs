// Stand-in for Microsoft.Xna.Framework.GamerServices.IAvatarAnimation and AvatarAnimation
// (Xbox-only XNA 4.0). The preset's keyframes live on the console, so a preset here holds every
// bone still (identity transforms, AvatarRenderer.BoneCount of them) and only its position moves:
// Update advances it, wrapping at Length when looping and stopping at Length (or zero) otherwise.
using System;
using System.Collections.ObjectModel;

namespace Microsoft.Xna.Framework.GamerServices
{
	public interface IAvatarAnimation
	{
		ReadOnlyCollection<Matrix> BoneTransforms { get; }
		TimeSpan CurrentPosition { get; set; }
		AvatarExpression Expression { get; }
		TimeSpan Length { get; }
		void Update(TimeSpan elapsedAnimationTime, bool loop);
	}

	public class AvatarAnimation : IAvatarAnimation
	{
		static readonly TimeSpan s_tsPresetLength = TimeSpan.FromSeconds(4);

		readonly ReadOnlyCollection<Matrix> m_BoneTransforms;
		TimeSpan m_tsPosition;

		public AvatarAnimation(AvatarAnimationPreset animationPreset)
		{
			Matrix[] aBones = new Matrix[AvatarRenderer.BoneCount];
			for (int i = 0; i < aBones.Length; i++)
				aBones[i] = Matrix.Identity;
			m_BoneTransforms = new ReadOnlyCollection<Matrix>(aBones);
		}

		public ReadOnlyCollection<Matrix> BoneTransforms
		{
			get { return m_BoneTransforms; }
		}

		public TimeSpan CurrentPosition
		{
			get { return m_tsPosition; }
			set { m_tsPosition = value; }
		}

		public AvatarExpression Expression
		{
			get { return new AvatarExpression(); }
		}

		public TimeSpan Length
		{
			get { return s_tsPresetLength; }
		}

		public void Update(TimeSpan elapsedAnimationTime, bool loop)
		{
			long lTicks = (m_tsPosition + elapsedAnimationTime).Ticks;
			long lLength = s_tsPresetLength.Ticks;
			if (loop)
				lTicks = ((lTicks % lLength) + lLength) % lLength;
			else
				lTicks = Math.Max(0, Math.Min(lTicks, lLength));
			m_tsPosition = new TimeSpan(lTicks);
		}
	}
}
