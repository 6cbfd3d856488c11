/*
 * Runs each work object's DoWork on its own thread, with at most numThreads threads alive at once,
 * then waits for the remaining threads to end. Each object gets a 1-based workObjNum just before
 * its thread starts.
 */
using System.Threading;

namespace Zalbetia {
   public class ThreadPool
   {
      public ThreadPool() {}

      public static void ThreadManager(int numThreads, WorkObject[] workObjs)
      {
         Thread[] workerThreads = new Thread[numThreads];
         int totalNumberOfWorkingObjects = workObjs.Length;


         if (workObjs.Length < numThreads)
         {
            numThreads = workObjs.Length;
         }

         // set up the working objects
         for (int i = 0; i < numThreads; i++)
         {

            workObjs[i].workObjNum = -1;
            // These threads are never started, and an unstarted thread reports IsAlive as false,
            // so every slot counts as free on the first pass.
            Thread th = new Thread(new ThreadStart(workObjs[i].DoWork));
            workerThreads[i] = th;
         }


         int iLastUsed = 0;
         for (int i = 0; i < totalNumberOfWorkingObjects; i ++)
         {
            int freethreadNumber = -1;
            int j;
            // The scan starts after the last used slot and resets j to -1 at the end so it wraps
            // to 0. It keeps looping until some slot's thread has ended.
            for (j = iLastUsed; j < numThreads; j++)
            {
               if (!workerThreads[j].IsAlive)
               {
                  freethreadNumber = j;
                  iLastUsed = (freethreadNumber + 1) % numThreads;
                  break;
               }

               if (j == numThreads - 1)
                  j = -1;

            }

            workObjs[i].workObjNum = i + 1;
            Thread th = new Thread( new ThreadStart(workObjs[i].DoWork));

            workerThreads[freethreadNumber] = th;
            workerThreads[freethreadNumber].Start();
         }

         for (int i = 0; i < numThreads; i++)
         {
            // Joining only the threads currently in the slots is enough, because a slot is reused
            // only after its earlier thread had ended.
            if (workerThreads[i].IsAlive || workerThreads[i].ThreadState == ThreadState.WaitSleepJoin)
            {
               workerThreads[i].Join();
            }
         }


      }


      
   }
}
