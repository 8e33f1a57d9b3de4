/*
 * Drives avatar skeletal animation by splitting the skeleton into four body parts (root, arms,
 * legs, head), each with its own AnimationCursor track. StartAnimation maps a body part to the
 * bone indices under its top bones, shortens fades for short one-shot clips, and hands the clip to
 * that part's cursor. Update runs once per frame: it first advances every cursor, then starts from
 * the supplied base bones (or a shared identity set) and blends each playing cursor's sample into
 * them over that part's bones, in array order. CurrentBoneTransforms exposes the blended result,
 * so Update must run before it is read.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;

namespace EvriVia.Avatars
{
    public class AvatarAnimationManager
    {
        const float DefaultFadeMS = 200f;
        const int AvatarLogLevel = 2;

        /// <summary>
        /// Shared by all instances and filled once, on first construction, with BoneCount identity
        /// matrices; Update falls back to it when no base bones are given.
        /// </summary>
        static List<Matrix> emptyBaseBones;
        FullBoneList m_FBL;
        bool m_AllTracksAreEmpty = true;
        float m_CrossFadeMS = DefaultFadeMS;
        float m_FadeInMS = DefaultFadeMS;
        float m_FadeOutMS = DefaultFadeMS;

        /// <summary>
        /// One cursor per body part. Array order is blend order in Update, so a later part's sample
        /// is blended over the result of the earlier ones on any bone both cover.
        /// </summary>
        BodyPartBinding[] m_TrackAndAnimationIDs = new BodyPartBinding[]
        {
            new BodyPartBinding(AnimationBodyPartID.Root, new AnimationCursor(DefaultFadeMS)),
            new BodyPartBinding(AnimationBodyPartID.Arms, new AnimationCursor(DefaultFadeMS)),
            new BodyPartBinding(AnimationBodyPartID.Legs, new AnimationCursor(DefaultFadeMS)),
            new BodyPartBinding(AnimationBodyPartID.Head, new AnimationCursor(DefaultFadeMS))
        };

        public AvatarAnimationManager()
        {
            InitializeEmptyBaseBones();
        }

        static AvatarBone[] bonesRoot = new AvatarBone[]{ AvatarBone.Root};
        static AvatarBone[] bonesArms = new AvatarBone[]{ AvatarBone.ShoulderLeft, AvatarBone.ShoulderRight};
        static AvatarBone[] bonesLegs = new AvatarBone[] { AvatarBone.LegLeftUpper, AvatarBone.LegRightUpper };
        static AvatarBone[] bonesHead = new AvatarBone[] { AvatarBone.Head};

        /// <summary>
        /// Top bones of each body part; the animated set is each top bone plus all its descendants.
        /// GetBones returns null for an id missing from this table, so only these four ids can be
        /// used.
        /// </summary>
        static BodyPartBones[] m_AnimationIDAndBoneIDs = new BodyPartBones[]
        {
            new BodyPartBones(AnimationBodyPartID.Root, bonesRoot),
            new BodyPartBones(AnimationBodyPartID.Arms, bonesArms),
            new BodyPartBones(AnimationBodyPartID.Legs, bonesLegs),
            new BodyPartBones(AnimationBodyPartID.Head, bonesHead)
        };

        static void InitializeEmptyBaseBones()
        {
            // Fill out an empty set of base bones just in case we aren't passed in real base bones
            // (Also insures that when our animations are faded out, we are same length as the incoming
            // std bones are, so we don't crash.

            if (emptyBaseBones == null)
            {
                emptyBaseBones = new List<Matrix>(AvatarRenderer.BoneCount);

                for (int iIndex = 0; iIndex < AvatarRenderer.BoneCount; iIndex++)
                {
                    emptyBaseBones.Add(Matrix.Identity);
                }
            }
        }

        List<int> GetAnimatableBonesFromAvatarBone(AvatarBone bone)
        {
            List<int> BoneIDList = new List<int>();

            BoneIDList.Add((int)bone);

            // Finds descendants in one forward pass: an index joins when its parent is already in
            // the list, which relies on every bone's parent having a lower index. Example:
            // starting at 5, ParentBones[6] = 5 adds 6, then ParentBones[7] = 6 adds 7.
            for (int iBoneID = BoneIDList[0] + 1; iBoneID < AvatarRenderer.BoneCount; iBoneID++)
            {
                if (BoneIDList.Contains(AvatarRendererW.ParentBones[iBoneID]))
                   BoneIDList.Add(iBoneID);          
            }

            return BoneIDList;
        }

        static AvatarBone[] GetBones(AnimationBodyPartID BodyPartID)
        {
            foreach (BodyPartBones animationIDAndBoneIDs in m_AnimationIDAndBoneIDs)
            {
                if (animationIDAndBoneIDs.bodyPartId == BodyPartID)
                    return animationIDAndBoneIDs.bones;
            }

            return null;
        }

        List<int> GetAnimatableBonesFromBodyPart(AnimationBodyPartID BodyPartID)
        {
            List<int> BoneIDList = new List<int>(AvatarRenderer.BoneCount);

            AvatarBone[] topBones = GetBones(BodyPartID);

            foreach (AvatarBone topBone in topBones)
            {
                List<int> newBoneIDList = GetAnimatableBonesFromAvatarBone(topBone);

                // Union drops duplicates, so a bone reachable from both top bones appears once.
                BoneIDList = Enumerable.ToList<int>(Enumerable.Union<int>(BoneIDList, newBoneIDList));
            }

            return BoneIDList;
        }

        AnimationCursor GetTrack(AnimationBodyPartID BodyPartID)
        {
            foreach (BodyPartBinding trackAndAnimationID in m_TrackAndAnimationIDs)
            {
                if (trackAndAnimationID.bodyPartId == BodyPartID)
                {
                    return trackAndAnimationID.cursor;
                }
            }

            return null;
        }

        public void StartAnimation(CustomAvatarAnimation.CustomAvatarAnimationData cad, AnimationBodyPartID BodyPartID, bool bLooping, bool bQueue)
        {
            // Null for an id not in m_TrackAndAnimationIDs, in which case the StartAnimation call
            // below throws.
            AnimationCursor track = GetTrack(BodyPartID);

            List<int> BoneIDList = GetAnimatableBonesFromBodyPart(BodyPartID);

            float fFadeIn = m_FadeInMS;
            float fFadeOut = m_FadeOutMS;
            // When a one-shot clip's combined fades exceed half its length, both fades become a
            // quarter of the length. With 200 ms fades, a 600 ms clip gives 400 > 300, so each
            // fade becomes 150 ms; a 1000 ms clip gives 400 > 500, which is false, so it keeps 200
            // ms.
            if (!bLooping)
            {
                if (m_FadeInMS + m_FadeOutMS > cad.Length.TotalMilliseconds / 2)
                {
                    fFadeIn = fFadeOut = (float) cad.Length.TotalMilliseconds/4;
                    DebugLogger.WriteLine(AvatarLogLevel, "Non-looping animation side modified on animation: " + cad.Name + " duration: " +
                                     cad.Length.TotalMilliseconds.ToString() + " to new FadeIn: " + fFadeIn + " FadeOut: " + fFadeOut);
                }
            }


            CrossfadeResult aResult = track.StartAnimation(cad, BoneIDList, fFadeIn, fFadeOut, bLooping, bQueue);
            DebugLogger.WriteLine(AvatarLogLevel, "Move: " + cad.Name + " Looping: " + bLooping +
                             " Queue: " + bQueue + " ActionResult: " + aResult);

            // Set now so AllTracksAreEmpty reads false before the next Update recomputes it.
            m_AllTracksAreEmpty = false;
        }

        public FullBoneList CurrentBoneTransforms
        {
            get
            {
                // m_FBL stays null until the first Update.
                DebugLogger.Logger.Assert(m_FBL != null);

                return m_FBL;
            }
        }

        public void Update(TimeSpan tsVirtualElapsedTime, List<Matrix> p_BaseBones)
        {
            List<Matrix> baseBones = p_BaseBones == null ? emptyBaseBones : p_BaseBones;

            // A fresh list is built each frame, so blends never carry over from earlier frames.
            m_FBL = new FullBoneList((IList<Matrix>)baseBones);

            // Update each source to their idea of reality
            foreach (BodyPartBinding trackAndAnimationID  in m_TrackAndAnimationIDs)
            {
                // Every cursor is advanced, playing or not, before the second loop asks IsPlaying
                // and samples.
                trackAndAnimationID.cursor.Update(tsVirtualElapsedTime);
            }

            // Recomputed each frame; it stays true only when no cursor reports playing.
            m_AllTracksAreEmpty = true;
            foreach (BodyPartBinding trackAndAnimationID in m_TrackAndAnimationIDs)
            {
                if (trackAndAnimationID.cursor.IsPlaying())
                {
                    FullBoneList partBones;
                    float fWeight;

                    trackAndAnimationID.cursor.Sample(out partBones, out fWeight);
                    
                    // Blends the part's sample into the running result only over that part's
                    // bones, using the cursor's current weight; the bone list is rebuilt on every
                    // call.
                    m_FBL = FullBoneList.AnimationBlend(m_FBL, partBones, GetAnimatableBonesFromBodyPart(trackAndAnimationID.bodyPartId), fWeight);
                    m_AllTracksAreEmpty = false;
                }
            }
        }

        /// <summary>
        /// The Conditional attribute removes calls to this method unless DEBUGTEXT is defined; the
        /// body is empty.
        /// </summary>
        [Conditional("DEBUGTEXT")]
        public void DrawDebugText(SpriteBatch spriteBatch)
        {
        }

        [Conditional("DEBUG")]
        static void Log(int iLevel, string message)
        {
            DebugLogger.WriteLine(iLevel, message);
        }

        public bool AllTracksAreEmpty
        {
            get
            {
                return m_AllTracksAreEmpty;
            }
        }

        /// <summary>
        /// The Default* properties return the constant, not the values set through the matching
        /// settable properties.
        /// </summary>
        public float DefaultCrossFadeMS
        {
            get
            {
                return DefaultFadeMS;
            }
        }
        public float CrossFadeMS
        {
            get
            {
                return m_CrossFadeMS;
            }
            set
            {
                m_CrossFadeMS = value;
            }
        }
        public float DefaultFadeInMS
        {
            get
            {
                return DefaultFadeMS;
            }
        }
        public float DefaultFadeOutMS
        {
            get
            {
                return DefaultFadeMS;
            }
        }
        public float FadeInMS
        {
            get
            {
                return m_FadeInMS;
            }
            set
            {
                m_FadeInMS = value;
            }
        }
        public float FadeOutMS
        {
            get
            {
                return m_FadeOutMS;
            }
            set
            {
                m_FadeOutMS = value;
            }
        }

        public static float AvatarHeight
        {
            get
            {
                return 6f;
            }
        }
    }
}
