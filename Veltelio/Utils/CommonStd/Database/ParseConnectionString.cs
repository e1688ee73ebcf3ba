/*
 * Holds the parts that ConnectionStringResolver.Parse reads from a connection string; a part that
 * is absent leaves its string null, and an absent integrated security setting leaves
 * IntegratedSecurity false.
 */
namespace Veltelio.Utils.CommonStd.Database
{
  public class ParseConnectionString
  {
    public string ProviderConnectionString { get; set; }
    public string DataSource
    {
      get;
      set;
    }

    public string InitialCatalog
    {
        get;
        set;
    }

    public bool IntegratedSecurity
    {
        get;
        set;
    }

    public string UserId
    {
        get;
        set;
    }

    public string Password
    {
        get;
        set;
    }
  }
}
