/*
 * Implements the transport without any network: nothing is sent, every call is logged at Warning
 * level, and the connection state is just a flag. Connect and Shutdown pass the request's
 * OnConnected or OnDisconnected callback to AsyncHelper without awaiting it. While connected,
 * GetCurrentConnection echoes the host, port and token of the stored request.
 */
using System;
using System.Threading.Tasks;
using System.Timers;
using Newtonsoft.Json;
using Veltelio.SmuxClient.Contracts;

namespace Veltelio.SmuxClient.Implementation
{
    public class SmuxTransportClientTestVersion : ISmuxTransportClient
    {
        /// <summary>
        /// Only Connect sets this, and Shutdown keeps it; while it is null, GetCurrentConnection
        /// returns null.
        /// </summary>
        private ConnectTransportRequest _request;
        
        public async Task Connect(ConnectTransportRequest request)
        {
            await Task.CompletedTask;
            _request = request;
            Log("SmuxTransportClient.Connect called...", LogLevel.Warning);
            IsConnected = true;
            // The callback's task isn't awaited, so Connect can return and raise OnConnected
            // before the request's own OnConnected finishes.
            Utils.CommonStd.Tasks.AsyncHelper.RunBackgroundTaskPreserveScope(() =>
            {
                return _request.OnConnected();
            });
            OnConnected?.Invoke();
        }
        
        public async Task<bool> SendMessage(SmuxMessage message)
        {
            await Task.CompletedTask;
            if (_request != null)
            {
                Log("SmuxTransportClient.SendMessage called... message: " + JsonConvert.SerializeObject(message), LogLevel.Warning);
            }
            else
            {
                Log("SmuxTransportClient.SendMessage called... No _request", LogLevel.Warning);
            }

            // Always reports success, so a queue draining through this client removes every
            // message on its first try.
            return true;
        }
        
        public async Task<ConnectedResponse> GetCurrentConnection()
        {
            await Task.CompletedTask;
            if (_request == null) return null;
            Log("SmuxTransportClient.GetCurrentConnection called... ", LogLevel.Warning);
            
            // After Shutdown the request is still stored, so this flag is what makes the result
            // null.
            if (IsConnected)
                return new ConnectedResponse()
                {
                    Host = _request.Host,
                    Port = _request.Port,
                    Token = _request.Token,
                };
            
            return null;
        }
        
        public bool IsConnected { get; private set; }

        public async Task Shutdown()
        {
            await Task.CompletedTask;
            Log($"SmuxTransportClient.Disconnect called... ", LogLevel.Warning);
            IsConnected = false;
            if (_request != null)
            {
                Utils.CommonStd.Tasks.AsyncHelper.RunBackgroundTaskPreserveScope(() =>
                {
                    // Reports a graceful disconnect with RemoteClientDisconnected as the reason
                    // for every Shutdown made after a Connect.
                    return _request.OnDisconnected(DisconnectType.Graceful, DisconnectReason.RemoteClientDisconnected);
                });
            }
        }
        
        public event ConnectedHandler OnConnected;
        
        private void Log(string message, LogLevel level)
        {
            switch (level)
            {
                case LogLevel.Debug:
                    Utils.CommonStd.Logging.Logger.Debug(message);
                    break;
                case LogLevel.Trace:
                    // Trace has no logger call of its own and is logged as Debug.
                    Utils.CommonStd.Logging.Logger.Debug(message);
                    break;
                case LogLevel.Info:
                    Utils.CommonStd.Logging.Logger.Info(message);
                    break;
                case LogLevel.Warning:
                    Utils.CommonStd.Logging.Logger.Warning(message);
                    break;
                case LogLevel.Error:
                    Utils.CommonStd.Logging.Logger.Error(message);
                    break;
                default:
                    // Any value outside the five handled levels throws.
                    throw new ArgumentOutOfRangeException(nameof(level), level, null);
            }
        }
    }
}
