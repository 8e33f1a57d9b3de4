/*
 * Keeps one optional spring per avatar bone in an array indexed by the bone's integer value.
 * AddBones and AddAllBones create the springs. SetBones, SetAllBones and SetBone only retune
 * springs that already exist, so a bone must be added before it is set. Update advances every
 * added spring by the same elapsed time, and SpringArray lets callers read each bone's spring.
 */
namespace EvriVia.Avatars {
    using System;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    public class AvatarSpringManager {
        /// <summary>
        /// Slots stay null until their bone is added. A bone whose integer value is not below
        /// BoneCount throws IndexOutOfRangeException when it is used as an index.
        /// </summary>
        private readonly SpringV3[] _springArray = new SpringV3[AvatarRendererW.BoneCount];
        
        public AvatarSpringManager() {
        }

        /// <summary>
        /// Builds a new spring for each listed bone and replaces any spring already in that slot,
        /// which drops that spring's state. If a bone is listed twice, the slot keeps the second
        /// new spring.
        /// </summary>
        public void AddBones(AvatarBone[] bones, float fSpringStrength, float fRandomImpulseRange, float fDampening) {
            foreach (AvatarBone bone in bones) {
                this._springArray[(int)bone] = new SpringV3(fSpringStrength, fRandomImpulseRange, fDampening);
            }
        }
        
        /// <summary>
        /// Per-axis version of the float overload, so strength, impulse range and dampening can
        /// differ on X, Y and Z.
        /// </summary>
        public void AddBones(AvatarBone[] bones, Vector3 vtSpringStrength, Vector3 vtRandomImpulseRange, Vector3 vtDampening) {
            foreach (AvatarBone bone in bones) {
                this._springArray[(int)bone] = new SpringV3(vtSpringStrength, vtRandomImpulseRange, vtDampening);
            }
        }
        
        public void AddAllBones(Vector3 vtSpringStrength, Vector3 vtRandomImpulseRange, Vector3 vtDampening) {
            this.AddBones(AvatarSpringManager.AllBones, vtSpringStrength, vtRandomImpulseRange, vtDampening);
        }
        
        public void AddAllBones(float fSpringStrength, float fRandomImpulseRange, float fDampening) {
            this.AddBones(AvatarSpringManager.AllBones, fSpringStrength, fRandomImpulseRange, fDampening);
        }
        
        /// <summary>
        /// Unlike AddBones, this keeps each existing spring and its current state and changes only
        /// its parameters. The asserts report a bone that was never added.
        /// </summary>
        public void SetBones(AvatarBone[] bones, float fSpringStrength, float fRandomImpulseRange, float fDampening) {
            DebugLogger.Logger.Assert(this._springArray != null);
            foreach (AvatarBone bone in bones) {
                DebugLogger.Logger.Assert((this._springArray[(int)bone] != null));
                this._springArray[(int)bone].SetParameters(fSpringStrength, fRandomImpulseRange, fDampening);
            }
        }
        
        /// <summary>
        /// Every bone in AllBones must already have a spring, for example from AddAllBones.
        /// </summary>
        public void SetAllBones(float fSpringStrength, float fRandomImpulseRange, float fDampening) {
            this.SetBones(AvatarSpringManager.AllBones, fSpringStrength, fRandomImpulseRange, fDampening);
        }
        
        public void SetBone(AvatarBone bone, float fSpringStrength, float fRandomImpulseRange, float fDampening) {
            DebugLogger.Logger.Assert((this._springArray != null));
            DebugLogger.Logger.Assert((this._springArray[(int)bone] != null));
            this._springArray[(int)bone].SetParameters(fSpringStrength, fRandomImpulseRange, fDampening);
        }
        
        /// <summary>
        /// Null slots, which belong to bones that were never added, are skipped.
        /// </summary>
        public void Update(TimeSpan tsElapsed) {
            foreach (SpringV3 spring in _springArray) {
                if ((spring != null)) {
                    spring.Update(tsElapsed);
                }
            }
        }
        
        /// <summary>
        /// Returns the internal array itself, so writing into it changes the manager's springs.
        /// </summary>
        public SpringV3[] SpringArray {
            get {
                return this._springArray;
            }
        }
        
        /// <summary>
        /// The list skips some integer values, such as 4, 7 and 9, so those slots stay null after
        /// AddAllBones. The field is public, static and writable, so changing it changes what
        /// AddAllBones and SetAllBones touch in every manager.
        /// </summary>
        public static AvatarBone[] AllBones = new AvatarBone[] {
                (AvatarBone)0,
                (AvatarBone)1,
                (AvatarBone)2,
                (AvatarBone)3,
                (AvatarBone)5,
                (AvatarBone)6,
                (AvatarBone)8,
                (AvatarBone)11,
                (AvatarBone)12,
                (AvatarBone)14,
                (AvatarBone)15,
                (AvatarBone)16,
                (AvatarBone)19,
                (AvatarBone)20,
                (AvatarBone)21,
                (AvatarBone)22,
                (AvatarBone)23,
                (AvatarBone)25,
                (AvatarBone)28,
                (AvatarBone)33,
                (AvatarBone)36,
                (AvatarBone)37,
                (AvatarBone)38,
                (AvatarBone)39,
                (AvatarBone)40,
                (AvatarBone)41,
                (AvatarBone)42,
                (AvatarBone)43,
                (AvatarBone)44,
                (AvatarBone)45,
                (AvatarBone)46,
                (AvatarBone)47,
                (AvatarBone)48,
                (AvatarBone)49,
                (AvatarBone)50,
                (AvatarBone)51,
                (AvatarBone)52,
                (AvatarBone)53,
                (AvatarBone)54,
                (AvatarBone)55,
                (AvatarBone)56,
                (AvatarBone)57,
                (AvatarBone)58,
                (AvatarBone)59,
                (AvatarBone)60,
                (AvatarBone)61,
                (AvatarBone)62,
                (AvatarBone)63,
                (AvatarBone)64,
                (AvatarBone)65,
                (AvatarBone)66,
                (AvatarBone)67,
                (AvatarBone)68,
                (AvatarBone)69,
                (AvatarBone)70};
        
        /// <summary>
        /// Every entry also appears in AllBones. It leaves out 21, 23 and every value above 36.
        /// </summary>
        public static AvatarBone[] MainBones = new AvatarBone[] {
                (AvatarBone)0,
                (AvatarBone)1,
                (AvatarBone)2,
                (AvatarBone)3,
                (AvatarBone)5,
                (AvatarBone)6,
                (AvatarBone)8,
                (AvatarBone)11,
                (AvatarBone)12,
                (AvatarBone)14,
                (AvatarBone)15,
                (AvatarBone)16,
                (AvatarBone)19,
                (AvatarBone)20,
                (AvatarBone)22,
                (AvatarBone)25,
                (AvatarBone)28,
                (AvatarBone)33,
                (AvatarBone)36};
    }
}
