using System;
using System.Threading;

namespace Belretor.RENTEVAN.API.Core.Connection.Time
{
    /// <summary>
    /// Calls onTick every period between Start and Stop; a tick is skipped while the previous one
    /// has not been handled (onTick returns an action to call once it is).
    /// </summary>
    internal class ConnectionTimer : IConnectionTimer
    {
        private readonly Func<Action, bool> _onTick;
        private readonly TimeSpan _period;
        private Timer _timer;
        private int _pending;

        public ConnectionTimer(Func<Action, bool> onTick, TimeSpan period)
        {
            _onTick = onTick;
            _period = period;
        }

        public void Start()
        {
            _timer = new Timer(_ => Tick(), null, _period, _period);
        }

        public void Stop()
        {
            _timer?.Dispose();
        }

        private void Tick()
        {
            if (Interlocked.CompareExchange(ref _pending, 1, 0) != 0)
                return;

            if (!_onTick(() => Interlocked.Exchange(ref _pending, 0)))
                Interlocked.Exchange(ref _pending, 0);
        }
    }
}
