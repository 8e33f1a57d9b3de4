/*
 * Stores a named keyframed avatar animation and plays it back by moving a clock and applying bone
 * and expression keys in time order. CustomAvatarAnimationData holds the checked name, length,
 * bone keyframes and optional expression keyframes. CustomAvatarAnimationPlayer adds a clock and
 * two cursors into those lists. Each Update moves the clock, then wraps or clamps it against the
 * last bone keyframe's time. It then walks the lists forward from the cursors, writing each due
 * transform into a per-bone array that BoneTransforms exposes read-only. Both lists are expected
 * in ascending time order.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

namespace CustomAvatarAnimation
{
    public struct AvatarExpressionKeyFrame
    {
        public AvatarExpressionKeyFrame(TimeSpan time, AvatarExpression expression)
        {
            Time = time;
            Expression = expression;
        }

        public TimeSpan Time;
        public AvatarExpression Expression;
    }

    /// <summary>
    /// Bone indexes the player's transform array, so it must lie from 0 to AvatarRenderer.BoneCount
    /// - 1; Transform replaces that bone's matrix outright.
    /// </summary>
    public struct AvatarKeyFrame
    {
        public AvatarKeyFrame(int bone, 
                              TimeSpan time, 
                              Matrix transform)
        {
            Bone = bone;
            Time = time;
            Transform = transform;
        }

        public int Bone;
        public TimeSpan Time;
        public Matrix Transform;
    }
    
    public class CustomAvatarAnimationData
    {
        private CustomAvatarAnimationData()
        {}

        public CustomAvatarAnimationData(string name,
                                         TimeSpan length,
                                         List<AvatarKeyFrame> keyframes,
                                         List<AvatarExpressionKeyFrame> expressionKeyframes)
        {
            if (string.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            if (length <= TimeSpan.Zero)
                throw new ArgumentOutOfRangeException("length", "Length must be positive.");

            // An empty list is rejected because playback reads the last keyframe's time as the
            // clip's end; the expression list may be null or empty.
            if ((keyframes == null) || (keyframes.Count <= 0))
                throw new ArgumentNullException("keyframes");

            Name = name;
            Length = length;
            Keyframes = keyframes;
            ExpressionKeyframes = expressionKeyframes;
        }

        [ContentSerializer]
        public string Name
        { 
            get { return _name; } 
            private set { _name = value; } 
        }

        [ContentSerializer]
        public TimeSpan Length
        { 
            get { return _length; } 
            private set { _length = value; }
        }

        [ContentSerializer]
        public List<AvatarKeyFrame> Keyframes
        { 
            get { return _keyframes; } 
            private set { _keyframes = value; } 
        }

        [ContentSerializer]
        public List<AvatarExpressionKeyFrame> ExpressionKeyframes
        {
            get { return _expressionKeyframes; }
            private set { _expressionKeyframes = value; } 
        }

        private string _name;
        private TimeSpan _length;
        private List<AvatarKeyFrame> _keyframes;
        private List<AvatarExpressionKeyFrame> _expressionKeyframes;
    }

    public class CustomAvatarAnimationPlayer : CustomAvatarAnimationData, IAvatarAnimation
    {
        public CustomAvatarAnimationPlayer(string name,
                                           TimeSpan length,
                                           List<AvatarKeyFrame> keyframes,
                                           List<AvatarExpressionKeyFrame> expressionKeyframes)
            : base(name, length, keyframes, expressionKeyframes)
        {
            // Each bone keeps the identity matrix until a key for it is reached.
            for (int i = 0; i < AvatarRenderer.BoneCount; i++)
                _boneTransformsInternal[i] = Matrix.Identity;

            // The wrapper is a view over the array, so later writes by UpdateBones show through
            // without rebuilding it.
            _boneTransforms = new System.Collections.ObjectModel.ReadOnlyCollection<Matrix>(
                                _boneTransformsInternal);

            // Applies the keys at time zero; if the last keyframe is also at zero, the clamp in
            // Update marks the animation as ended at once.
            Update(TimeSpan.Zero, false);
        }

        public TimeSpan CurrentPosition
        {
            get { return _animationTime; }
            set 
            {
                _animationTime = value;
                // With the cursors reset, the following Update replays keys from the first one. It
                // passes no loop, so a position past the last keyframe is clamped to it, and a
                // negative one to zero.
                _currentKeyframe = 0;
                _currentExpressionFrame = 0;
                Update(TimeSpan.Zero, false);
            }
        }

        public bool AnimationEnded
        {
            get { return _hasAnimationEnded; }
        }

        public System.Collections.ObjectModel.ReadOnlyCollection<Matrix> BoneTransforms
        {
            get { return _boneTransforms; }
        }

        public AvatarExpression Expression
        {
            get { return _currentExpression; }
        }

        private static Random _random = new Random();
        public void JumpToRandomAnimationTime()
        {
            // The product stays below maxTicks - 1 and the cast truncates, so with the last
            // keyframe at 1 s (10,000,000 ticks) the jump lands between 0 and 9,999,998 ticks,
            // before the end.
            long maxTicks = Keyframes[Keyframes.Count - 1].Time.Ticks;
            double proportion = (maxTicks - 1) * _random.NextDouble();
            long tickOn = (long)proportion;

            CurrentPosition = new TimeSpan(tickOn);
            // The setter never clears the end flag; only this method does.
            _hasAnimationEnded = false;
        }

        public void Update(TimeSpan timeSpan, bool loop)
        {
            // timeSpan may be negative to play backwards; its sign picks the forward walk or the
            // full replay below.
            _animationTime += timeSpan;

            if (_animationTime >= Keyframes[Keyframes.Count - 1].Time)
            {
                if (loop)
                {
                    // Looping wraps by the last keyframe's time, not by Length. With the last
                    // keyframe at 2 s, a time of 5 s becomes 1 s. With the last keyframe at zero (a
                    // single pose) there is nothing to wrap by, so the time is kept.
                    while (_animationTime >= Keyframes[Keyframes.Count - 1].Time && Keyframes[Keyframes.Count - 1].Time > TimeSpan.Zero)
                        _animationTime -= Keyframes[Keyframes.Count - 1].Time;
        
                    // After a wrap the time lies before the cursors, so they restart from the
                    // first key.
                    _currentKeyframe = 0;
                    _currentExpressionFrame = 0;
                }
                else
                {
                    _animationTime = Keyframes[Keyframes.Count - 1].Time;
                    _hasAnimationEnded = true;
                }
            }
            else if (_animationTime < TimeSpan.Zero)
            {
                if (loop)
                {
                    // With the last keyframe at 2 s, -0.5 s becomes 1.5 s. The cursors are left
                    // alone because a negative step already makes both update methods replay from
                    // the first key.
                    while (_animationTime < TimeSpan.Zero && Keyframes[Keyframes.Count - 1].Time > TimeSpan.Zero)
                        _animationTime += Keyframes[Keyframes.Count - 1].Time;
                }
                else
                {
                    _animationTime = TimeSpan.Zero;
                    _hasAnimationEnded = true;
                }
            }

            // A zero step counts as forward, so it only applies keys the cursors have not yet
            // reached.
            UpdateBones(timeSpan >= TimeSpan.Zero);
            UpdateExpression(timeSpan >= TimeSpan.Zero);
        }

        private void UpdateBones(bool increasing)
        {
            if (increasing)
            {
                // Due keys are written in list order, so a bone with several of them ends on the
                // latest. With keys at 0, 0.5 and 1 s and the time at 0.7 s, two keys apply, and
                // the cursor rests on the third for the next call.
                for (; _currentKeyframe < Keyframes.Count; _currentKeyframe++)
                {
                    AvatarKeyFrame frame = Keyframes[_currentKeyframe];
                    if (frame.Time > _animationTime) break;
                    
                    _boneTransformsInternal[frame.Bone] = frame.Transform;
                }
            }
            else
            {
                // Stepping back replays every frame from the first up to the new time, as the
                // CurrentPosition setter does, so each bone gets its key at or before that time.
                _currentKeyframe = 0;
                UpdateBones(true);
            }   
        }

        private void UpdateExpression(bool increasing)
        {
            // With no expression keys, the expression stays at its default value.
            if (ExpressionKeyframes == null || ExpressionKeyframes.Count == 0)
            {
                return;
            }

            if (increasing)
            {
                for (; _currentExpressionFrame < ExpressionKeyframes.Count;
                        _currentExpressionFrame++)
                {
                    AvatarExpressionKeyFrame frame =
                        ExpressionKeyframes[_currentExpressionFrame];

                    // Unlike bones, an expression key applies only once the time has passed it, so
                    // a key at zero is not used while the time is exactly zero.
                    if (frame.Time >= _animationTime)
                    {
                        break;
                    }

                    _currentExpression = frame.Expression;
                }
            }
            else
            {
                _currentExpressionFrame = 0;
                UpdateExpression(true);
            }
        }

        TimeSpan _animationTime = TimeSpan.Zero;
        /// <summary>
        /// Index of the next bone keyframe to apply; it moves only forward between resets.
        /// </summary>
        int _currentKeyframe;
        int _currentExpressionFrame;
        /// <summary>
        /// Set when a non-looping update clamps at either end.
        /// </summary>
        bool _hasAnimationEnded;
        
        private Matrix[] _boneTransformsInternal = new Matrix[AvatarRenderer.BoneCount];         
        private System.Collections.ObjectModel.ReadOnlyCollection<Matrix> _boneTransforms; 
        AvatarExpression _currentExpression = new AvatarExpression();
    }
}
