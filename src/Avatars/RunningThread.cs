/*
 * Runs one background worker that builds an AvatarFrame from a submitted avatar. The volatile
 * JobState carries the hand-off: SubmitJob moves it to ShallBeActive, the worker builds the frame
 * and sets DataIsReady, and GetData returns the frame and resets it to NothingToDo. Callers poll
 * IsDataReady before calling GetData. To shut down, call SetExitFlag and then poll HasExitted.
 */
using System.Threading;

namespace EvriVia.Avatars
{
    public class RunningThread
    {
        private bool ExitFlag;
        
        /// <summary>
        /// Used in the thread name and as the processor the thread is pinned to.
        /// </summary>
        private int _iThread;

        private Thread mainThread;

        private bool ExitReady;

        private volatile AvatarJobState JobState;

        private AVATARTOADD JobAvatar;
        private AvatarFrame ReadyJob;
        
        public RunningThread(int iThread)
        {
            this.ExitFlag = false;
            this.ExitReady = false;
            this.mainThread = null;
            this._iThread = iThread;
            this.JobState = AvatarJobState.NothingToDo;
        }

        public void StartYourThread()
        {
            mainThread = new Thread(ManageThread);
            mainThread.Name = "AvatarRenderThread " + _iThread.ToString();
            mainThread.Start();
        }

        public void SubmitJob(AVATARTOADD avatar)
        {
            // The avatar is stored before the state changes, so the worker never starts on an
            // older avatar.
            JobAvatar = avatar;
            JobState = AvatarJobState.ShallBeActive;
        }

        public bool IsDataReady()
        {
            return JobState == AvatarJobState.DataIsReady;
        }

        public AvatarFrame GetData()
        {
            // Resetting the state lets the next SubmitJob be picked up.
            JobState = AvatarJobState.NothingToDo;
            return ReadyJob;
        }
        
        private void ManageThread()
        {
            Thread.CurrentThread.SetProcessorAffinity(_iThread);

            while (ExitFlag == false)
            {
                // DataIsReady counts as idle, so a finished frame is not rebuilt before it has
                // been collected. The loop polls every 5 ms.
                while ((JobState == AvatarJobState.NothingToDo || JobState == AvatarJobState.DataIsReady) && !ExitFlag)
                {
                    Thread.Sleep(5);
                    continue;
                }
                if (!ExitFlag)
                {
                    // The frame is stored before the state flips, so IsDataReady never reports a
                    // frame that has not been assigned.
                    ReadyJob = new AvatarFrame(JobAvatar);
                    JobState = AvatarJobState.DataIsReady;
                }
            }

            ExitReady = true;
        }

        public bool HasExitted()
        {
            return ExitReady;
        }

        public void SetExitFlag()
        {
            ExitFlag = true;
        }
    }

    /// <summary>
    /// The job hand-off state of a RunningThread.
    /// </summary>
    public enum AvatarJobState
    {
        NothingToDo,
        ShallBeActive,
        DataIsReady
    }
}
