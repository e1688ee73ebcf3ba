/*
 * Contract supplying a host override string for tenant configuration.
 */
namespace Veltelio.Utils.CommonStd.TenantResolver
{
    public interface ITenantConfigResolver
    {
        string GetHostOverride();
    }
}
