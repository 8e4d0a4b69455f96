/*
 * A repeating timer like Timer but measured on the GameTime passed to Update, so it keeps counting
 * while the game is paused. Elapsed is raised each time another interval passes since the first
 * Update after Start.
 */
using System;
using Microsoft.Xna.Framework;
using FlatRedBall;
namespace Tap.Global
{
    public class NoPauseTimer : GameComponent
    {
        #region Add, Update & Remove
        public event EventHandler Elapsed;
        /// <summary>
        /// Defaults to one second; Interval reads and writes it in whole milliseconds.
        /// </summary>
        TimeSpan interval = new TimeSpan(0, 0, 1);
        /// <summary>
        /// Null rather than zero marks an unlatched start, so a start at game time zero is kept.
        /// </summary>
        TimeSpan? startTime;
        double performedCalls;
        bool started;


        public int Interval
        {
            get { return (int)interval.TotalMilliseconds; }
            set { interval = new TimeSpan (0, 0, 0, 0, value); }
        }

        public bool Enabled
        {
            get { return started; }
            set { started = value; }
        }
        #endregion

        #region Constructor
        public NoPauseTimer()
            : base (FlatRedBallServices.Game)
        {
            performedCalls = 0;
        }
        #endregion

        public void Start()
        {
            started = true;
            startTime = null;
            performedCalls = 0;
        }

        public void Stop()
        {
            started = false;
        }

        #region Update
        public override void Update(GameTime gameTime)
        {
            if (started)
            {

                if (startTime == null)
                {
                    startTime = gameTime.TotalGameTime;
                }

                double elapsed = (gameTime.TotalGameTime - startTime.Value).TotalMilliseconds / Interval;

                // At most one call per update: with Interval 1000 and 2500 ms gone, elapsed is
                // 2.5, and the calls for 1 and 2 come on separate updates.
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
