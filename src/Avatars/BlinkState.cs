/*
 * Alternates between a waiting phase of random length and a blink of fixed length, counting down
 * milliseconds passed to Update. Blinking reports which phase is active, and the constructor
 * starts in the waiting phase.
 */
namespace EvriVia.Avatars {
    using EvriVia.PureHelpers;
    using System;


    public class BlinkState {
        private readonly Int32 _iMinTimeBetweenBlinks;
        private readonly Int32 _iMaxTimeBetweenBlinks;
        private readonly Int32 _iBlinkDurationMS;
        private Int32 _iTimeLeftInCurrentStateMS;
        private Boolean _bNotBlinking = true;

        
        public BlinkState(Int32 iBlinkDurationMS, Int32 iMinTimeBetweenBlinks, Int32 iMaxTimeBetweenBlinks) {
            this._iBlinkDurationMS = iBlinkDurationMS;
            this._iMinTimeBetweenBlinks = iMinTimeBetweenBlinks;
            this._iMaxTimeBetweenBlinks = iMaxTimeBetweenBlinks;
            this._reset();
        }
        
        public Boolean Blinking {
            get {
                return !this._bNotBlinking;
            }
        }
        
        /// <summary>
        /// Elapsed time is truncated to whole milliseconds, and a phase ends only once the count
        /// drops below zero. For example, a 150 ms blink with 16 ms frames leaves 6 after nine
        /// frames and ends on the tenth. At most one phase change happens per call, and any
        /// overshoot is discarded.
        /// </summary>
        public void Update(TimeSpan tsElapsed) {
            this._iTimeLeftInCurrentStateMS -= ((Int32)(tsElapsed.TotalMilliseconds));
            if ((this._iTimeLeftInCurrentStateMS < 0)) {
                if (this._bNotBlinking) {
                    this._transitionToBlinkState();
                    return;
                }
                this._reset();
            }
        }
        
        private void _reset() {
            this._bNotBlinking = true;
            this._iTimeLeftInCurrentStateMS = HELPGENERIC.Random.Next(this._iMinTimeBetweenBlinks, this._iMaxTimeBetweenBlinks);
        }
        
        private void _transitionToBlinkState() {
            this._bNotBlinking = false;
            this._iTimeLeftInCurrentStateMS = this._iBlinkDurationMS;
        }
    }
}
