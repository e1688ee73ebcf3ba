/*
 * A static facade that sends every context read and write to one process-wide provider chosen by
 * Init. Each property getter and setter forwards to the matching Get or Set method. Where the
 * values live and how they flow across async calls therefore depends entirely on that provider.
 */
using System;

namespace Veltelio.Utils.CommonStd.OperationContext
{
    public class OperationContext
    {
        /// <summary>
        /// Starts as the no-op provider, so calls made before Init are accepted and every read
        /// returns null.
        /// </summary>
        static IOperationContextProvider _provider = new NullOperationContextProvider();

        /// <summary>
        /// Call this before setting values for a nested scope; with the AsyncLocal provider it
        /// separates the current flow's data from its caller's.
        /// </summary>
        public static void NewScope()
        {
            _provider.NewScope();
        }
        public static void BeginRequest()
        {
            _provider.BeginRequest();
        }
        public static string AppVersion
        {
            get { return _provider.GetApplicationVersion(); }
            set { _provider.SetApplicationVersion(value); }
        }
        public static string OperationId
        {
            get { return _provider.GetOperationId(); }
            set { _provider.SetOperationId(value); }
        }
        public static string ParentOperationId
        {
            get { return _provider.GetParentOperationId(); }
            set { _provider.SetParentOperationId(value); }
        }
        public static Guid? AuthenticatedUserId
        {
            get { return _provider.GetAuthenticatedUserId(); }
            set { _provider.SetAuthenticatedUserId(value); }
        }
        public static string ComponentName
        {
            get { return _provider.GetComponentName(); }
            set { _provider.SetComponentName(value); }
        }
        public static Guid? TokenId
        {
            get { return _provider.GetTokenId(); }
            set { _provider.SetTokenId(value); }
        }
        public static Guid? TenantId
        {
            get { return _provider.GetTenantId(); }
            set { _provider.SetTenantId(value); }
        }
        public static string SessionId
        {
            get { return _provider.GetSessionId(); }
            set { _provider.SetSessionId(value); }
        }

        /// <summary>
        /// Initializes context sharing implementation
        /// </summary>
        public static void Init(IOperationContextProvider operationContextProvider)
        {
            // A null argument restores the no-op provider instead of storing null, which would
            // make the next forwarded call throw.
            _provider = operationContextProvider ?? new NullOperationContextProvider();
        }
    }
}
