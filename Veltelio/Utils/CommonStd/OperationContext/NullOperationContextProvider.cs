/*
 * Implements the provider contract with no storage: every setter discards its value, every getter
 * returns null, and NewScope and BeginRequest do nothing. OperationContext uses it until Init
 * supplies a real provider, and again when Init receives null, so callers can read and write
 * context without null checks.
 */
using System;

namespace Veltelio.Utils.CommonStd.OperationContext
{
    internal sealed class NullOperationContextProvider : IOperationContextProvider
    {

        public void NewScope()
        {
            //nothing here
        }
        public void BeginRequest()
        {
            //nothing here
        }

        /// <summary>
        /// Because nothing is stored, OperationId reads back null even right after a scope assigns
        /// it a new GUID.
        /// </summary>
        public string GetOperationId()
        {
            return null;
        }

        public void SetOperationId(string operationId)
        {
            //nothing here
        }

        public string GetParentOperationId()
        {
            return null;
        }

        public void SetParentOperationId(string operationId)
        {
            //nothing here
        }

        public Guid? GetAuthenticatedUserId()
        {
            return null;
        }

        public void SetAuthenticatedUserId(Guid? userId)
        {
            //nothing here
        }

        public string GetComponentName()
        {
            return null;
        }

        public void SetComponentName(string name)
        {
            //nothing here
        }

        public string GetApplicationVersion()
        {
            return null;
        }

        public void SetApplicationVersion(string version)
        {
            //nothing here
        }

        public Guid? GetTokenId()
        {
            return null;
        }

        public void SetTokenId(Guid? tokenId)
        {
            //nothing here
        }

        public Guid? GetTenantId()
        {
            return null;
        }

        public void SetTenantId(Guid? tenantId)
        {
            //nothing here
        }

        public string GetSessionId()
        {
            return null;
        }

        public void SetSessionId(string sessionId)
        {
            //nothing here
        }
    }
}
