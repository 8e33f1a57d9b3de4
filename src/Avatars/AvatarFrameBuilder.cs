using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using System.Threading;
using EvriVia.Avatars;

internal sealed class AvatarFrameBuilder
{
    static void StartRunningThreads(bool[] toDo, int threadCap, RunningThread[] runningThreads)
    {
        for (int per_thread = 0; per_thread < threadCap; per_thread++)
        {
            if (toDo[per_thread] == true)
            {
                runningThreads[per_thread] = new RunningThread(per_thread);
                runningThreads[per_thread].StartYourThread();
            }
            else
            {
                runningThreads[per_thread] = null;
            }
        }
    }
    static void TellRunningThreadsToFinish(RunningThread[] runningThreads)
    {
        for (int per_thread = 0; per_thread < runningThreads.Length; per_thread++)
        {
            if (runningThreads[per_thread] != null)
            {
                runningThreads[per_thread].SetExitFlag();
            }
        }
    }
    static void BlockUntilAllFinished(RunningThread[] runningThreads)
    {
        // All exit flags are set before any waiting starts, so the workers wind down together
        // rather than one after another.
        TellRunningThreadsToFinish(runningThreads);
        for (int per_thread = 0; per_thread < runningThreads.Length; per_thread++)
        {
            if (runningThreads[per_thread] != null)
            {
                while (runningThreads[per_thread].HasExitted() == false)
                {
                    System.Threading.Thread.Sleep(20);
                }
            }
        }
    }
    static int GetNextJob(bool[] currentJobs)
    {
        // Returns the first unclaimed index, or -1 when all are claimed; BuildFrames calls it only
        // while some job is still unsubmitted.
        int nextJob = -1;

        for (int currentJob = 0; currentJob < currentJobs.Length; currentJob++)
        {
            if (currentJobs[currentJob] == false)
            {
                nextJob = currentJob;
                break;
            }
        }
        return nextJob;
    }
    //helper
    static public AvatarFrame[] BuildFrames(SpriteBatch batch, AVATARTOADD[] toAdd, bool[] toDo)
    {
        int data_submit = 0;
        int data_done = 0;
        int total_to_do;
        int thread;
        int job;
        int num_threads = 6;


        total_to_do = toAdd.Length;

        bool[] currentJobs = new bool[total_to_do];
        RunningThread[] runningThreads = new RunningThread[num_threads];
        StartRunningThreads(toDo, num_threads, runningThreads);


        AvatarFrame[] result;
        result = new AvatarFrame[total_to_do];

        for (job = 0; job < total_to_do; job++)
        {
            result[job] = null;
        }

        int[] threadJobNumber;
        threadJobNumber = new int[num_threads];

        for (thread = 0; thread < num_threads; thread++)
        {
            threadJobNumber[thread] = -1;
        }

        for (job = 0; job < total_to_do; job++)
        {
            currentJobs[job] = false;
        }
        while (data_done < total_to_do)
        {
            for (thread = 0; (thread < num_threads) && (data_submit < total_to_do); ++thread)
            {
                // Only an enabled worker with no job in hand gets a job. With three jobs and
                // workers 0 and 2 enabled, worker 0 takes job 0 and worker 2 takes job 1, while
                // job 2 waits for one of them to finish.
                if ((toDo[thread] == true) && (threadJobNumber[thread] == -1))
                {
                    int nextJob = GetNextJob(currentJobs);
                    runningThreads[thread].SubmitJob(toAdd[nextJob]);
                    threadJobNumber[thread] = nextJob;
                    currentJobs[nextJob] = true;
                    data_submit++;
                }
            }
            for (thread = 0; (thread < num_threads) && (data_done < total_to_do); ++thread)
            {
                if ((toDo[thread] == true) && (threadJobNumber[thread] != -1) && (runningThreads[thread].IsDataReady() == true))
                {
                    result[threadJobNumber[thread]] = runningThreads[thread].GetData();
                    threadJobNumber[thread] = -1;
                    ++data_done;
                }
            }

            System.Threading.Thread.Sleep(10);
        }

        // done stuff

        BlockUntilAllFinished(runningThreads);
        return result;
    }

}
