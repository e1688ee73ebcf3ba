/*
 * Contract for per-operation context. Paired getters and setters carry the operation and parent
 * operation ids, authenticated user, component name, application version, and token, tenant and
 * session ids. NewScope and BeginRequest serve as lifecycle hooks.
 */
using System;

namespace Veltelio.Utils.CommonStd.OperationContext
{
    public interface IOperationContextProvider
    {
        void NewScope();
        void BeginRequest();
        string GetOperationId();
        void SetOperationId(string operationId);
        string GetParentOperationId();
        void SetParentOperationId(string operationId);
        Guid? GetAuthenticatedUserId();
        void SetAuthenticatedUserId(Guid? userId);
        string GetComponentName();
        void SetComponentName(string name);
        string GetApplicationVersion();
        void SetApplicationVersion(string version);
        Guid? GetTokenId();
        void SetTokenId(Guid? tokenId);
        Guid? GetTenantId();
        void SetTenantId(Guid? tenantId);
        string GetSessionId();
        void SetSessionId(string sessionId);
    }
}
