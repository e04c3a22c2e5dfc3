using System;
using System.Diagnostics;

namespace allalor.common.time
{
    /// <summary>
    /// A clock set to a given time (e.g. the server's) that, once ticking, moves on with real time.
    /// </summary>
    public class Clock
    {
        private readonly Stopwatch mStopwatch = new Stopwatch();
        private DateTime mBaseTime;

        public DateTime CurrentTime
        {
            get { return mBaseTime + mStopwatch.Elapsed; }
            set
            {
                mBaseTime = value;
                if (mStopwatch.IsRunning)
                {
                    mStopwatch.Restart();
                }
                else
                {
                    mStopwatch.Reset();
                }
            }
        }

        public void StartTicking()
        {
            mBaseTime = CurrentTime;
            mStopwatch.Restart();
        }
    }
}
