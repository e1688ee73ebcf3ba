/*
 * Finds a config file by walking up from a root directory, reads its first uncommented line and
 * parses that line as a connection string. GetMainConnectionString drives this path and caches the
 * provider connection string part in a static field under Locker. GetFileLocations lists the
 * candidate paths and GetFileLocation picks the first one that exists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Veltelio.Utils.CommonStd.Database
{
  public class ConnectionStringResolver
  {
    private static string _mainConnectionString;

    public static string GetMainConnectionString(string rootPath = null)
    {
      lock (Locker)
      {
        // Once a value is cached, the rootPath of later calls is ignored; a null result is not
        // cached, so the next call searches and reads the file again.
        if (_mainConnectionString == null)
          _mainConnectionString =
            Parse(GetConnectionStringFromFileName("ConnectionString-main.config", rootPath))
              .ProviderConnectionString;

        return _mainConnectionString;
      }
    }

    private static string GetConnectionStringFromFileName(string fileName, string rootPath)
    {
      string path = GetFileLocation(fileName, rootPath);

      if (path == null)
        throw new Exception(
          "No connection string ");

      // Splitting on both '\n' and '\r' leaves empty entries for CRLF endings; those entries and
      // lines starting with '#' are skipped, and only the first remaining line counts.
      string[] lines = File.ReadAllText(path).Split('\n', '\r');
      string contents = lines.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v) && !v.StartsWith("#"));

      if (string.IsNullOrWhiteSpace(contents))
        throw new Exception("Connection string cannot be blank.");

      return contents.Trim();
    }

    private static string[] GetFileLocations(string fileName, string rootPath)
    {
      var currDir = rootPath ?? Directory.GetCurrentDirectory();

      // Trailing separators are removed because Directory.GetParent of such a path returns that
      // same directory, not its parent.
      while (currDir.EndsWith("/") || currDir.EndsWith("\\"))
        currDir = currDir.Substring(0, currDir.Length - 1);

      var dirs = new List<string> { Path.Combine(currDir, fileName) };

      // Candidates run from the root directory through each ancestor to the file system root, then
      // a fixed fallback directory.
      for (var dir = Directory.GetParent(currDir); dir != null; dir = Directory.GetParent(dir.FullName))
        dirs.Add(Path.Combine(dir.FullName, fileName));

      dirs.Add(Path.Combine("C:\\veltelio\\", fileName));

      return dirs.ToArray();
    }

    private static string GetFileLocation(string fileName, string rootPath)
    {
      return GetFileLocations(fileName, rootPath).FirstOrDefault(File.Exists);
    }

    /// <summary>
    /// Keys are lowercased and looked up ignoring case, while values keep their case. Quotes are
    /// dropped but hide ';' and '=', so provider connection string="data source=a;initial
    /// catalog=b" stores data source=a;initial catalog=b under the provider connection string key.
    /// </summary>
    public static ParseConnectionString Parse(string entityConnectionString)
    {
      var dict = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

      bool readingKey = true;
      bool inQuote = false;
      string key = "";
      string val = "";

      for (int i = 0; i < entityConnectionString.Length; i++)
      {
        char curr = entityConnectionString[i];

        switch (curr)
        {
          case '"':
            // A doubled quote yields one literal quote character and leaves the quote state
            // unchanged.
            if (i + 1 < entityConnectionString.Length && entityConnectionString[i + 1] == '"')
              i++;
            else
            {
              inQuote = !inQuote;
              continue;
            }
            break;
          case ';':
            if (!inQuote)
            {
              dict[key] = val;
              key = "";
              readingKey = true;
              continue;
            }
            break;
          // Only the first '=' of an entry splits key from value; any later '=' stays in the
          // value.
          case '=':
            if (readingKey)
            {
              readingKey = false;
              val = "";
              continue;
            }
            break;
        }

        if (readingKey)
          key += Char.ToLower(curr);
        else
          val += curr;
      }

      dict[key] = val;

      string providerConnectionString;
      dict.TryGetValue("provider connection string", out providerConnectionString);
      string dataSource;
      dict.TryGetValue("data source", out dataSource);
      string initialCatalog;
      dict.TryGetValue("initial catalog", out initialCatalog);
      string integratedSecurity;
      dict.TryGetValue("integrated security", out integratedSecurity);
      string userId;
      dict.TryGetValue("user id", out userId);
      string pwd;
      dict.TryGetValue("password", out pwd);

      return new ParseConnectionString()
      {
        ProviderConnectionString = providerConnectionString,
        DataSource = dataSource,
        InitialCatalog = initialCatalog,
        IntegratedSecurity = integratedSecurity != null && ParseIntegratedSecurity(integratedSecurity),
        UserId = userId,
        Password = pwd
      };
    }

    /// <summary>
    /// sspi and yes mean true and no means false, ignoring case; any other text goes to
    /// Boolean.Parse, which throws FormatException unless it reads true or false.
    /// </summary>
    private static bool ParseIntegratedSecurity(string value)
    {
      string v = value.Trim();
      if (v.Equals("sspi", StringComparison.OrdinalIgnoreCase) || v.Equals("yes", StringComparison.OrdinalIgnoreCase))
        return true;
      if (v.Equals("no", StringComparison.OrdinalIgnoreCase))
        return false;
      return Boolean.Parse(v);
    }

    private static readonly object Locker = new object();
  }
}
