/*
 * Converts each batch of touch gestures into logical-screen positions and keeps at most one
 * pending tap. A consumer polls IsTapAvailable and then calls GetTapPosition, which clears the
 * flag. Taps and double taps register at once; free, vertical and horizontal drag samples are
 * summed, and their average registers when DragComplete arrives. Registration is throttled by
 * TimeBetweenTaps, and a newer tap overwrites one that has not been read.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Graphics;
using EvriVia.Graphics;
using EvriVia.Helpers;

namespace EvriVia.Menu
{
    /// <summary>
    /// Translates taps and drags into individual tap messages
    /// </summary>
    public class InputGestureTranslatorTap
    {
        private bool _bTapAvailable;

        private TimeSpan _tsTimeBetweenTaps = new TimeSpan();

        /// <summary>
        /// Total game time of the last accepted tap. It starts at zero, so with a nonzero interval
        /// nothing registers until that much total time has passed.
        /// </summary>
        private TimeSpan _tsLastTap = new TimeSpan();

        private Vector2 _vLastTap = Vector2.Zero;

        /// <summary>
        /// Running sum and count of drag samples since the last DragComplete. Samples with no
        /// DragComplete stay here and merge into the next drag.
        /// </summary>
        private Vector2 _vAccumulatedTap;
        private int _iAccumulatedTaps;

        private int _iLogLevel = 2;

        public InputGestureTranslatorTap()
        {
        }

        /// <summary>
        /// tsTotalTime stamps every gesture in the list, so with a nonzero interval only the first
        /// tap in one call can register.
        /// </summary>
        public void ProcessInputGestures(List<GestureSample> Gestures, TimeSpan tsTotalTime)
        {
            Vector2 vLogicalPosition;

            foreach (GestureSample gs in Gestures)
            {
                vLogicalPosition = VirtualScreen.Screen.ScreenToLogicalPos(gs.Position);

                switch (gs.GestureType)
                {
                    case GestureType.None:
                        break;
                    case GestureType.Tap:
                        AccumulateTap(vLogicalPosition, tsTotalTime);
                        break;
                    case GestureType.DoubleTap:
                        AccumulateTap(vLogicalPosition, tsTotalTime);
                        break;
                    case GestureType.FreeDrag:
                        AccumulateTap(vLogicalPosition);
                        break;
                    case GestureType.Flick:
                        break;
                    case GestureType.Pinch:
                        break;
                    case GestureType.PinchComplete:
                        break;
                    case GestureType.DragComplete:
                        AccumulateTap(tsTotalTime);
                        break;
                    case GestureType.Hold:
                        break;
                    case GestureType.VerticalDrag:
                        AccumulateTap(vLogicalPosition);
                        break;
                    case GestureType.HorizontalDrag:
                        AccumulateTap(vLogicalPosition);
                        break;
                }
            }
        }

        #region Gesture Processing

        public TimeSpan TimeBetweenTaps
        {
            get { return _tsTimeBetweenTaps; }
            set { _tsTimeBetweenTaps = value; }
        }
        public double TimeBetweenTapsMS
        {
            get { return _tsTimeBetweenTaps.TotalMilliseconds; }
            set
            {
                // Milliseconds become ticks at 10,000 per millisecond, truncated, so 250.5 ms
                // gives 2,505,000 ticks.
                _tsTimeBetweenTaps = new TimeSpan((long)(value * TimeSpan.TicksPerMillisecond));
            }
        }

        public bool IsTapAvailable { get { return _bTapAvailable; } }

        public Vector2 GetTapPosition()
        {
            _bTapAvailable = false;
            return _vLastTap;
        }


        public int LogLevel
        {
            get { return _iLogLevel; }
            set { _iLogLevel = value; }
        }

        private void AccumulateTap(Vector2 v)
        {
            _vAccumulatedTap += v;
            _iAccumulatedTaps++;
        }

        /// <summary>
        /// With no drag samples accumulated there is no position to average, so no tap is
        /// registered.
        /// </summary>
        private void AccumulateTap(TimeSpan tsCurrentTime)
        {
            if (_iAccumulatedTaps == 0)
                return;
            // Averages the drag: samples (0,0), (10,0) and (20,30) sum to (30,30) and give
            // (10,10).
            Vector2 v = _vAccumulatedTap / _iAccumulatedTaps;
            _vAccumulatedTap = Vector2.Zero;
            _iAccumulatedTaps = 0;
            RegisterTap(v, tsCurrentTime);
        }

        private void AccumulateTap(Vector2 v, TimeSpan tsCurrentTime)
        {
            RegisterTap(v, tsCurrentTime);
        }

        private void RegisterTap(Vector2 v, TimeSpan tsCurrentTime)
        {
            TimeSpan tsSinceLast = tsCurrentTime - _tsLastTap;

            // A tap too soon after the last accepted one is dropped without moving _tsLastTap.
            // With a 300 ms interval and a tap accepted at 1.0 s, a tap at 1.2 s is lost and a tap
            // at 1.35 s is accepted. The default zero interval accepts every tap.
            if (tsSinceLast >= _tsTimeBetweenTaps)
            {
                _bTapAvailable = true;

                _tsLastTap = tsCurrentTime;
                _vLastTap = v;
            }
        }
        #endregion
    }
}
