using System;

namespace Veltelio.Utils.CommonStd.OperationContext
{
    /// <summary>
    /// Automatically wipes/resets OperationContext after completion of scope. Recommended for any
    /// procedure call outside of normal requests.
    /// Usage:
    /// using(new OperationContextScope())
    /// {
    ///     Save original scope: var savedScope = OperationContextScope.Save();
    ///     Set new context values.
    ///     Save latest scope: var migrationScope = OperationContextScope.Save();
    ///     Restore the original scope: using(var originalScope = savedScope.Restore())
    ///     {
    ///         DoWorkOnOriginalScope(current);
    ///     }
    ///     Restore the latest scope: using(var fromScope = migrationScope.Restore())
    ///     {
    ///         DoWorkOnIsolatedStore(current);
    ///     }
    /// }
    /// </summary>
    public class OperationContextScope : IDisposable
    {
        /// <summary>
        /// Values captured before this scope changed them, written back by Dispose.
        /// </summary>
        private readonly string _resetOperationId;
        private readonly Guid? _resetAuthUserId;
        private readonly Guid? _resetTokenId;
        private readonly Guid? _resetTenantId;
        private readonly string _resetParentOperationId;
        private readonly string _resetSessionId;

        public OperationContextScope(string operationId = null, Guid? tenantId = null,
            Guid? authUserId = null, Guid? tokenId = null, string sessionId = null, string parentOperationId = null)
        {
            // Must run before the values are captured, so that the writes below land in this
            // flow's copy and not in the parent's.
            OperationContext.NewScope();
            _resetTokenId = OperationContext.TokenId;
            // The token ID is replaced outright, so passing null clears it for the scope.
            OperationContext.TokenId = tokenId;

            _resetOperationId = OperationContext.OperationId;
            // A null or empty ID gets a fresh GUID, so the scope always has an operation ID.
            OperationContext.OperationId = !string.IsNullOrEmpty(operationId) ? operationId : Guid.NewGuid().ToString();

            _resetParentOperationId = OperationContext.ParentOperationId;
            // Set exactly as given, so the outer operation is not linked as parent unless the
            // caller passes it.
            OperationContext.ParentOperationId = parentOperationId;

            _resetAuthUserId = OperationContext.AuthenticatedUserId;
            // A null argument stores null, so the provider's default user, if any, shows through.
            OperationContext.AuthenticatedUserId = authUserId;

            _resetTenantId = OperationContext.TenantId;
            // The tenant is kept from the outer context when none is given, unlike the other
            // fields.
            OperationContext.TenantId = tenantId ?? OperationContext.TenantId;

            _resetSessionId = OperationContext.SessionId;
            OperationContext.SessionId = sessionId;
        }

        /// <summary>
        /// Returns operation id back to parent function when leaving this scope.
        /// </summary>
        public void Dispose()
        {
            OperationContext.OperationId = _resetOperationId;
            OperationContext.AuthenticatedUserId = _resetAuthUserId;
            OperationContext.TokenId = _resetTokenId;
            OperationContext.TenantId = _resetTenantId;
            OperationContext.ParentOperationId = _resetParentOperationId;
            // The original context object has already been forked away by NewScope, so these
            // writes restore the values on the copy this flow now holds.
            OperationContext.SessionId = _resetSessionId;
        }


        /// <summary>
        /// Allows suspending the current context scope while a new one needs to run
        /// Then also allows resuming the current context scope
        /// </summary>
        public class SavedScope
        {
            public string OperationId { get; set; }
            public Guid? TenantId { get; set; }
            public Guid? AuthUserId { get; set; }
            public Guid? TokenId { get; set; }
            public string SessionId { get; set; }
            public string ParentOperationId { get; set; }

            public SavedScope(string operationId, Guid? tenantId, Guid? authUserId, Guid? tokenId,
                string sessionId, string parentOperationId)
            {
                // A saved scope must carry an operation ID, so Save throws when called while the
                // context has none, for example under the no-op provider.
                if (string.IsNullOrEmpty(operationId))
                {
                    throw new Exception("OperationId missing");
                }
                OperationId = operationId;
                TenantId = tenantId;
                AuthUserId = authUserId;
                TokenId = tokenId;
                SessionId = sessionId;
                ParentOperationId = parentOperationId;
            }

            /// <summary>
            /// Returns a context scope with the saved values
            /// </summary>
            public OperationContextScope Restore()
            {
                // Restore opens a new scope, so the returned object must be disposed to return to
                // the values that were current at Restore time.
                return new OperationContextScope(OperationId, TenantId, AuthUserId, TokenId, SessionId, ParentOperationId);
            }
        }

        /// <summary>
        /// Captures only the six request fields; component name and application version are not
        /// saved.
        /// </summary>
        public static SavedScope Save()
        {
            return new SavedScope(OperationContext.OperationId, OperationContext.TenantId,
                OperationContext.AuthenticatedUserId, OperationContext.TokenId,
                OperationContext.SessionId, OperationContext.ParentOperationId);
        }
    }
}
