/*
 * A SlimLockableAsync whose constructor sets Value to new T(), so Value starts non-null.
 */
namespace Veltelio.Utils.CommonStd.Threading {
    public class SpawnLockableAsync<T> : SlimLockableAsync<T> where T : class, new() {
        public SpawnLockableAsync() { Value = new T(); }
    }
}
