using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using System.Diagnostics;
using EvriVia.Graphics3D;

namespace EvriVia.Avatars
{
  /// <summary>
  /// As a bug fix for world transform problems was added as well, just makes rendering using the model where it is expected to render
  /// </summary>
  public class AvatarRendererW
  {

    /// <summary>
    /// Initializes a new instance of the AvatarRenderer class.
    /// </summary>
    public AvatarRendererW(AvatarDescription avatarDescription)
    {
      myAvatarRenderer = new AvatarRenderer(avatarDescription);
      // World space bones start as identity so lookups are valid before the first BoneTransforms
      // set.
      myBonesInWorldSpace = InitializeBoneTransforms();
    }

    public AvatarRendererW(AvatarDescription avatarDescription, bool useLoadingEffect)
    {
      myAvatarRenderer = new AvatarRenderer(avatarDescription, useLoadingEffect);
      myBonesInWorldSpace = InitializeBoneTransforms();
    }

    private AvatarRenderer myAvatarRenderer;
    private Matrix[] myCurrentBoneTransforms;

    private List<Matrix> InitializeBoneTransforms()
    {
      List<Matrix> boneTransformsInit = new List<Matrix>(BoneCount);
      for (int iBone = 0; iBone < BoneCount; ++iBone)
      {
        boneTransformsInit.Add(Matrix.Identity);
      }

      return boneTransformsInit;
    }
    /// <summary>
    /// Gets, or sets, the ambient light color to use when rendering.
    /// </summary>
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

    /// <summary>
    /// Number of bones in an avatar skeleton.
    /// </summary>
    public const int BoneCount = 71;

    /// <summary>
    /// Gets the decoded information about the avatars bind post.
    /// </summary>
    public static IList<Matrix> BindPose
    {
      get
      {
        return FakePoses.BindPose;
      }
    }

    /// <summary>
    /// Gets the decoded bone parenting information about the avatars skeleton.
    /// </summary>
    public static IList<int> ParentBones
    {
      get
      {
        return FakePoses.ParentBones;
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance is disposed.
    /// </summary>
    /// <value>
    ///     <c>true</c> if this instance is disposed; otherwise, <c>false</c>.
    /// </value>
    public bool IsDisposed
    {
      get
      {
        return myAvatarRenderer.IsDisposed;
      }
    }

    /// <summary>
    /// Gets, or sets, the diffuse light color to use when rendering.
    /// </summary>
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

    /// <summary>
    /// Gets, or sets, the light direction to use when rendering.
    /// </summary>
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

    /// <summary>
    /// Gets, or sets, the projection matrix to use when rendering.
    /// </summary>
    public Matrix Projection
    {
      set
      {
        myAvatarRenderer.Projection = value;
      }
      get
      {
        return myAvatarRenderer.Projection;
      }
    }

    private float myScale = 1.0f;
    /// <summary>
    /// Scale, position and rotation are kept here and applied through the World matrix at draw
    /// time, not passed to the inner renderer.
    /// </summary>
    public float Scale
    {
      get { return myScale; }
      set { myScale = value; }
    }

    Vector3 myPosition = new Vector3(0.0f, 0.0f, 0.0f);
    public Vector3 Position
    {
      get { return myPosition; }
      set { myPosition = value; }
    }

    Vector3 myRotation = new Vector3(0.0f, 0.0f, 0.0f);
    public Vector3 Rotation
    {
      get { return myRotation; }
      set { myRotation = value; }
    }

    Matrix GetAdditionalWorldTransform()
    {
      Matrix scaleMatrix = Matrix.CreateScale(myScale);

      // CreateFromYawPitchRoll takes yaw, then pitch, then roll, so Y, X and Z are mapped to them;
      // the avatar only uses the Y axis.
      Matrix rotationMatrix = Matrix.CreateFromYawPitchRoll(myRotation.Y, myRotation.X, myRotation.Z); // order since pitch/yaw are swapped in xna and we only care about y.
      Matrix translationMatrix = Matrix.CreateTranslation(myPosition);

      // XNA uses row vectors, so this scales first, then rotates, then translates.
      return scaleMatrix * rotationMatrix * translationMatrix;
    }

    public AvatarRendererState State
    {
      get
      {
        return myAvatarRenderer.State;
      }
    }

    public Matrix View
    {
      set
      {
        myAvatarRenderer.View = value;
      }
      get
      {
        return myAvatarRenderer.View;
      }
    }

    public void Dispose()
    {
      myAvatarRenderer.Dispose();
    }

    public Matrix[] BoneTransforms
    {
      get
      {
        return myCurrentBoneTransforms;
      }

      set
      {
        myCurrentBoneTransforms = value;
        UpdateBonesInWorldSpace(myCurrentBoneTransforms);
      }
    }

    private List<Matrix> myBonesInWorldSpace;
    public List<Matrix> BonesInWorldSpace
    {
      get { return myBonesInWorldSpace; }
    }

    public void UpdateBonesInWorldSpace(Matrix[] boneTransforms)
    {

      IList<Matrix> bindPose = AvatarRendererW.BindPose;
      IList<int> parentBones = AvatarRendererW.ParentBones;
      // currently implemented as per sample (then casted to lists where needed)
      for (int iBone = 0; iBone < BoneCount; ++iBone)
      {
        // bone local -> model world bone space transform
        // *  bone local -> model world space (this.BoneTransforms (argument))
        // *  model world -> bone world space (CopyBindPoseRelativeToParent, CopyAbsoluteBindPoseTo)
        // combines it
        Matrix parentTransform =
          (parentBones[iBone] != -1) ?
          myBonesInWorldSpace[parentBones[iBone]] :
          GetAdditionalWorldTransform();

        // Animated local transform, then bind pose, then the parent's world transform. The root
        // uses the avatar's own world transform instead of a parent.
        myBonesInWorldSpace[iBone] =

           // bone local -> model world space
           Matrix.Multiply(
           Matrix.Multiply(
             boneTransforms[iBone], bindPose[iBone]),
             parentTransform);

      }
    }

    public Vector3 GetLocationOfBoneInWorldSpace(AvatarBone bone)
    {
      // This is only valid after BoneTransforms has been set; until then every bone is at the
      // origin.
      return myBonesInWorldSpace[(int)bone].Translation;
    }

    public void Draw(AvatarExpression expression)
    {
      

      // Drawing is skipped until a bone pose has been assigned.
      if (myCurrentBoneTransforms != null)
      {
        myAvatarRenderer.World = GetAdditionalWorldTransform();
        myAvatarRenderer.Draw(myCurrentBoneTransforms, expression);
      }
    }

    #region DEBUG_RENDERING

    private bool myDrawBoundingBoxBody = false;
    public bool DrawBoundingBoxBody
    {
      get { return myDrawBoundingBoxBody; }
      set { myDrawBoundingBoxBody = value; }
    }

    private bool myDrawBoundingSphereBody = false;
    public bool DrawBoundingSphereBody
    {
      get { return myDrawBoundingSphereBody; }
      set { myDrawBoundingSphereBody = value; }
    }

    private bool myDrawBoundingSphereHead = false;
    public bool DrawBoundingSphereHead
    {
      get { return myDrawBoundingSphereHead; }
      set { myDrawBoundingSphereHead = value; }
    }

    private bool myDrawBones = false;
    public bool DrawBones
    {
      get { return myDrawBones; }
      set { myDrawBones = value; }
    }

    [Conditional("DEBUG")]
    private void DebugRendererGrowAndTest()
    {
      // check background state to avoid wasted code execution
      if (State == AvatarRendererState.Ready && myBonesInWorldSpace != null)
      {
        if (myDrawBoundingSphereBody)
        {
          Matrix rootMatrix = myBonesInWorldSpace[(int)AvatarBone.Root];
          DebugShapeRenderer.AddBoundingSphere(new BoundingSphere(rootMatrix.Translation, 1.0f), Color.LightBlue);
        }

        if (myDrawBones)
        {
          // This draws one line from each bone to its parent; bone 0 is the root and has no
          // parent.
          for (int iBone = 1; iBone < BoneCount; iBone++)
          {
            Matrix currentBoneMatrix = myBonesInWorldSpace[iBone];
            DebugShapeRenderer.AddLine(currentBoneMatrix.Translation, myBonesInWorldSpace[ParentBones[iBone]].Translation, Color.LightGreen);
          }
        }

        if (myDrawBoundingSphereHead)
        {
          DebugShapeRenderer.AddBoundingSphere(new BoundingSphere(myBonesInWorldSpace[(int)AvatarBone.Head].Translation, 0.5f), Color.LightBlue);

        }
      }
    }

    [Conditional("DEBUG")]
    private void DebugRendererPlaceNearRootBone()
    {
      // This is a box from the feet up to the scale height, scale units wide, centred on Position.
      Vector3 vMinOffset = new Vector3(-myScale / 2, 0.0f, -myScale / 2);
      Vector3 vMaxOffset = new Vector3(myScale / 2, myScale, myScale / 2);

      BoundingBox bbox = new BoundingBox(myPosition + vMinOffset, myPosition + vMaxOffset);

      DebugShapeRenderer.AddBoundingBox(bbox, Color.White);
    }

    [Conditional("DEBUG")]
    private void OutputBindPose()
    {
      foreach (Matrix m in myAvatarRenderer.BindPose)
      {
        String szMatrix = string.Empty;
        szMatrix += " ( ";
        szMatrix += m.M11 + ", ";
        szMatrix += m.M12 + ", ";
        szMatrix += m.M13 + ", ";
        szMatrix += m.M14 + ", ";

        szMatrix += m.M21 + ", ";
        szMatrix += m.M22 + ", ";
        szMatrix += m.M23 + ", ";
        szMatrix += m.M24 + ", ";

        szMatrix += m.M31 + ", ";
        szMatrix += m.M32 + ", ";
        szMatrix += m.M33 + ", ";
        szMatrix += m.M34 + ", ";

        szMatrix += m.M41 + ", ";
        szMatrix += m.M42 + ", ";
        szMatrix += m.M43 + ", ";
        szMatrix += m.M44 + " ";
        szMatrix += " ), ";
        DebugLogger.Log(QuadaNex.verbositylevels.Debug, szMatrix);
      }

    }
    [Conditional("DEBUG")]
    private void OutputParentBones()
    {
      String szParentIndices = "AvatarBone.parentbone array [ ";
      foreach (int parentIndex in myAvatarRenderer.ParentBones)
      {
        szParentIndices += parentIndex;
        szParentIndices += ", ";


      }
      // This removes only the final space, so a trailing comma is left before the closing bracket.
      szParentIndices = szParentIndices.Substring(0, szParentIndices.Length - 1);
      szParentIndices += " ]";
      DebugLogger.Log(QuadaNex.verbositylevels.Debug, szParentIndices);
    }
  }
  #endregion


}
