/*
 * Temporarily replaces the ambient OperationContext values for a scope and restores the previous
 * ones on Dispose, so scopes nest correctly when disposed in reverse order, as using blocks do.
 */
using System;

namespace Veltelio.IndoorPositioningSystem.Host.Utils.OperationContext
{
    using OperationContext = Veltelio.Utils.CommonStd.OperationContext.OperationContext;

    /// <summary>
    /// Nesting OperationContext by setting the OperationId via key and having the possibility to return to the previous key.
    /// </summary>
    public class DisposableOperationId : IDisposable
    {
        private readonly string _resetOperationId;
        private readonly Guid? _resetAuthUserId;
        private readonly Guid? _resetTokenId;

        public DisposableOperationId(string operationId = null, Guid? authUserId = null, Guid? tokenId = null)
        {
            _resetTokenId = OperationContext.TokenId;
            // Arguments left null clear TokenId and AuthenticatedUserId inside the scope rather
            // than keeping the outer values.
            OperationContext.TokenId = tokenId;
            _resetOperationId = OperationContext.OperationId;
            // A null, empty or whitespace id is replaced by a new GUID string, so the scope always
            // has an operation id.
            OperationContext.OperationId = string.IsNullOrWhiteSpace(operationId)? Guid.NewGuid().ToString() : operationId;
            _resetAuthUserId = OperationContext.AuthenticatedUserId;
            OperationContext.AuthenticatedUserId = authUserId;
        }

        public void Dispose()
        {
            OperationContext.OperationId = _resetOperationId;
            OperationContext.AuthenticatedUserId = _resetAuthUserId;
            OperationContext.TokenId = _resetTokenId;
        }
    }
}
