/*
 * Per-tenant connection string source; its method takes no tenant argument.
 */
namespace Veltelio.Utils.CommonStd.Database
{
    public interface IPerTenantDatabaseConnectionStringResolver
    {
        string GetConnectionString();
    }
}
