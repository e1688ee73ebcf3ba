/*
 * Contract that returns the connection string for the main database.
 */
namespace Veltelio.Utils.CommonStd.Database
{
    public interface IMainDatabaseConnectionStringResolver
    {
        string GetConnectionString();
    }
}
