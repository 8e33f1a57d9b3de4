/*
 * Loads one avatar animation clip on a background thread and turns it into a single trimmed,
 * time-rebased keyframe list. szName and the other public settings must be set before
 * StartLoadAndProcessDataThread, because the worker reads them. The worker waits for one of three
 * shared slots, pins itself to that slot's hardware thread, loads the content file, keeps only the
 * requested frames, moves the root bone and resets bone 27. The result lands in
 * m_CustomAvatarAnimationDataProcessed, the raw data is dropped, and bIsLoaded is then raised for
 * callers polling it.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

using Microsoft.Xna.Framework.Input;

using CustomAvatarAnimation;
using EvriVia;

namespace EvriVia.Avatars
{
	public class FullAnimation
	{
		public string szName;
		public AnimationType animationType;
		public int iStartFrame;
		public int iEndFrame;
		public Vector3 vSlide;
		public Vector3 vOffset;
		public Vector3 vRotation;
		public bool bRandomizeRotation;
		/// <summary>
		/// Raw clip as read from content; it holds a single element and is set to null once
		/// conversion finishes.
		/// </summary>
		public CustomAvatarAnimation.CustomAvatarAnimationData[] m_CustomAvatarAnimationDataLoaded;
		/// <summary>
		/// Written just before bIsLoaded becomes true, so it should only be read after that flag is
		/// set.
		/// </summary>
		public CustomAvatarAnimation.CustomAvatarAnimationData m_CustomAvatarAnimationDataProcessed;

		public AnimationBodyPartID BodyPart;

		public bool bIsLoaded;
		Thread tLoadAndProcessData;
		int iThreadPoolNumber = -1;
		/// <summary>
		/// Shared by all instances: each true entry is a claimed worker slot, and the array itself
		/// is the lock object, so at most three clips load at once while the rest wait.
		/// </summary>
		static bool[] bThreadWasUsed = new bool[]{ false, false, false};
		/// <summary>
		/// Hardware thread for each slot, passed to SetProcessorAffinity; its length must match
		/// bThreadWasUsed.
		/// </summary>
		static int[] iCoreArray = new int[]{ 1, 3, 5 };

		string szContentRoot;
		ContentManager cm;

		public FullAnimation(ContentManager contentManager, string szContentRoot)
		{
			this.szContentRoot = szContentRoot;
			cm = contentManager;
		}

		/// <summary>
		/// Clears the flag and the slot before starting a new worker, so calling this again on the
		/// same instance begins a fresh load; an earlier worker thread is not stopped.
		/// </summary>
		public void StartLoadAndProcessDataThread()
		{
			bIsLoaded = false;
			tLoadAndProcessData = null;
			iThreadPoolNumber = -1;
			tLoadAndProcessData = new Thread(new ThreadStart(LoadAndProcessData));
			tLoadAndProcessData.Name = "FullAnimation";
			tLoadAndProcessData.Start();
		}

		void LoadAndProcessData()
		{
			int i;
			// Polls until a slot is free: under the lock it claims the first false entry,
			// otherwise it sleeps 50 ms and retries. The sleep also runs once after a successful
			// claim.
			while (iThreadPoolNumber == -1)
			{
				lock (bThreadWasUsed)
				for (i = 0; i < bThreadWasUsed.Length; i++)
				{
					if (bThreadWasUsed[i] == false)
					{
						bThreadWasUsed[i] = true;
						iThreadPoolNumber = i;
						DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "FullAnimation::LoadAndProcessData " + szName + " Assigned to thread pool " + iThreadPoolNumber);
						break;
					}
				}
				Thread.Sleep(50);
			}

			Thread currentThread = System.Threading.Thread.CurrentThread;
			int[] aiProcessor = new int[1];
			aiProcessor[0] = iCoreArray[iThreadPoolNumber];
			// Pins this worker to its slot's hardware thread so concurrent loads run on different
			// cores.
			currentThread.SetProcessorAffinity(aiProcessor);

			LoadData(szContentRoot);

			ConvertCustomAnimationDataToBoneKeyframes();

			// The slot is freed before bIsLoaded is raised. If loading or conversion throws,
			// neither line runs, so the slot stays claimed and bIsLoaded stays false.
			bThreadWasUsed[iThreadPoolNumber] = false;
			bIsLoaded = true;
		}

		// Loads data from XNB CustomAvatarAnimation format
		void LoadData(string szContentRoot)
		{
			DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "FullAnimation::LoadData " + szName);
			EvriVia.PureHelpers.Timer timerAll = new EvriVia.PureHelpers.Timer();
			m_CustomAvatarAnimationDataLoaded = new CustomAvatarAnimation.CustomAvatarAnimationData[1];
			// The path is szContentRoot, a backslash, then szName.
			string szFilePathName = szContentRoot + @"\" + szName;
			m_CustomAvatarAnimationDataLoaded[0] = cm.Load<CustomAvatarAnimationData>(szFilePathName);
			DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "FullAnimation::LoadData Complete " + szName);
		}

		/// <summary>
		/// Conditional on DEBUG, so in other builds every call, including its string building, is
		/// removed.
		/// </summary>
		[System.Diagnostics.Conditional("DEBUG")]
		public void Log(int iLevel)
		{
			DebugLogger.Log(iLevel, "FullAnimation::Log " + szName);
			DebugLogger.Log(iLevel, "Contents:");
			DebugLogger.Logger.Indent();
			DebugLogger.Log(iLevel, " animationType: " + animationType);
			DebugLogger.Log(iLevel, " iStartFrame: " + iStartFrame);
			DebugLogger.Log(iLevel, " iEndFrame: " + iEndFrame);
			DebugLogger.Log(iLevel, " vSlide: " + vSlide);
			DebugLogger.Log(iLevel, " vOffset: " + vOffset);
			DebugLogger.Log(iLevel, " vRotation: " + vRotation);
			DebugLogger.Log(iLevel, " bRandomizeRotation: " + bRandomizeRotation.ToString());
			DebugLogger.Logger.Unindent();
		}

		/// <summary>
		/// Built only with VALIDATE_KEYFRAMES. It steps through each file one frame of BoneCount
		/// keys at a time and compares each frame's duration with the first frame's.
		/// </summary>
		[System.Diagnostics.Conditional("VALIDATE_KEYFRAMES")]
		void ValidateKeyframes()
		{
			int j;
			CustomAvatarAnimationData caaFile;
			TimeSpan totalTimeLength;
			totalTimeLength = GetFrameTimeLength();

			foreach (CustomAvatarAnimationData file in m_CustomAvatarAnimationDataLoaded)
			{
				caaFile = file;

				for (j = 0; j < caaFile.Keyframes.Count - AvatarRendererW.BoneCount; j += AvatarRendererW.BoneCount)
				{
					TimeSpan frameStart = caaFile.Keyframes[j + AvatarRendererW.BoneCount].Time - caaFile.Keyframes[j].Time;
					TimeSpan difference = totalTimeLength - frameStart;
				}
				TimeSpan difference2 = caaFile.Keyframes[AvatarRendererW.BoneCount].Time - caaFile.Keyframes[0].Time;
			}
		}

		/// <summary>
		/// Keys are laid out frame by frame, BoneCount keys per frame, so the first key of frame 1
		/// minus the first key of frame 0 is one frame's length, for example 33 ms minus 0 ms gives
		/// 33 ms. Only file 0 is read, and it needs more than BoneCount keys or the index throws.
		/// </summary>
		TimeSpan GetFrameTimeLength()
		{
			List<AvatarKeyFrame> keyframes = m_CustomAvatarAnimationDataLoaded[0].Keyframes;

			return keyframes[AvatarRendererW.BoneCount].Time - keyframes[0].Time;
		}

		void StripOutTestBone(List<AvatarKeyFrame> listAvatarKeyFrameProcessed)
		{
			AvatarKeyFrame keyframe;
			for (int j = 0; j < listAvatarKeyFrameProcessed.Count; j++)
			{
				keyframe = listAvatarKeyFrameProcessed[j];
				if (keyframe.Bone == 27)
				{
					// Zero out the test bone, since it really doesn't exist.
					keyframe.Transform = Matrix.Identity;
					// AvatarKeyFrame is a struct, so the changed copy must be written back into
					// the list or the change is lost.
					listAvatarKeyFrameProcessed[j] = keyframe;
				}
			}
		}

		void MoveAvatarWithinScene(Vector3 vSlide, Vector3 vOffset, List<AvatarKeyFrame> listAvatarKeyFrameProcessed, TimeSpan totalTimeLength)
		{
			float time = 0;

			int index;
			// vOffset is a by-value parameter, so dividing it by 6 affects only this call; the
			// offset applied is one sixth of the value passed.
			Matrix translationMatrix = Matrix.CreateTranslation(vOffset /= 6);
			// Uses the field vRotation rather than a parameter, and only its Y angle, in radians.
			Matrix rotationMatrix = Matrix.CreateRotationY(vRotation.Y);
			AvatarKeyFrame keyframe;
			Vector3 vSlideSoFar = new Vector3();
			Matrix slideMatrix;
			for (index = 0; index < listAvatarKeyFrameProcessed.Count; index++)
			{
				keyframe = listAvatarKeyFrameProcessed[index];

				if (keyframe.Bone == 0) // Root Bone
				{
					// Root keys slide in proportion to their time: with totalTimeLength 2000 ms, a
					// key at 1000 ms gives 0.5, divided by 6 about 0.083, so a vSlide of (6,0,0)
					// moves it 0.5 on X. A zero totalTimeLength yields infinity or NaN instead of
					// an exception.
					time = (float)(keyframe.Time.TotalMilliseconds / totalTimeLength.TotalMilliseconds);
					time /= 6;
					vSlideSoFar.X = vSlide.X * time;
					vSlideSoFar.Y = vSlide.Y * time;
					vSlideSoFar.Z = vSlide.Z * time;
					slideMatrix = Matrix.CreateTranslation(vSlideSoFar);

					// XNA uses row vectors, so the root transform is first rotated about Y, then
					// shifted by the slide, and finally by the offset.
					keyframe.Transform *= rotationMatrix;
					keyframe.Transform *= slideMatrix;
					keyframe.Transform *= translationMatrix;

					listAvatarKeyFrameProcessed[index] = keyframe;
				}
			}
		}

		// Take file, process and create an array of keyframes per animation
		// Part of this is killing the test bone, and also moving avatar within map.

		void ConvertCustomAnimationDataToBoneKeyframes()
		{
			DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "FullAnimation::ConvertCustomAnimationDataToBoneKeyframes " + szName);

			int iFile, iKeyframe;
			EvriVia.PureHelpers.Timer timerAll = new EvriVia.PureHelpers.Timer();
			int iKeyframesCount;
			List<AvatarKeyFrame> listAvatarKeyFrameProcessed;
			AvatarKeyFrame keyframe;
			CustomAvatarAnimation.CustomAvatarAnimationData caaFile;
			TimeSpan totalTimeLength;

			iKeyframesCount = 0;

			// The key count runs across all files, and keys from BoneCount times iStartFrame
			// through BoneCount times iEndFrame plus 70 are kept, both ends inclusive. With a bone
			// count of 71, iStartFrame 2 and iEndFrame 3 keep keys 142 through 283, which is two
			// whole frames.
			int iAdjustedStart = AvatarRendererW.BoneCount * iStartFrame;
			int iAdjustedEnd = AvatarRendererW.BoneCount * iEndFrame + 70;

			listAvatarKeyFrameProcessed = new List<AvatarKeyFrame>();
			totalTimeLength = new TimeSpan(0);
			TimeSpan frameStart = new TimeSpan(0);

			TimeSpan frameTimeLength = GetFrameTimeLength();

			for (iFile = 0; iFile < m_CustomAvatarAnimationDataLoaded.Length; iFile++)
			{
				caaFile = m_CustomAvatarAnimationDataLoaded[iFile];

				for (iKeyframe = 0; iKeyframe < caaFile.Keyframes.Count; iKeyframe++)
				{
					bool bAddKeyframe = true;

					// Include only keyframes within start/end
					if (iKeyframesCount < iAdjustedStart)
					{
						bAddKeyframe = false;
					}

					if (iKeyframesCount > iAdjustedEnd)
					{
						bAddKeyframe = false;
					}

					if (bAddKeyframe)
					{
						keyframe = caaFile.Keyframes[iKeyframe];

						if (iKeyframesCount == iAdjustedStart)
						{
							// Set only once, at the start key, so every kept key is shifted by the
							// same amount and the first kept key lands at totalTimeLength.
							frameStart = keyframe.Time;
						}
						AvatarKeyFrame rebasedKeyframe;
						rebasedKeyframe.Bone = keyframe.Bone;
						rebasedKeyframe.Time = keyframe.Time;
						rebasedKeyframe.Time += totalTimeLength;
						rebasedKeyframe.Time -= frameStart;
						rebasedKeyframe.Transform = keyframe.Transform;

						listAvatarKeyFrameProcessed.Add(rebasedKeyframe);
					}
					iKeyframesCount++;
				}
				// The next file continues one frame after the last kept key. If no key has been
				// kept yet, Count - 1 is -1 and this line throws.
				totalTimeLength = listAvatarKeyFrameProcessed[listAvatarKeyFrameProcessed.Count - 1].Time + frameTimeLength;
				DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "Read " + szName + " file: " + iFile.ToString() + " (" + caaFile.Keyframes.Count + ")");
			}

			// Root movement needs the final totalTimeLength, so it runs only after all files are
			// merged.
			MoveAvatarWithinScene(vSlide, vOffset, listAvatarKeyFrameProcessed, totalTimeLength);
			StripOutTestBone(listAvatarKeyFrameProcessed);

			m_CustomAvatarAnimationDataProcessed = new CustomAvatarAnimationData(szName, totalTimeLength, listAvatarKeyFrameProcessed, null);

			// After this, GetFrameTimeLength and ValidateKeyframes would fail on the null array.
			m_CustomAvatarAnimationDataLoaded = null;
			DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "Read " + szName + " Totals: keyframes.Count: (" + listAvatarKeyFrameProcessed.Count + ")");
			DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "ConvertCustomAnimationDataToBoneKeyframes took: " + timerAll.GetElapsedMS() + "ms");

			DebugLogger.Log(QuadaNex.verbositylevels.Verbose, "FullAnimation::ConvertCustomAnimationDataToBoneKeyframes Complete " + szName);
		}
	}
}
