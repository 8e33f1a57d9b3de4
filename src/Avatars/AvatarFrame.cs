/*
 * Animates and draws one avatar on top of an AvatarRendererW, adding expression, blinking, extra
 * head rotation and spring-driven joint motion. Construction stores the description, builds the
 * renderer at scale 6, picks a random standing preset and runs one zero-length Update so bone
 * transforms exist before the first Draw. Each Update scales elapsed time by AnimationSpeed and
 * advances whichever source is active: a preset, a single custom player, or the animation
 * manager's track stack. It can then swap in an external follow bone list, copy the result into a
 * reusable array, add head and spring rotations, advance the blink timer and hand the array to the
 * renderer. Draw picks between two expression copies, one with eyes forced closed, depending on
 * the blink state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using CustomAvatarAnimation;

namespace EvriVia.Avatars
{
  /// <summary>
  /// Avatar renderer proxy class with some extended functionality.  (Prerequisite for any custom animation:)  The avatar frame
  /// should contain the custom avatar animation source files to allow slightly greater avatar animation control.
  /// (Custom animations taken from asset files rather than the custom avatar animation source files should already work
  /// without the avatar frame containing the avatar animation source files.)
  /// </summary>
  public class AvatarFrame
  {
    /// <summary>
    /// The AvatarFrame class.
    /// </summary>
    public AvatarFrame(AvatarDescription avatarDescription)
    {
      // Blink timing is read from the instance fields here; the blink setters build a new
      // BlinkState from the changed values.
      m_BlinkState = new EvriVia.Avatars.BlinkState(m_iBlinkDurationMS, m_iMinTimeBetweenBlinks, m_iMaxTimeBetweenBlinks);

      // The renderer must exist before the animation setup below, because Update writes
      // BoneTransforms to it.
      AvatarDescriptionSetAndUpdateAvatarRenderer(avatarDescription);

      // Runs a zero-length Update, so myCurrentBoneTransforms is filled before the first frame.
      InitializeAndStartAnimationInLoop();
    }

    public AvatarFrame(AVATARTOADD p_avatar)
      : this(p_avatar.AvatarDescription)
    {
      // Replaces the default name "Unnamed" once the chained constructor has finished.
      myName = p_avatar.DisplayName;
    }

    private static Random randomGenerator = new Random();


    private void InitializeAndStartAnimationInLoop()
    {

      // Used only to time the setup for the verbose log line.
      EvriVia.PureHelpers.Timer tLoadTimer = new EvriVia.PureHelpers.Timer();
      tLoadTimer.Start();

      SetupAnimationObjects();
      // Do one update to set the bone transforms
      this.Update(TimeSpan.Zero);

      DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "Total init/animation process required " +tLoadTimer.GetElapsedMS() + "ms.");
    }

    private void AvatarDescriptionSetAndUpdateAvatarRenderer(AvatarDescription avatarDescription)
    {
      this.myAvatarDescription = avatarDescription;
      // Create an avatar renderer, load avatars description
      this.myAvatarRenderer = new AvatarRendererW(avatarDescription, true);
      // MidPosition and BoundingSphereEst derive height from Scale, so the avatar is treated as
      // Scale units tall; here that is 6.
      this.myAvatarRenderer.Scale = 6f;
    }
    public AvatarDescription Description
    {
      get
      {
        return myAvatarDescription;
      }
    }

    public AvatarBodyType BodyType
    {
      get
      {
        return myAvatarDescription.BodyType;
      }
    }

    public Vector3 AmbientLightColor
    {
      set
      {
        myAvatarRenderer.AmbientLightColor = value;
      }
      get
      {
        return myAvatarRenderer.AmbientLightColor;
      }
    }

    public Vector3 LightColor
    {
      set
      {
        myAvatarRenderer.LightColor = value;
      }
      get
      {
        return myAvatarRenderer.LightColor;
      }
    }

    public Vector3 LightDirection
    {
      set
      {
        myAvatarRenderer.LightDirection = value;
      }
      get
      {
        return myAvatarRenderer.LightDirection;
      }
    }

    public bool FollowMode
    {
      get
      {
        return myFollowMode;
      }
      set
      {
        myFollowMode = value;
        // Turning follow mode off drops the list, so turning it back on needs FollowBoneList set
        // again before Update will use it.
        if (!myFollowMode)
        {
          myFollowBoneList = null;
        }
      }
    }

    public FullBoneList FollowBoneList
    {
      get
      {
        return myFollowBoneList;
      }

      set
      {
        myFollowBoneList = value;
      }
    }

    public bool IsLoaded
    {
      get
      {
        // Draw returns early until this is true.
        return myAvatarRenderer.State == AvatarRendererState.Ready;
      }
    }

    public Vector3 Position
    {
      set
      {
        myAvatarRenderer.Position = value;
      }
      get
      {
        return myAvatarRenderer.Position;
      }
    }

    public Vector3 MidPosition
    {
      get
      {
        Vector3 posMid = myAvatarRenderer.Position;
        // With the default scale of 6 the midpoint is 3 units above Position.
        float fHeight = myAvatarRenderer.Scale / 2.0f;
        posMid.Y += fHeight;
        return posMid;
      }
    }

    public Vector3 Rotation
    {
      get
      {
        return myAvatarRenderer.Rotation;
      }
      set
      {
        myAvatarRenderer.Rotation = value;
      }
    }

    public void SetRandomRotation()
    {
      // Only the yaw about Y is random, bounded by TwoPi; pitch and roll stay zero.
      myAvatarRenderer.Rotation = new Vector3(0.0f, EvriVia.PureHelpers.HELPMATH.GetRandomFloatUnsigned(MathHelper.TwoPi), 0.0f);
    }
    public void SetZeroRotation()
    {
      myAvatarRenderer.Rotation = new Vector3(0.0f, 0.0f, 0.0f);
    }

    public float Scale
    {
      set
      {
        myAvatarRenderer.Scale = value;
      }
      get
      {
        return myAvatarRenderer.Scale;
      }
    }

    public float AnimationSpeed
    {
      get
      {
        return myfAnimationSpeed;
      }
      set
      {
        // Update multiplies elapsed ticks by this value; blinking and springs still use unscaled
        // time.
        myfAnimationSpeed = value;
      }
    }

    public AvatarMouth AvatarMouth
    {
      set
      {
        // Mouth and eyebrows go into both copies so a blinking frame keeps the same mouth and
        // brows.
        myExpression.Mouth = value;
        myExpressionWithEyesClosed.Mouth = value;
      }
      get
      {
        return myExpression.Mouth;
      }
    }

    public AvatarEye AvatarEyeLeft
    {
      set
      {
        // Eyes are written only to the open copy; the eyes-closed copy keeps AvatarEye.Blink for
        // drawing during a blink.
        myExpression.LeftEye = value;
      }
      get
      {
        return myExpression.LeftEye;
      }
    }

    public AvatarEye AvatarEyeRight
    {
      set
      {
        myExpression.RightEye = value;
      }
      get
      {
        return myExpression.RightEye;
      }
    }

    public AvatarEyebrow AvatarEyebrowLeft
    {
      set
      {
        myExpression.LeftEyebrow = value;
        myExpressionWithEyesClosed.LeftEyebrow = value;
      }
      get
      {
        return myExpression.LeftEyebrow;
      }
    }

    public AvatarEyebrow AvatarEyebrowRight
    {
      set
      {
        myExpression.RightEyebrow = value;
        myExpressionWithEyesClosed.RightEyebrow = value;
      }
      get
      {
        return myExpression.RightEyebrow;
      }
    }

    /// <summary>
    /// Individual settings (Mouth, EyeLeft, EyeRight, Eyebrow) should only be queried, and in such cases a default value may be shown.
    /// Setting the expression is useful to update multiple settings at once.
    /// </summary>
    public AvatarExpression AvatarExpression
    {
      get
      {
        return myExpression;
      }
      set
      {
        myExpression = value;
        // Both fields take the new expression; the lines below then set both eyes of the closed
        // copy to Blink.
        myExpressionWithEyesClosed = value;

        myExpressionWithEyesClosed.LeftEye = AvatarEye.Blink;
        myExpressionWithEyesClosed.RightEye = AvatarEye.Blink;
      }
    }

    public string Name
    {
      get
      {
        return myName;
      }
    }

    public bool DrawBoundingBoxBody
    {
      get
      {
        return myAvatarRenderer.DrawBoundingBoxBody;
      }
      set
      {
        myAvatarRenderer.DrawBoundingBoxBody = value;
      }
    }

    public bool DrawBoundingSphereBody
    {
      get
      {
        return myAvatarRenderer.DrawBoundingSphereBody;
      }
      set
      {
        myAvatarRenderer.DrawBoundingSphereBody = value;
      }
    }

    public bool DrawBoundingSphereHead
    {
      get
      {
        return myAvatarRenderer.DrawBoundingSphereHead;
      }
      set
      {
        myAvatarRenderer.DrawBoundingSphereHead = value;
      }
    }

    public bool DrawBones
    {
      get
      {
        return myAvatarRenderer.DrawBones;
      }
      set
      {
        myAvatarRenderer.DrawBones = value;
      }
    }

    public BoundingSphere BoundingSphereEst
    {
      get
      {
        float fRadius = myAvatarRenderer.Scale / 2.0f;
        // With scale 6 the sphere is centred 3 units above Position with radius 3, so it reaches
        // from Position to 6 units up.
        return new BoundingSphere(MidPosition, fRadius);
      }
    }

    public Nullable<float> IntersectedByRay(Ray ray)
    {
      // Returns the distance along the ray to the estimated sphere, or null on a miss; the test
      // uses the sphere, not the mesh.
      return BoundingSphereEst.Intersects(ray);
    }


    public void AddJointRotationSprings(AvatarBone[] boneArray, float fSpringStrength, float fRandomImpulseRange, float fDampening)
    {
      // Each call makes a new manager, dropping springs added earlier; the Set methods assert that
      // this has run first.
      myAvatarSpringManager = new AvatarSpringManager();
      myAvatarSpringManager.AddBones(boneArray, fSpringStrength, fRandomImpulseRange, fDampening);


    }

    public void SetJointRotationSprings(AvatarBone[] boneArray, float fSpringStrength, float fRandomImpulseRange, float fDampening)
    {
      // Requires AddJointRotationSprings to have been called first.
      DebugLogger.Logger.Assert(myAvatarSpringManager != null);

      myAvatarSpringManager.SetBones(boneArray, fSpringStrength, fRandomImpulseRange, fDampening);
    }

    public void SetJointRotationSpring(AvatarBone avatarBone, float fSpringStrength, float fRandomImpulseRange, float fDampening)
    {
      DebugLogger.Logger.Assert(myAvatarSpringManager != null);
      myAvatarSpringManager.SetBone(avatarBone, fSpringStrength, fRandomImpulseRange, fDampening);
    }

    protected void SetupAnimationObjects()
    {
      // Preset is the starting source; StartRandomPresetAnimation sets it as well.
      myAnimationSource = AnimationSource.Preset;

      StartRandomPresetAnimation();
    }
    public int DefaultBlinkDurationMS
    {
      get
      {
        return m_iDefaultBlinkDurationMS;
      }
    }
    public int DefaultMinTimeBetweenBlinks
    {
      get
      {
        return m_iDefaultMinTimeBetweenBlinks;
      }
    }
    public int DefaultMaxTimeBetweenBlinks
    {
      get
      {
        return m_iDefaultMaxTimeBetweenBlinks;
      }
    }
    public int BlinkDurationMS
    {
      get
      {
        return m_iBlinkDurationMS;
      }

      set
      {
        // Each blink setter rebuilds BlinkState from all three current values, so its timing
        // starts over.
        m_iBlinkDurationMS = value;
        m_BlinkState = new EvriVia.Avatars.BlinkState(m_iBlinkDurationMS, m_iMinTimeBetweenBlinks, m_iMaxTimeBetweenBlinks);
      }
    }
    public int MinTimeBetweenBlinks
    {
      get
      {
        return m_iMinTimeBetweenBlinks;
      }

      set
      {
        m_iMinTimeBetweenBlinks = value;
        m_BlinkState = new EvriVia.Avatars.BlinkState(m_iBlinkDurationMS, m_iMinTimeBetweenBlinks, m_iMaxTimeBetweenBlinks);
      }
    }
    public int MaxTimeBetweenBlinks
    {
      get
      {
        return m_iMaxTimeBetweenBlinks;
      }

      set
      {
        m_iMaxTimeBetweenBlinks = value;
        m_BlinkState = new EvriVia.Avatars.BlinkState(m_iBlinkDurationMS, m_iMinTimeBetweenBlinks, m_iMaxTimeBetweenBlinks);
      }
    }
    public bool Blinking
    {
      get
      {
        return m_bBlinking;
      }

      set
      {
        // This only decides whether the closed-eye expression is drawn; BlinkState keeps updating
        // in Update either way.
        m_bBlinking = value;
      }
    }

    /// <summary>
    /// The preset animation serves both the Preset source and the CustomStack source, where it
    /// supplies the base pose.
    /// </summary>
    private AvatarAnimation m_PresetAnimation;
    private CustomAvatarAnimationPlayer m_CustomAvatarAnimationPlayer;
    private AvatarAnimationManager myAvatarAnimationManager = null;
    private AnimationSource myAnimationSource;
    private IList<Matrix> myCurrentBoneTransforms;
    /// <summary>
    /// Shared by the preset animation and the custom player; StartRandomPresetAnimation leaves it
    /// unchanged.
    /// </summary>
    private bool m_bLoopingAnimation = false;

    private void StartRandomPresetAnimation()
    {
      myAnimationSource = AnimationSource.Preset;

      // Chosen from the eight standing presets.
      AvatarAnimationPreset aap = GetRandomPresetAnimation();
      // Create an animation
      this.m_PresetAnimation = new AvatarAnimation(aap);
      DebugLogger.Log(QuadaNex.verbositylevels.Debug, "  Starting preset animation for " + aap.ToString());
      // Restarting at zero means the new preset plays from its first frame.
      this.m_PresetAnimation.CurrentPosition = TimeSpan.Zero;
    }

    public void StartPresetAnimation(AvatarAnimationPreset avatarAnimationPreset, bool p_bLoopingAnimation)
    {
      DebugLogger.Log(QuadaNex.verbositylevels.Debug, "  Starting preset animation for " + avatarAnimationPreset.ToString() + " (start)");
      // Loop setting applies to this preset until another Start call changes it.
      m_bLoopingAnimation = p_bLoopingAnimation;

      // Create an animation
      this.m_PresetAnimation = new AvatarAnimation(avatarAnimationPreset);
      this.m_PresetAnimation.CurrentPosition = TimeSpan.Zero;

      myAnimationSource = AnimationSource.Preset;
    }

    private float myLeftRightRotationAngle;
    private float myBackwardForwardRotationAngle;

    public void StartCustomAnimation(FullAnimation animation, bool p_bLoopingAnimation)
    {
      DebugLogger.Log(QuadaNex.verbositylevels.Debug, "  Starting custom animation for " + animation.szName + " (start)");

      // A later StartAnimationInAnimationManager then builds a fresh manager with no tracks.
      myAvatarAnimationManager = null; // this will remove any previously added custom animations from the animation manager
      m_bLoopingAnimation = p_bLoopingAnimation;

      CustomAvatarAnimationData cAvatarAnimationData = animation.m_CustomAvatarAnimationDataProcessed;

      // Looping is not passed here; UpdateCustomAnimation hands m_bLoopingAnimation to the player
      // on every update.
      m_CustomAvatarAnimationPlayer = new CustomAvatarAnimationPlayer(cAvatarAnimationData.Name, cAvatarAnimationData.Length, cAvatarAnimationData.Keyframes, null);
      myAnimationSource = AnimationSource.Custom;
    }

    public void StartGenericAnimation(AbstractedAvatarAnimation animation, bool p_bLoopingAnimation)
    {

      // Dispatches on bIsPreset; both branches reset the looping flag and switch
      // myAnimationSource.
      if (animation.bIsPreset)
      {
        StartPresetAnimation(animation.PresetAnimation, p_bLoopingAnimation);
      }
      else
      {
        StartCustomAnimation(animation.CustomAnimation, p_bLoopingAnimation);
      }
    }

    public void StartAnimationInAnimationManager(FullAnimation fullAnimation, bool bLoop, bool bQueue)
    {

      // The manager is created lazily and kept between calls so bQueue can line up tracks;
      // StartCustomAnimation discards it.
      if (myAvatarAnimationManager == null)
      {
        myAvatarAnimationManager = new Avatars.AvatarAnimationManager();
      }

      myAvatarAnimationManager.StartAnimation(fullAnimation.m_CustomAvatarAnimationDataProcessed, fullAnimation.BodyPart, bLoop, bQueue);
      // A zero-length update with no base list fills CurrentBoneTransforms right away, before the
      // next frame's Update.
      this.myAvatarAnimationManager.Update(TimeSpan.Zero, null);
      myAnimationSource = AnimationSource.CustomStack;
    }
    public void StartAnimationInAnimationManager(AbstractedAvatarAnimation avatarAnimation, bool bQueue)
    {
      // Only custom animations can go through the manager; looping comes from the abstracted
      // animation itself.
      DebugLogger.Logger.Assert(!avatarAnimation.bIsPreset, "preset not yet supported");

      StartAnimationInAnimationManager(avatarAnimation.CustomAnimation, avatarAnimation.bLooping, bQueue);
    }

    public void JumpToRandomAnimationTime()
    {
      // Only a playing custom animation has a player of its own; the Preset and CustomStack cases
      // are not yet supported.
      if (myAnimationSource == AnimationSource.Custom)
      {
        // Preset and CustomStack sources are ignored here.
        this.m_CustomAvatarAnimationPlayer.JumpToRandomAnimationTime();
      }
    }

    public void SetAdditionalHeadRotation(float fAngleLeftRight, float fAngleForwardBackward)
    {
      // Stored angles are applied to the head bone on every Update until
      // ResetAdditionalHeadRotation zeroes them.
      myLeftRightRotationAngle = fAngleLeftRight;
      myBackwardForwardRotationAngle = fAngleForwardBackward;
    }
    public void ResetAdditionalHeadRotation()
    {
      myLeftRightRotationAngle = 0.0f;
      myBackwardForwardRotationAngle = 0.0f;
    }

    public void Update(TimeSpan tsElapsed)
    {
      // Ticks are scaled and truncated: at speed 1.5 a 16 ms frame (160000 ticks) becomes 240000
      // ticks; speed 0 freezes the animation.
      TimeSpan tsElapsedWithSpeed = new TimeSpan((long)(tsElapsed.Ticks * myfAnimationSpeed));
      // Update our animation position etc
      switch (myAnimationSource)
      {
        case AnimationSource.Preset:
          UpdatePresetAnimation(tsElapsedWithSpeed);
          break;
        case AnimationSource.Custom:
          UpdateCustomAnimation(tsElapsedWithSpeed);
          break;
        case AnimationSource.CustomStack:
          UpdateCustomStackAnimation(tsElapsedWithSpeed);
          break;
        default:
          break;
      }

      // Follow mode replaces the animation result with the external list, but the active source
      // above was still advanced.
      if (myFollowMode && myFollowBoneList != null)
      {
        myCurrentBoneTransforms = myFollowBoneList.MatrixList;
      }

      // hack...
      DebugLogger.Logger.Assert(myCurrentBoneTransforms != null);
      // Reading index 70 requires the source list to hold all 71 bones of
      // AvatarRendererW.BoneCount.
      DebugLogger.Logger.Assert(myCurrentBoneTransforms[70] != null);

      DebugLogger.Logger.Assert(m_myBoneTransforms != null);
      // Copying into the frame's own array keeps the head and spring changes below out of the
      // animation's list.
      myCurrentBoneTransforms.CopyTo(m_myBoneTransforms, 0);

      // do this per head
      // the matrix transform does not keep an additive rotation value, so it will compute per frame (or reset every frame)
      m_myBoneTransforms[(int)AvatarBone.Head] = m_myBoneTransforms[(int)AvatarBone.Head] * Matrix.CreateRotationZ(myLeftRightRotationAngle) * Matrix.CreateRotationX(myBackwardForwardRotationAngle);

      // Springs are applied after the head rotation, so the head bone gets both when it has a
      // spring.
      if (myAvatarSpringManager != null)
      {
        // Springs advance on unscaled time, so AnimationSpeed does not slow them.
        myAvatarSpringManager.Update(tsElapsed);
        Vector3 v3Angles;
        // Array index matches bone index; index 0 (root) is skipped and null entries mark bones
        // without a spring.
        for (int iSpringIndex = 1; iSpringIndex < myAvatarSpringManager.SpringArray.Length; iSpringIndex++)
        {
          SpringV3 currentSpring = myAvatarSpringManager.SpringArray[iSpringIndex];
          if (currentSpring != null)
          {
            v3Angles = currentSpring.Value;
            // Spring Value X is used as pitch, Y as yaw and Z as roll; spring_m is the output
            // buffer.
            Matrix.CreateFromYawPitchRoll(v3Angles.Y, v3Angles.X, v3Angles.Z, out spring_m);
            m_myBoneTransforms[iSpringIndex] = m_myBoneTransforms[iSpringIndex] * spring_m;
          }
        }

      }

      // Blink timing uses unscaled time.
      m_BlinkState.Update(tsElapsed);

      // Send the new transforms to the avatar renderer
      myAvatarRenderer.BoneTransforms = m_myBoneTransforms;
    }

    public Vector3 GetLocationOfBoneInWorldSpace(AvatarBone bone)
    {
      return myAvatarRenderer.GetLocationOfBoneInWorldSpace(bone);
    }

    // simple for now, remove if more complex events demand a different model (e.g. move to earlier in the update frame, require updateing the bone matrices multiple times)
    int myAnimationFrameCounter = 0;
    private void AnimationCounterUpdateKeyframe(TimeSpan tsElapsed)
    {
      // With iSkipFrames at 1 every call updates; at 2 every second call would update with twice
      // the elapsed time, e.g. 32 ms every other 16 ms frame.
      int iSkipFrames = 1;
      TimeSpan tsElapsedWithFrameSkip = new TimeSpan(tsElapsed.Ticks * iSkipFrames);

      if (((myAnimationFrameCounter++) % iSkipFrames) == 0)
      {
        this.m_PresetAnimation.Update(tsElapsedWithFrameSkip, this.m_bLoopingAnimation);
      }
    }

    private void UpdateCustomStackAnimation(TimeSpan tsElapsed)
    {
      AnimationCounterUpdateKeyframe(tsElapsed);

      // The preset keeps advancing underneath and its bone transforms are the base the manager's
      // tracks build on.
      this.myAvatarAnimationManager.Update(tsElapsed, this.m_PresetAnimation.BoneTransforms.ToList());
      this.myCurrentBoneTransforms = this.myAvatarAnimationManager.CurrentBoneTransforms.MatrixList;

      // no update until one full update so empty values (probably should not do this from here?)
      if (this.myAvatarAnimationManager.AllTracksAreEmpty)
      {
        DebugLogger.Log(QuadaNex.verbositylevels.Debug, "  Infinite loop detect during custom avatar animation playback, restarting animation");
        // Falls back to a random standing preset, which switches the source to Preset; the emptied
        // manager object is kept.
        StartRandomPresetAnimation();
      }

    }

    private void UpdateCustomAnimation(TimeSpan tsElapsed)
    {
      // Once the player reports AnimationEnded, the block below replaces it with a random standing
      // preset.
      this.m_CustomAvatarAnimationPlayer.Update(tsElapsed, this.m_bLoopingAnimation);
      this.myCurrentBoneTransforms = this.m_CustomAvatarAnimationPlayer.BoneTransforms;

      // A completed (non-looping) custom animation is replaced by a random standing preset.
      if (this.m_CustomAvatarAnimationPlayer.AnimationEnded)
      {
        DebugLogger.Log(QuadaNex.verbositylevels.Debug, "  Animation " + this.m_CustomAvatarAnimationPlayer.Name + " has completed, setting preset animation.");

        StartRandomPresetAnimation();
      }
    }
    private void UpdatePresetAnimation(TimeSpan tsElapsed)
    {
      AnimationCounterUpdateKeyframe(tsElapsed);

      // We loop the animation - this is the default
      if (this.m_PresetAnimation.CurrentPosition == this.m_PresetAnimation.Length)
      {
        // Rewinding when the position sits exactly at Length keeps the preset replaying regardless
        // of the looping flag.
        this.m_PresetAnimation.CurrentPosition = TimeSpan.Zero;
      }

      this.myCurrentBoneTransforms = this.m_PresetAnimation.BoneTransforms;
    }

    private AvatarAnimationPreset GetRandomPresetAnimation()
    {
      AvatarAnimationPreset[] availableAnimations = 
      { 
        AvatarAnimationPreset.Stand0, AvatarAnimationPreset.Stand1,
        AvatarAnimationPreset.Stand2, AvatarAnimationPreset.Stand3,
        AvatarAnimationPreset.Stand4, AvatarAnimationPreset.Stand5,
        AvatarAnimationPreset.Stand6, AvatarAnimationPreset.Stand7
      };

      // Next(8) yields 0 to 7, always a valid index into the array above.
      int iRand = PureHelpers.HELPGENERIC.Random.Next(availableAnimations.Length);
      return availableAnimations[iRand];
    }

    private void DrawMatrix(Matrix view, Matrix projection)
    {
      if (m_myBoneTransforms != null)
      {
        // Draw the avatar
        myAvatarRenderer.View = view;
        myAvatarRenderer.Projection = projection;

        // Apply the bone transforms for the current animation to our local transform matrix

        bool bBlinking = m_bBlinking && m_BlinkState.Blinking;
        // Eyes close only when the Blinking property is on and BlinkState is currently in a blink.
        myAvatarRenderer.Draw(bBlinking ? myExpressionWithEyesClosed : myExpression);
      }
    }
    private void DrawDebugShapes(SpriteBatch spriteBatch)
    {
    }

    public void Draw(SpriteBatch spriteBatch, Graphics3D.Camera realCamera)
    {
      // Nothing is drawn until the renderer reaches Ready.
      if (myAvatarRenderer == null || !IsLoaded) { return; }

      DrawMatrix(realCamera.ViewMatrix, realCamera.ProjectionMatrix);
      DrawDebugShapes(spriteBatch);
    }

    private string myName = "Unnamed";
    private AvatarExpression myExpression = new AvatarExpression();
    private AvatarExpression myExpressionWithEyesClosed = new AvatarExpression();
    private AvatarDescription myAvatarDescription;
    private AvatarRendererW myAvatarRenderer;
    private bool myFollowMode = false;

    /// <summary>
    /// Field initializers run before the constructor body, so its BlinkState starts from these
    /// defaults: an 80 ms blink every 200 to 5000 ms.
    /// </summary>
    private int m_iBlinkDurationMS = m_iDefaultBlinkDurationMS;
    private int m_iMinTimeBetweenBlinks = m_iDefaultMinTimeBetweenBlinks;
    private int m_iMaxTimeBetweenBlinks = m_iDefaultMaxTimeBetweenBlinks;
    private const int m_iDefaultBlinkDurationMS = 80;
    private const int m_iDefaultMinTimeBetweenBlinks = 200;
    private const int m_iDefaultMaxTimeBetweenBlinks = 5000;
    private bool m_bBlinking = true;
    /// <summary>
    /// Allocated once at BoneCount and reused every frame; after Update the renderer holds a
    /// reference to this same array.
    /// </summary>
    private Matrix[] m_myBoneTransforms = new Matrix[AvatarRendererW.BoneCount];
    private AvatarSpringManager myAvatarSpringManager;
    private BlinkState m_BlinkState;

    private float myfAnimationSpeed = 1.0f;
    private FullBoneList myFollowBoneList;
    /// <summary>
    /// Scratch matrix written by CreateFromYawPitchRoll for each spring in Update.
    /// </summary>
    Matrix spring_m = new Matrix();

  }
}
