/*
 * Keeps per-operation values such as operation, user and tenant ids in an AsyncLocal slot, so each
 * async flow has its own ContextData. Setters change fields on the ContextData object the slot
 * holds, so every flow that shares that instance sees the change. NewScope swaps in a shallow copy
 * so that later writes stay within the current flow and its children. Getters for user, component
 * and version fall back to the values captured in the constructor.
 */
using System;
using System.Reflection;
using System.Threading;
using Veltelio.Utils.CommonStd.Logging;

namespace Veltelio.Utils.CommonStd.OperationContext
{
    /// <summary>
    ///     Stores values in an AsyncLocal instance.
    /// </summary>
    public class AsyncLocalOperationContextProvider : IOperationContextProvider
    {
        private readonly string _defaultApplicationVersion;
        private readonly string _defaultComponentName;
        private readonly Guid? _defaultUserId;

        /// <summary>
        ///     Initializes a new instance of the <see cref="AsyncLocalOperationContextProvider" /> class.
        /// </summary>
        /// <param name="componentName">The component name.</param>
        /// <param name="defaultUserId">Default UserId to set in context during BeginRequest</param>
        public AsyncLocalOperationContextProvider(string componentName, Guid? defaultUserId = null)
        {
            // The version comes from the assembly that contains this class, not from the calling
            // application.
            _defaultApplicationVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            _defaultComponentName = componentName;
            _defaultUserId = defaultUserId;
        }

        #region local application data

        /// <summary>
        ///     The local storage manager for operation context.
        /// </summary>
        private static readonly AsyncLocal<ContextData> DataStore = new AsyncLocal<ContextData>();
        /// <summary>
        /// Creates ContextData on first access. A value assigned to the slot inside an async method
        /// is seen by its continuations but does not flow back to the caller.
        /// </summary>
        public static ContextData Data => DataStore.Value ?? (DataStore.Value = new ContextData());
        public void NewScope()
        {
            // After the copy, Set calls change only the new instance, and flows that still hold
            // the previous one keep their values. Without this, a nested scope's writes would
            // change the object its caller also reads.
            DataStore.Value = DataStore.Value?.Copy() ?? new ContextData();
        }
        public void BeginRequest()
        {
            var authUserId = GetAuthenticatedUserId();
            // A leftover operation id or tenant id, or an authenticated user other than the
            // default, means a prior request left state behind. It is logged here but not cleared.
            if (!string.IsNullOrEmpty(GetOperationId()) || (authUserId.HasValue && authUserId != _defaultUserId) || GetTenantId() != null)
            {
                // Previous request context has not been cleared up properly!
                Logger.Error(string.Format("Operation context was not properly wiped before new request " +
                    "Operation ID: {0} Auth User ID: {1} Tenant ID: {2}",
                    GetOperationId(), authUserId, GetTenantId()));
            }
            // Always assigns a fresh GUID, overwriting any leftover operation id.
            SetOperationId(Guid.NewGuid().ToString());
        }

        public string GetOperationId()
        {
            return Data.OperationId;
        }

        public void SetOperationId(string operationId)
        {
            Data.OperationId = operationId;
        }

        public string GetParentOperationId()
        {
            return Data.ParentOperationId;
        }

        public void SetParentOperationId(string operationId)
        {
            Data.ParentOperationId = operationId;
        }

        public Guid? GetAuthenticatedUserId()
        {
            // A null stored value falls back to the constructor default, so setting null does not
            // clear the user when a default exists.
            return Data.AuthenticatedUser ?? _defaultUserId;
        }

        public void SetAuthenticatedUserId(Guid? userId)
        {
            Data.AuthenticatedUser = userId;
        }

        public string GetComponentName()
        {
            return Data.ComponentName ?? _defaultComponentName;
        }

        public void SetComponentName(string name)
        {
            Data.ComponentName = name;
        }

        public string GetApplicationVersion()
        {
            return Data.AppVersion ?? _defaultApplicationVersion;
        }

        public void SetApplicationVersion(string version)
        {
            Data.AppVersion = version;
        }

        public Guid? GetTokenId()
        {
            return Data.TokenId;
        }

        public void SetTokenId(Guid? tokenId)
        {
            Data.TokenId = tokenId;
        }

        public Guid? GetTenantId()
        {
            return Data.TenantId;
        }

        public void SetTenantId(Guid? tenantId)
        {
            Data.TenantId = tenantId;
        }

        public string GetSessionId()
        {
            return Data.SessionId;
        }

        public void SetSessionId(string sessionId)
        {
            Data.SessionId = sessionId;
        }

        /// <summary>
        /// Fields stay null until set, and null tells the getters to use their defaults.
        /// </summary>
        public sealed class ContextData
        {
            public string OperationId;
            public string ParentOperationId;
            public Guid? AuthenticatedUser;
            public string ComponentName;
            public string AppVersion;
            public Guid? TokenId;
            public Guid? TenantId;
            public string SessionId;

            public ContextData Copy()
            {
                // A shallow copy is enough because every field is a string or a nullable Guid, and
                // neither can be changed in place.
                return (ContextData)MemberwiseClone();
            }
        }

        #endregion local application data
    }
}
