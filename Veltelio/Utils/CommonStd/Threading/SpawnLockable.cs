/*
 * A SlimLockable whose constructor sets Value to new T(), so Value starts non-null.
 */
namespace Veltelio.Utils.CommonStd.Threading {
    public class SpawnLockable<T> : SlimLockable<T> where T : class, new() {
        public SpawnLockable() { Value = new T(); }
    }
}
