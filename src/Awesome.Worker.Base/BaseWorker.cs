using System;
using System.Threading;
using Serilog;

namespace Awesome.Worker.Base
{
    /// <summary>
    /// Calls Elapsed every interval once started; a tick starts only after the previous one has ended, its errors
    /// are logged, and Dispose stops the ticks.
    /// </summary>
    public abstract class BaseWorker : IDisposable
    {
        private readonly string _name;
        private readonly TimeSpan _interval;
        private readonly bool _elapseOnStart;
        private readonly ILogger _logger;
        private readonly Timer _timer;
        private bool _disposed;

        /// <param name="elapseOnStart">true: the first tick comes at Start; false: one interval after it.</param>
        protected BaseWorker(string name, TimeSpan interval, bool elapseOnStart, ILogger logger)
        {
            _name = name;
            _interval = interval;
            _elapseOnStart = elapseOnStart;
            _logger = logger;
            _timer = new Timer(_ => Tick());
        }

        public abstract void Elapsed();

        public void Start()
        {
            Schedule(_elapseOnStart ? TimeSpan.Zero : _interval);
            _logger.Information("Воркер {Name} запущен", _name);
        }

        public void Dispose()
        {
            lock (_timer)
            {
                _disposed = true;
                _timer.Dispose();
            }

            _logger.Information("Воркер {Name} остановлен", _name);
        }

        private void Tick()
        {
            try
            {
                Elapsed();
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Воркер {Name} завершил итерацию с ошибкой: {ErrorMessage}", _name, ex.Message);
            }

            Schedule(_interval);
        }

        private void Schedule(TimeSpan dueTime)
        {
            lock (_timer)
            {
                if (!_disposed) _timer.Change(dueTime, Timeout.InfiniteTimeSpan);
            }
        }
    }
}
