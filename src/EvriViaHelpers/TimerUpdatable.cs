namespace EvriVia.Helpers
{
    using System;

    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.GamerServices;

    using EvriVia.Helpers;
    using Microsoft.Xna.Framework.Storage;
    using EvriVia.PureHelpers;

    /// <summary>
    /// Counts only game time passed to Update while unpaused, so time stops whenever Update is not
    /// called.
    /// </summary>
    public class TimerUpdatable
    {
        TimeSpan _ts = new TimeSpan(0);
        bool _bPaused = true;

        public TimerUpdatable()
        {
            // A new timer runs at once, starting from zero.
            Start();
        }

        /// <summary>
        /// Start the timer
        /// </summary>
        public void Start()
        {
            // Start also resets the elapsed time to zero; use Unpause to resume without clearing
            // it.
            _ts = new TimeSpan(0);
            _bPaused = false;
        }

        /// <summary>
        /// Pause the timer (stop looking at GameTime updates)
        /// </summary>
        public void Pause()
        {
            _bPaused = true;
        }

        /// <summary>
        /// Unpause the timer (resume looking at GameTime updates)
        /// </summary>
        public void Unpause()
        {
            _bPaused = false;
        }

        /// <summary>
        /// Get the amount of elapsed time
        /// </summary>
        /// <returns></returns>
        public TimeSpan GetElapsed()
        {
            return _ts;
        }

        /// <summary>
        /// Get the amount of elapsed time in milliseconds
        /// </summary>
        /// <returns></returns>
        public int GetElapsedMS()
        {
            // Truncates to whole milliseconds and wraps around after about 24.8 days in an int.
            return (int)(GetElapsed().TotalMilliseconds);
        }

        /// <summary>
        /// Return current time as a user-legible string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return GetElapsed().ToString();
        }

        /// <summary>
        /// Update the timer using up-to-date GameTime information
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            if (!_bPaused)
                _ts = _ts + gameTime.ElapsedGameTime;
        }

        /// <summary>
        /// Update the timer using up-to-date TimeSpan information
        /// </summary>
        /// <param name="tsElapsed"></param>
        public void Update(TimeSpan tsElapsed)
        {
            if (!_bPaused)
                _ts = _ts + tsElapsed;
        }
    }
}
