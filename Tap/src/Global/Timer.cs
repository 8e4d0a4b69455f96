/*
 * A repeating timer that raises Elapsed each time another interval passes on
 * GameData.PauseAdjustedGameTime rather than on the supplied GameTime. Start latches the start
 * time on the first Update and resets the call count; Stop and Enabled only switch Update on or
 * off.
 */
using System;
using Microsoft.Xna.Framework;

namespace Tap.Global
{
    public class Timer : GameComponent
    {
        #region Add, Update & Remove
        public event EventHandler Elapsed;
        private double interval, startTime, performedCalls;
        private bool started;

        public double Interval
        {
            get { return interval; }
            // Stored divided by 1000, so setting 15000 reads back as 15, and that figure divides
            // the elapsed pause-adjusted time.
            set { interval = value / 1000d; }
        }

        public bool Enabled
        {
            get { return started; }
            set { started = value; }
        }
        #endregion

        #region Constructor
        public Timer()
            : base (FlatRedBall.FlatRedBallServices.Game)
        {
            performedCalls = 0;
        }
        #endregion

        public void Start()
        {
            started = true;
            startTime = 0;
            performedCalls = 0;
        }

        public void Stop()
        {
            started = false;
        }

        #region Update
        /// <summary>
        /// Runs every frame, and does nothing unless the timer is started.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (started)
            {

                // Zero marks an unlatched start, so a latch taken while the clock still reads zero
                // is taken again on the next update.
                if (startTime == 0)
                {
                    startTime = GameData.PauseAdjustedGameTime;
                }

                double elapsed = (GameData.PauseAdjustedGameTime - startTime) / Interval;

                // Fires at most once per update, so a backlog drains one call per frame, as with
                // Interval 15 and 31 units gone, where elapsed is about 2.07.
                if (1.0d <= elapsed - performedCalls)
                {
                    performedCalls += 1;

                    if (Elapsed != null)
                    {
                        Elapsed(this, null);
                    }
                }

            }
        }
        #endregion


    }
}
