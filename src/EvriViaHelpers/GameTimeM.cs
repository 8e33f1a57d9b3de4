using System;

using Microsoft.Xna.Framework;

namespace EvriVia.Helpers
{
    /// <summary>
    /// Represents a game time struct for storing when functions were called.
    /// </summary>
    public class GameTimeM
    {
        /// <summary> Total time elapsed </summary>
        private TimeSpan m_TotalGameTime;
        /// <summary> Elapsed time since last update </summary>
        private TimeSpan m_ElapsedGameTime;

        /// <summary>
        /// Both times stay TimeSpan.Zero until Update is called.
        /// </summary>
        public GameTimeM()
        {

        }

        /// <summary>
        /// Copies the two values out of gameTime at this moment; later changes to gameTime are not
        /// seen.
        /// </summary>
        public GameTimeM(GameTime gameTime)
        {  
            this.Update(gameTime);
        }

        public GameTimeM(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.m_TotalGameTime = totalGameTime;
            this.m_ElapsedGameTime = elapsedGameTime;
        }

        /// <summary>
        /// Overwrites both values; nothing here checks that the total time grows or that elapsed
        /// time is not negative.
        /// </summary>
        public void Update(TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            this.m_TotalGameTime = totalGameTime;
            this.m_ElapsedGameTime = elapsedGameTime;
        }

        /// <summary>
        /// Update
        /// </summary>
        /// <param name="gameTime"></param>
        public void Update(GameTime gameTime)
        {
            this.m_TotalGameTime = gameTime.TotalGameTime;
            this.m_ElapsedGameTime = gameTime.ElapsedGameTime;
        }

        /// <summary>
        /// Time elapsed since last update.
        /// </summary>
        public TimeSpan ElapsedGameTime
        {
            get
            {
                return this.m_ElapsedGameTime;
            }
        }

        /// <summary>
        /// Total time of the game.
        /// </summary>
        public TimeSpan TotalGameTime
        {
            get
            {
                return this.m_TotalGameTime;
            }
        }
    }
}
