// The stand-in backend's state, loaded from a JSON file (stubs/backend-store.json): the connect
// key it accepts and the version it reports.
using System.IO;
using Newtonsoft.Json;

namespace Stubs.Backend
{
    public class BackendStore
    {
        public string Key { get; set; }
        public string ServerVersion { get; set; }

        public static BackendStore Load(string path)
        {
            return JsonConvert.DeserializeObject<BackendStore>(File.ReadAllText(path));
        }
    }
}
