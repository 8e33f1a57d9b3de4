/*
 * Holds one transform matrix per avatar bone, and blends or multiplies such pose sets bone by
 * bone. Every constructor fills exactly AvatarRendererW.BoneCount entries. Each constructor also
 * builds the shared bone-index list once, so AllBones is only available after the first instance
 * exists.
 */
using Microsoft.Xna.Framework;
namespace EvriVia.Avatars
{
    using System.Collections.Generic;
    public class FullBoneList
    {
        /// <summary>
        /// One matrix per bone, indexed by bone number.
        /// </summary>
        private IList<Matrix> _matrixList;

        /// <summary>
        /// Holds the indices 0 to BoneCount-1 in ascending order and is shared by all instances; it
        /// stays null until a constructor first runs InitAllBones.
        /// </summary>
        private static List<int> AllBonesList;

        public FullBoneList()
        {
            InitAllBones();

            _matrixList = new List<Matrix>(AvatarRendererW.BoneCount);
            for (int i = 0; i < AvatarRendererW.BoneCount; i++)
            {
                _matrixList.Add(Matrix.Identity);
            }
        }

        /// <summary>
        /// Copies only the first BoneCount entries, so input needs at least that many; any extra
        /// entries are ignored.
        /// </summary>
        public FullBoneList(IList<Matrix> input)
        {
            InitAllBones();

            _matrixList = new List<Matrix>(AvatarRendererW.BoneCount);
            for (int i = 0; i < AvatarRendererW.BoneCount; i++)
            {
                _matrixList.Add(input[i]);
            }
        }

        public FullBoneList(FullBoneList input) : this(input._matrixList)
        {
        }

        public static List<int> AllBones
        {
            get { return AllBonesList; }
        }

        private void InitAllBones()
        {
            if (AllBonesList == null)
            {
                AllBonesList = new List<int>(AvatarRendererW.BoneCount);
                for (int i = 0; i < AvatarRendererW.BoneCount; i++)
                {
                    AllBonesList.Add(i);
                }
            }
        }

        public void ResetToIdentity()
        {
            for (int i = 0; i < AvatarRendererW.BoneCount; i++)
            {
                _matrixList[i] = Matrix.Identity;
            }
        }

        /// <summary>
        /// Starts from a copy of BaseAnimation, so bones not listed keep the base pose. Each listed
        /// bone is split into a rotation and a translation, which are interpolated separately and
        /// then recombined. An fAmount of 0 gives the base bone, 1 gives the added bone, and 0.25
        /// moves a quarter of the way. Any scale in the matrices is not carried into a blended
        /// bone.
        /// </summary>
        public static FullBoneList AnimationBlend(FullBoneList BaseAnimation, FullBoneList AddedAnimation, List<int> BonesToBlend, float fAmount)
        {
            var returnFullBoneList = new FullBoneList(BaseAnimation);

            if (BonesToBlend == null)
            {
                // A null list means every bone is blended.
                BonesToBlend = AllBonesList;
            }

            for (var i = 0; i < BonesToBlend.Count; i++)
            {
                var boneIndex = BonesToBlend[i];

                var q1 = Quaternion.CreateFromRotationMatrix(BaseAnimation._matrixList[boneIndex]);
                var q2 = Quaternion.CreateFromRotationMatrix(AddedAnimation._matrixList[boneIndex]);
                Quaternion qResult;

                Quaternion.Slerp(ref q1, ref q2, fAmount, out qResult);

                Vector3 v1, v2, vResult;

                v1 = BaseAnimation._matrixList[boneIndex].Translation;
                v2 = AddedAnimation._matrixList[boneIndex].Translation;

                Vector3.Lerp(ref v1, ref v2, fAmount, out vResult);

                // The rotation is applied first and the translation second, matching how XNA
                // matrices compose for row vectors.
                returnFullBoneList._matrixList[boneIndex] = Matrix.CreateFromQuaternion(qResult) * Matrix.CreateTranslation(vResult);
            }

            return returnFullBoneList;
        }

        /// <summary>
        /// Wraps the given list itself without copying it or checking its length, so later edits to
        /// that list show through this FullBoneList.
        /// </summary>
        public static implicit operator FullBoneList(List<Matrix> input)
        {
            var returnClass = new FullBoneList();
            returnClass._matrixList = input;
            return returnClass;
        }

        public IList<Matrix> MatrixList
        {
            get { return _matrixList; }
        }

        /// <summary>
        /// Multiplies bone by bone: result[i] = bones[i] * transforms[i], for all 71 bones.
        /// </summary>
        public static FullBoneList operator *(FullBoneList bones, IList<Matrix> transforms)
        {
            // Builds a fresh result so that neither operand is changed; transforms must hold at
            // least BoneCount matrices.
            FullBoneList returnValue = new FullBoneList();

            for (int i = 0; i < AvatarRendererW.BoneCount; i++)
            {
                returnValue._matrixList[i] = bones._matrixList[i] * transforms[i];
            }

            return returnValue;
        }
    }
}
