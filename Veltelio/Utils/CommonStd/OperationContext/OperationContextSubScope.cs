using System;

namespace Veltelio.Utils.CommonStd.OperationContext
{
    /// <summary>
    /// Automatically wipes/resets OperationContext after completion of scope. Recommended for any
    /// procedure call outside of normal requests.
    /// Usage:
    /// var outerOperationId = OperationContext.OperationId;
    /// using(new OperationContextSubScope())
    /// {
    ///     DoStuff();
    /// }
    /// // At this point OperationContext values are the same as outerScope
    /// </summary>
    public class OperationContextSubScope : IDisposable
    {
        private readonly string _resetOperationId;
        private readonly Guid? _resetAuthUserId;
        private readonly Guid? _resetTokenId;
        private readonly Guid? _resetTenantId;
        private readonly string _resetParentOperationId;

        public OperationContextSubScope(string operationId = null, Guid? tenantId = null, Guid? authUserId = null,
            Guid? tokenId = null)
        {
            // Forks the context first so the changes below stay out of the parent flow.
            OperationContext.NewScope();
            _resetTokenId = OperationContext.TokenId;
            // Unlike OperationContextScope, each null argument keeps the outer value here, and
            // session ID is never touched.
            OperationContext.TokenId = tokenId ?? _resetTokenId;

            _resetOperationId = OperationContext.OperationId;
            OperationContext.OperationId = !string.IsNullOrEmpty(operationId) ? operationId : Guid.NewGuid().ToString();

            _resetParentOperationId = OperationContext.ParentOperationId;
            // Links the sub-operation to the outer one. For example, an outer ID "A" inside the
            // scope yields OperationId = new GUID and ParentOperationId = "A".
            OperationContext.ParentOperationId = _resetOperationId;

            _resetAuthUserId = OperationContext.AuthenticatedUserId;
            OperationContext.AuthenticatedUserId = authUserId ?? _resetAuthUserId;

            _resetTenantId = OperationContext.TenantId;
            OperationContext.TenantId = tenantId ?? _resetTenantId;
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
        }
    }
}
