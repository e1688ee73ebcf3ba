/*
 * Keeps a points value that drains by one point per elapsed second and never goes below zero; each
 * read of Points applies the decay since the last access. Mod adds to the decayed value, and the
 * setter restarts the clock.
 */
using System;

namespace Veltelio.Utils.CommonStd.Classes
{
    public abstract class PointsPerSecond
    {
        // for anyone else maintaining this: if it quacks like a std::atomic<double>... 
        private DateTime _timeStamp;
        private double _points;
        public double Points
        {
            get
            {
                lock (this)
                {
                    DateTime now = DateTime.UtcNow;
                    double elapsed = (now - _timeStamp).TotalSeconds;
                    // Example: 5 points read 2 seconds later gives 3; read 10 seconds later gives
                    // 0.
                    _points = Math.Max(0, _points - elapsed);
                    _timeStamp = now;
                    return _points;
                }
            }
            private set
            {
                lock (this)
                {
                    _points = value;
                    _timeStamp = DateTime.UtcNow;
                }
            }
        }

        protected void Mod(double points)
        {
            lock (this)
            {
                Points += points;
            }
        }
    }
}
