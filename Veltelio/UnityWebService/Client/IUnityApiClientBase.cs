/*
 * Base interface that the clients, projects and server client interfaces all extend.
 */
namespace Veltelio.UnityWebService.Client
{
    public interface IUnityApiClientBase
    {
        void UseParentOperationId(string operationId);
        void UseLongTimeout();
    }
}
