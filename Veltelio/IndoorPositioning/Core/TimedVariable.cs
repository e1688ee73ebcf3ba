using System;
using System.Threading;
using System.Threading.Tasks;

// ReSharper disable InconsistentlySynchronizedField

#pragma warning disable 8618

namespace Veltelio.IndoorPositioning.Core
{
    internal class ShouldNotHappenException : Exception
    {
        public ShouldNotHappenException(string message) : base(message)
        {
        }
    }

    /// <summary>
    /// A thread-safe variable that resets itself after set amount of time has passed.
    /// You could assume that once you Set a Value, another thread won't interfere for the duration of the TimeIn and TimeOut
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public class TimedVariable<T> : IReadOnlyTimedVariable<T>
    {
        private readonly object _lock = new object();
        private readonly object _valueLock = new object();
        private readonly TimeSpan _timeIn;
        private readonly TimeSpan _timeOut;
        private T _value;

        private CancellationTokenSource _cancelSetValue;
        private CancellationTokenSource _cancelResetValue;
        private T _pendingValue;
        private bool _hasPendingValue;
        private DateTime _deleteTime;
        private DateTime _setDefaultTime;
        private DateTime? _valueSetTimeUtc;

        private System.Threading.Tasks.Task _runningTask = System.Threading.Tasks.Task.CompletedTask;

        private TimedVariable(TimeSpan? timeIn = null, TimeSpan? timeOut = null)
        {
            timeIn ??= TimeSpan.Zero;
            // An infinite time in would never apply the value.
            if (timeIn == Timeout.InfiniteTimeSpan)
                throw new ArgumentOutOfRangeException(nameof(timeIn));

            // A zero or missing timeout turns the reset off.
            if (timeOut == null || timeOut == TimeSpan.Zero)
                timeOut = Timeout.InfiniteTimeSpan;

            this._timeIn = timeIn.Value;
            this._timeOut = timeOut.Value;
        }

        /// <param name="initialValue">The default value when the variable is created</param>
        /// <param name="timeIn">The time before the variable gets set to the Value given.
        /// Null is treated as TimeSpan.Zero.
        /// Will throw if Infinite</param>
        /// <param name="timeOut">The time before the variable gets set back to default(T).
        /// Null or 0-length TimeSpan is treated as Timeout.InfiniteTimeSpan</param>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public TimedVariable(T? initialValue, TimeSpan? timeIn = null, TimeSpan? timeOut = null) : this(timeIn,
            timeOut)
        {
            lock (_valueLock)
            {
                _value = initialValue;
                _valueSetTimeUtc = DateTime.UtcNow;
            }
        }

        public delegate void ChangedHandler(TimedVariable<T> sender, T? oldValue, T? newValue);

        public event ChangedHandler? OnChange;

        public (DateTime?, T?) GetValueWithSetTime()
        {
            lock (_valueLock)
            {
                return (_valueSetTimeUtc, _value);
            }
        }

        /// <summary>
        /// Assumes that no other thread does any work during the process
        /// </summary>
        public T? Value
        {
            get
            {
                lock (_valueLock)
                {
                    return _value;
                }
            }

            set
            {
                lock (_lock)
                {
                    // The reset deadline runs from this set: delay in, then timeout. A repeat set
                    // moves it later, e.g. time in 2 s and timeout 10 s gives now + 12 s.
                    _deleteTime = DateTime.UtcNow + _timeIn + _timeOut;

                    //If we are currently waiting for another new value to be set..
                    if (!_runningTask.IsCompleted && _hasPendingValue)
                    {
                        //..and if the value we are trying to set is the same as the pending one, there is nothing to do
                        if (_pendingValue is null ? value is null : _pendingValue.Equals(value))
                        {
                            // Setting the same pending value again only pushes the reset deadline;
                            // the running delay keeps going.
                            return;
                        }
                    }

                    var timeIn = DateTime.UtcNow + _timeIn;

                    //If we do not have a value set, or the new value is the same as existing, make sure we set the value
                    if (_setDefaultTime < DateTime.UtcNow || (_value is null ? value is null : _value.Equals(value)))
                    {
                        _setDefaultTime = timeIn;
                    }

                    _pendingValue = value;
                    _hasPendingValue = true;
                    
                    CancellationTokenSource cancelSetValue = new();
                    var cancelResetValue = new CancellationTokenSource();

                    // Cancel the older pending set so only the newest value is applied.
                    _cancelSetValue?.Cancel();
                    _cancelSetValue?.Dispose();
                    _cancelSetValue = cancelSetValue;

                    bool SetValue(T? newValue, bool isReset)
                    {
                        // Under the lock, a cancelled set cannot still write after a newer set has
                        // replaced it.
                        lock (_lock)
                        {
                            var innerToken = cancelSetValue.Token;
                            if (innerToken.IsCancellationRequested)
                                return false;

                            T? oldValue;
                            lock (_valueLock)
                            {
                                oldValue = _value;
                                _value = newValue;
                                _valueSetTimeUtc = DateTime.UtcNow;
                            }

                            if (!isReset)
                            {
                                _pendingValue = default;
                                _hasPendingValue = false;
                                // A successful set replaces the reset loop of the previous value,
                                // so only the newest reset is scheduled.
                                _cancelResetValue?.Cancel();
                                _cancelResetValue?.Dispose();
                                _cancelResetValue = cancelResetValue;
                            }

                            OnChange?.Invoke(this, oldValue, newValue);
                            return true;
                        }
                    }

                    async System.Threading.Tasks.Task Main()
                    {
                        if (_timeIn != TimeSpan.Zero)
                        {
                            try
                            {
                                // Write default first, when the default is due before the new
                                // value lands.
                                if (_setDefaultTime < timeIn)
                                {
                                    await System.Threading.Tasks.Task.Delay(_setDefaultTime - DateTime.UtcNow);
                                    // This default write uses isReset, so it keeps the pending
                                    // value and the reset token in place.
                                    if (!SetValue(default, true))
                                        return;
                                }

                                // Cancellation from a newer set ends this run before the value is
                                // written.
                                await System.Threading.Tasks.Task.Delay(timeIn - DateTime.UtcNow, cancelSetValue.Token);
                            }
                            catch (TaskCanceledException)
                            {
                                return;
                            }

                            if (!SetValue(value, false))
                                return;
                        }

                        // An infinite timeout means the value is never reset.
                        if (_timeOut == Timeout.InfiniteTimeSpan)
                            return;

                        while (true)
                        {
                            TimeSpan delay;
                            lock (_lock)
                            {
                                if (cancelResetValue.IsCancellationRequested)
                                    break;
                                // Read the deadline again each pass, since later sets with the
                                // same value may have moved it.
                                delay = _deleteTime - DateTime.UtcNow;

                                if (delay.Ticks <= 0)
                                {
                                    T? oldValue;
                                    lock (_valueLock)
                                    {
                                        oldValue = _value;
                                        _value = default;
                                        _valueSetTimeUtc = DateTime.UtcNow;
                                    }

                                    OnChange?.Invoke(this, oldValue, _value);

                                    break;
                                }
                            }

                            try
                            {
                                // ContinueWith swallows the cancellation, so a cancelled delay
                                // loops back and exits through the token check above.
                                await System.Threading.Tasks.Task.Delay(delay, cancelResetValue.Token)
                                    .ContinueWith((t) => { });
                            }
                            catch (TaskCanceledException)
                            {
                                break;
                            }
                        }
                    }

                    // With no time in, the value is applied at once on the setting thread before
                    // the reset loop starts.
                    if (_timeIn == TimeSpan.Zero)
                        SetValue(value, false);

                    _runningTask = System.Threading.Tasks.Task.Run(Main);
                }
            }
        }
    }
}
