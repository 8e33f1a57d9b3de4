using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CustomAvatarAnimation;
using EvriVia.Avatars;
using EvriVia.Graphics3D;
using EvriVia.Helpers;
using EvriVia.PureHelpers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// Parts 001 (the keyframe player), 006 (avatar frames, mixing, springs, blinking, expressions)
// and 007 (the 3D camera). Nothing here draws: the avatar renderer is a stand-in.
public class AvatarsTests
{
	// The content manager needs a graphics service to exist; this clip's readers use no device.
#pragma warning disable CS0067
	sealed class NoDevice : IGraphicsDeviceService
	{
		public GraphicsDevice GraphicsDevice { get { return null; } }
		public event EventHandler<EventArgs> DeviceCreated, DeviceDisposing, DeviceReset, DeviceResetting;
	}
#pragma warning restore CS0067

	static AvatarsTests()
	{
		InitAvatars.SetLogging(LoggingFactory.CreateLogging());
	}

	static readonly Matrix s_Bend = Matrix.CreateRotationX(0.5f);
	static TimeSpan MS(double ms) { return TimeSpan.FromMilliseconds(ms); }
	static bool Near(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < 1e-3f; }
	static bool Near(Matrix a, Matrix b) { return Enumerable.Range(0, 16).All(i => Math.Abs(a[i] - b[i]) < 1e-4f); }

	/// <summary>Every bone at its pose at 0 s (lower back, head and left shoulder bent), one more key halfway.</summary>
	static CustomAvatarAnimationData Clip(double fLengthMS, Matrix? pose = null)
	{
		var keys = Enumerable.Range(0, 71).Select(b => new AvatarKeyFrame(b, TimeSpan.Zero, b == 1 || b == 19 || b == 20 ? pose ?? s_Bend : Matrix.Identity)).ToList();
		keys.Add(new AvatarKeyFrame(70, MS(fLengthMS / 2), Matrix.Identity));
		return new CustomAvatarAnimationData("bend", MS(fLengthMS), keys, null);
	}

	static FullAnimation Load(int iStart, int iEnd, Vector3 vOffset)
	{
		var services = new GameServiceContainer();
		services.AddService(typeof(IGraphicsDeviceService), new NoDevice());
		var anim = new FullAnimation(new ContentManager(services, "Content"), "Avatars")
		{ szName = "wave", iStartFrame = iStart, iEndFrame = iEnd, vOffset = vOffset, BodyPart = AnimationBodyPartID.Arms };
		anim.StartLoadAndProcessDataThread();
		for (int i = 0; i < 200 && !anim.bIsLoaded; i++) Thread.Sleep(25);
		Assert.True(anim.bIsLoaded);
		return anim;
	}

	static T Field<T>(AvatarFrame f, string szName) { return (T)typeof(AvatarFrame).GetField(szName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); }
	static Matrix[] RendererBones(AvatarFrame f) { return Field<AvatarRendererW>(f, "myAvatarRenderer").BoneTransforms; }
	static AnimationSource Source(AvatarFrame f) { return Field<AnimationSource>(f, "myAnimationSource"); }

	[Fact]
	public void PlayerClampsLoopsEndsAndStepsBack()
	{
		Matrix a = Matrix.CreateTranslation(1, 0, 0), b = Matrix.CreateTranslation(2, 0, 0);
		var keys = new List<AvatarKeyFrame> { new AvatarKeyFrame(0, TimeSpan.Zero, a), new AvatarKeyFrame(0, MS(1000), b), new AvatarKeyFrame(1, MS(2000), b) };
		var p = new CustomAvatarAnimationPlayer("p", MS(3000), keys, null);
		Assert.Equal(a, p.BoneTransforms[0]);
		Assert.Equal(Matrix.Identity, p.BoneTransforms[2]);
		p.Update(MS(5000), false);
		// Without looping it stops on the last keyframe (2 s, short of Length) and says so.
		Assert.Equal(MS(2000), p.CurrentPosition);
		Assert.True(p.AnimationEnded);
		Assert.Equal(b, p.BoneTransforms[1]);
		// Stepping back after the forward pass ran off the end.
		p.Update(MS(-1500), false);
		Assert.Equal(MS(500), p.CurrentPosition);
		p.Update(MS(-1000), false);
		Assert.Equal(TimeSpan.Zero, p.CurrentPosition);
		// Looping wraps by the last keyframe's time and replays the frames from the start.
		var q = new CustomAvatarAnimationPlayer("q", MS(3000), keys, null);
		q.Update(MS(5000), true);
		Assert.Equal(MS(1000), q.CurrentPosition);
		Assert.False(q.AnimationEnded);
		Assert.Equal(b, q.BoneTransforms[0]);
		// A single pose (its only keyframe at zero) loops on, forward and back, holding that pose.
		var one = new CustomAvatarAnimationPlayer("one", MS(500), new List<AvatarKeyFrame> { new AvatarKeyFrame(0, TimeSpan.Zero, a) }, null);
		Assert.True(Task.Run(() => { one.Update(MS(16), true); one.Update(MS(-32), true); }).Wait(5000));
		Assert.Equal(a, one.BoneTransforms[0]);
	}

	[Fact]
	public void PlayerSteppingBackGivesThePoseAndExpressionAtTheNewTime()
	{
		Matrix rot = Matrix.CreateRotationX(1), up = Matrix.CreateTranslation(0, 2, 0);
		var keys = new List<AvatarKeyFrame> { new AvatarKeyFrame(5, TimeSpan.Zero, Matrix.Identity), new AvatarKeyFrame(6, TimeSpan.Zero, Matrix.Identity),
			new AvatarKeyFrame(6, MS(500), up), new AvatarKeyFrame(5, MS(1000), rot), new AvatarKeyFrame(7, MS(1500), Matrix.Identity) };
		var faces = new List<AvatarExpressionKeyFrame> { new AvatarExpressionKeyFrame(TimeSpan.Zero, new AvatarExpression { Mouth = AvatarMouth.Happy }),
			new AvatarExpressionKeyFrame(MS(800), new AvatarExpression { Mouth = AvatarMouth.Angry }) };
		var p = new CustomAvatarAnimationPlayer("p", MS(1500), keys, faces);
		p.Update(MS(1100), false);
		p.Update(MS(-700), false);
		Assert.Equal(MS(400), p.CurrentPosition);
		Assert.Equal(new[] { Matrix.Identity, Matrix.Identity }, new[] { p.BoneTransforms[5], p.BoneTransforms[6] });
		Assert.Equal(AvatarMouth.Happy, p.Expression.Mouth);
		// A looping step back past zero wraps by the last key's time: -300 ms is 1200 ms.
		p.Update(MS(-700), true);
		Assert.Equal(MS(1200), p.CurrentPosition);
		Assert.Equal(new[] { rot, up }, new[] { p.BoneTransforms[5], p.BoneTransforms[6] });
		Assert.Equal(AvatarMouth.Angry, p.Expression.Mouth);
	}

	[Fact]
	public void FullAnimationLoadsAndProcessesTheShippedClip()
	{
		var all = Load(0, 2, new Vector3(6, 0, 0)).m_CustomAvatarAnimationDataProcessed;
		// Three frames of 71 keyframes, 0.5 s apart: the clip runs one frame past the last.
		Assert.Equal(213, all.Keyframes.Count);
		Assert.Equal(MS(1500), all.Length);
		// The root carries the offset (divided by 6); the test bone is zeroed.
		Assert.All(all.Keyframes.Where(k => k.Bone == 0), k => Assert.Equal(1f, k.Transform.Translation.X, 4));
		Assert.All(all.Keyframes.Where(k => k.Bone == 27), k => Assert.Equal(Matrix.Identity, k.Transform));
		// A frame range keeps its frames only, rebased to start at zero.
		var second = Load(1, 1, Vector3.Zero).m_CustomAvatarAnimationDataProcessed;
		Assert.Equal(71, second.Keyframes.Count);
		Assert.All(second.Keyframes, k => Assert.Equal(TimeSpan.Zero, k.Time));
		Assert.Equal(MS(500), second.Length);
		Assert.NotEqual(Matrix.Identity, second.Keyframes[(int)AvatarBone.Head].Transform);
	}

	[Fact]
	public void ManagerMixesOnlyThePartsBonesWithFades()
	{
		var m = new AvatarAnimationManager();
		m.StartAnimation(Clip(1000), AnimationBodyPartID.Head, false, false);
		m.Update(MS(100), null);
		IList<Matrix> bones = m.CurrentBoneTransforms.MatrixList;
		// Halfway through the 200 ms fade-in the head is half bent; bones of other parts stay put.
		Assert.True(Near(Matrix.CreateRotationX(0.25f), bones[(int)AvatarBone.Head]));
		Assert.Equal(Matrix.Identity, bones[1]);
		Assert.Equal(Matrix.Identity, bones[(int)AvatarBone.ShoulderLeft]);
		m.Update(MS(400), null);
		Assert.True(Near(s_Bend, m.CurrentBoneTransforms.MatrixList[(int)AvatarBone.Head]));
		// The fade-out takes the last 200 ms: at 900 ms half is left.
		m.Update(MS(400), null);
		Assert.True(Near(Matrix.CreateRotationX(0.25f), m.CurrentBoneTransforms.MatrixList[(int)AvatarBone.Head]));
		Assert.False(m.AllTracksAreEmpty);
		m.Update(MS(200), null);
		Assert.True(m.AllTracksAreEmpty);
		Assert.Equal(Matrix.Identity, m.CurrentBoneTransforms.MatrixList[(int)AvatarBone.Head]);

		// Arms take the shoulders and every bone below them, over the base pose given.
		var arms = new AvatarAnimationManager();
		arms.StartAnimation(Clip(1000), AnimationBodyPartID.Arms, true, false);
		arms.Update(MS(300), Enumerable.Repeat(Matrix.CreateTranslation(0, 1, 0), 71).ToList());
		bones = arms.CurrentBoneTransforms.MatrixList;
		Assert.True(Near(s_Bend, bones[(int)AvatarBone.ShoulderLeft]));
		Assert.Equal(Matrix.Identity, bones[70]);
		Assert.Equal(Matrix.CreateTranslation(0, 1, 0), bones[1]);
		// Looping plays on; a new clip on a playing part crossfades over 200 ms, without its own fade-in.
		arms.Update(MS(5000), null);
		arms.StartAnimation(Clip(1000, Matrix.Identity), AnimationBodyPartID.Arms, true, false);
		arms.Update(MS(100), null);
		Assert.True(Near(Matrix.CreateRotationX(0.25f), arms.CurrentBoneTransforms.MatrixList[(int)AvatarBone.ShoulderLeft]));

		// A clip queued behind a one-shot starts, fading in, when that one has played through.
		var q = new AvatarAnimationManager();
		q.StartAnimation(Clip(1000), AnimationBodyPartID.Head, false, false);
		q.StartAnimation(Clip(1000), AnimationBodyPartID.Head, false, true);
		q.Update(MS(1000), null);
		Assert.False(q.AllTracksAreEmpty);
		q.Update(MS(500), null);
		Assert.True(Near(s_Bend, q.CurrentBoneTransforms.MatrixList[(int)AvatarBone.Head]));
		q.Update(MS(600), null);
		Assert.True(q.AllTracksAreEmpty);
	}

	[Fact]
	public void FullBoneListBlendsListedBonesOnly()
	{
		FullBoneList a = new FullBoneList(), b = new FullBoneList();
		b.MatrixList[3] = Matrix.CreateRotationY(1f) * Matrix.CreateTranslation(4, 0, 0);
		b.MatrixList[4] = b.MatrixList[3];
		var r = FullBoneList.AnimationBlend(a, b, new List<int> { 3 }, 0.5f);
		Assert.True(Near(Matrix.CreateRotationY(0.5f) * Matrix.CreateTranslation(2, 0, 0), r.MatrixList[3]));
		Assert.Equal(Matrix.Identity, r.MatrixList[4]);
		Assert.Equal(Matrix.Identity, a.MatrixList[3]);
		Assert.True(Near(b.MatrixList[4], FullBoneList.AnimationBlend(a, b, null, 1f).MatrixList[4]));
	}

	[Fact]
	public void SpringsPullBackAndDampen()
	{
		var s = new SpringV3(2f, 1f, 0.5f);
		s.Update(MS(500));
		Vector3 p1 = s.Value;
		Assert.NotEqual(Vector3.Zero, p1);
		// Without impulses: velocity (p1) minus strength * position * seconds, then halved.
		s.SetParameters(2f, 0f, 0.5f);
		s.Update(MS(500));
		Assert.True(Near(p1, s.Value));
		s.Update(MS(500));
		Assert.True(Near(p1 / 2, s.Value));

		var m = new AvatarSpringManager();
		m.AddBones(new[] { AvatarBone.Head }, 2f, 1f, 0.5f);
		m.Update(MS(16));
		Assert.NotEqual(Vector3.Zero, m.SpringArray[(int)AvatarBone.Head].Value);
		Assert.Equal(1, m.SpringArray.Count(x => x != null));
	}

	[Fact]
	public void BlinkStateAlternatesOneStepPerUpdate()
	{
		var b = new BlinkState(80, 100, 101);
		b.Update(MS(100));
		Assert.False(b.Blinking);
		b.Update(MS(10000));
		Assert.True(b.Blinking);
		b.Update(MS(10000));
		Assert.False(b.Blinking);
		Assert.Throws<ArgumentOutOfRangeException>(() => new BlinkState(80, 200, 100));
	}

	[Fact]
	public void ExpressionsAreBuiltOnce()
	{
		AvatarExpressions.Initialize();
		Assert.Equal(8, AvatarExpressions.RestingExpressions.Length);
		Assert.Equal(8, AvatarExpressions.RestingExpressionNames.Length);
		Assert.Equal(AvatarEye.Squint, AvatarExpressions.Focused.LeftEye);
		Assert.Equal(AvatarMouth.Neutral, AvatarExpressions.RestingExpressions[0].Mouth);
		Assert.Contains(AvatarExpressions.RandomRestingExpression, AvatarExpressions.RestingExpressions);
	}

	[Fact]
	public void FrameHandsBackToPresetsAfterCustomAndMixedClips()
	{
		var f = new AvatarFrame(HelpAvatar.GetAvatarToAdd(PlayerIndex.One));
		Assert.Equal("Player1", f.Name);
		Assert.True(f.IsLoaded);
		Vector3 vRest = f.GetLocationOfBoneInWorldSpace(AvatarBone.Head);
		// A preset plays and there is no custom player to jump.
		f.JumpToRandomAnimationTime();
		var wave = Load(0, 2, Vector3.Zero);

		// One-shot custom clip: its middle frame bends the back, so the head moves, then a preset takes over.
		f.StartCustomAnimation(wave, false);
		f.Update(MS(600));
		Assert.False(Near(vRest, f.GetLocationOfBoneInWorldSpace(AvatarBone.Head)));
		f.Update(MS(600));
		Assert.Equal(AnimationSource.Preset, Source(f));
		f.Update(MS(16));
		Assert.True(Near(vRest, f.GetLocationOfBoneInWorldSpace(AvatarBone.Head)));

		// Mixed one-shot on the arms: the head keeps its place; when the track empties a preset plays.
		f.StartAnimationInAnimationManager(wave, false, false);
		Assert.Equal(AnimationSource.CustomStack, Source(f));
		f.Update(MS(600));
		Assert.True(Near(vRest, f.GetLocationOfBoneInWorldSpace(AvatarBone.Head)));
		Assert.NotEqual(Matrix.Identity, RendererBones(f)[(int)AvatarBone.ShoulderLeft]);
		f.Update(MS(1000));
		Assert.Equal(AnimationSource.Preset, Source(f));
		f.Update(MS(16));
		Assert.Equal(Matrix.Identity, RendererBones(f)[(int)AvatarBone.ShoulderLeft]);

		// Looping custom clip keeps playing.
		f.StartCustomAnimation(wave, true);
		f.Update(MS(2600));
		Assert.False(Near(vRest, f.GetLocationOfBoneInWorldSpace(AvatarBone.Head)));
	}

	[Fact]
	public void FramePlacesTurnsAndPicksTheAvatar()
	{
		var f = new AvatarFrame(AvatarDescription.CreateRandom());
		f.Position = new Vector3(5, 0, 0);
		f.SetAdditionalHeadRotation(0.3f, 0f);
		f.Update(TimeSpan.Zero);
		// Bind pose times scale 6, then moved to Position.
		Assert.True(Near(new Vector3(5, 0.8157685f * 6, -0.0545527f), f.GetLocationOfBoneInWorldSpace(AvatarBone.Root)));
		Assert.True(Near(Matrix.CreateRotationZ(0.3f), RendererBones(f)[(int)AvatarBone.Head]));
		f.ResetAdditionalHeadRotation();
		f.Update(TimeSpan.Zero);
		Assert.Equal(Matrix.Identity, RendererBones(f)[(int)AvatarBone.Head]);
		// Picking: a sphere of radius 3 about the point 3 up.
		Assert.Equal(7f, f.IntersectedByRay(new Ray(new Vector3(5, 3, 10), -Vector3.UnitZ)).Value, 3);
		Assert.Null(f.IntersectedByRay(new Ray(new Vector3(9, 3, 10), -Vector3.UnitZ)));
		// Springs on the lower back move the head.
		Vector3 vHead = f.GetLocationOfBoneInWorldSpace(AvatarBone.Head);
		f.AddJointRotationSprings(new[] { (AvatarBone)1 }, 2f, 0.2f, 0.5f);
		f.Update(MS(16));
		Assert.False(Near(vHead, f.GetLocationOfBoneInWorldSpace(AvatarBone.Head)));
		// Blink settings take effect at once: with both bounds at 10 ms a blink starts after 11 ms.
		f.MinTimeBetweenBlinks = 10;
		f.MaxTimeBetweenBlinks = 11;
		f.Update(MS(11));
		Assert.True(Field<BlinkState>(f, "m_BlinkState").Blinking);
	}

	static Camera NewCamera(Vector3 vPosition, Vector3 vInterest, float? fLowestAngle = null, float? fLowestY = null)
	{
		return new Camera(vPosition, vInterest, Vector3.Zero, 45f, 4f / 3f, 0.1f, 100f, 5f, 20f, fLowestAngle, fLowestY);
	}

	[Fact]
	public void CameraOrbitsDolliesAndPansWithinBounds()
	{
		var c = NewCamera(new Vector3(0, 0, 10), Vector3.Zero);
		c.Orbit(-MathHelper.PiOver2, 0);
		Assert.True(Near(new Vector3(10, 0, 0), c.Position));
		c = NewCamera(new Vector3(0, 0, 10), Vector3.Zero, 0.2f);
		c.Orbit(0, 1f);
		Assert.Equal(10 * (float)Math.Sin(0.2), c.Position.Y, 3);
		Assert.Equal(10f, c.Position.Length(), 3);

		c = NewCamera(new Vector3(0, 0, 10), Vector3.Zero);
		c.Dolly(20, 0, false);
		Assert.True(Near(new Vector3(0, 0, 20), c.Position));
		c.Dolly(-17, 0, false);
		Assert.True(Near(new Vector3(0, 0, 5), c.Position));
		Assert.Equal(Vector3.Zero, c.Interest);

		c = NewCamera(new Vector3(0, 2, 10), new Vector3(0, 2, 0), null, 1f);
		c.Pan(0, -0.5f);
		Assert.Equal(1f, c.Position.Y, 4);
		Assert.Equal(1f, c.Interest.Y, 4);
	}

	[Fact]
	public void CameraMovesOverTime()
	{
		var c = NewCamera(new Vector3(0, 0, 10), Vector3.Zero);
		c.InitiateMove(new Vector3(0, 10, 10), new Vector3(0, 2, 0), 1000, LerpType.Linear);
		Assert.Equal(CameraState.Moving, c.CameraState);
		c.Update(new GameTimeM(TimeSpan.Zero, MS(500)));
		Assert.True(Near(new Vector3(0, 5, 10), c.Position));
		// A new interest while moving becomes the move's target.
		c.ChangeInterest(new Vector3(0, 4, 0));
		c.Update(new GameTimeM(TimeSpan.Zero, MS(600)));
		Assert.Equal(CameraState.Free, c.CameraState);
		Assert.True(Near(new Vector3(0, 10, 10), c.Position));
		Assert.True(Near(new Vector3(0, 4, 0), c.Interest));
		c.InitiateMovePositionOnly(new Vector3(0, 0, 7), 0, LerpType.Snappy);
		Assert.Equal(CameraState.Free, c.CameraState);
		Assert.True(Near(new Vector3(0, 0, 7), c.Position));
	}
}
