namespace Veltelio.Utils.CommonStd.Database
{
  /// <summary>
  /// Resolves the connection string of the main database, searching from the given root path
  /// </summary>
  public abstract class MainDatabaseConnectionStringResolver : IMainDatabaseConnectionStringResolver
  {
    private readonly string _rootPath;

    protected MainDatabaseConnectionStringResolver(string rootPath)
    {
      _rootPath = rootPath;
    }

    /// <summary>
    /// Uses the shared process-wide cache, so resolvers with different root paths all get the first
    /// value resolved.
    /// </summary>
    public string GetConnectionString()
    {
      return ConnectionStringResolver.GetMainConnectionString(_rootPath);
    }
  }
}
