// Namespace imported by the device formatters; no member of it is called.
namespace Belretor.RENTEVAN.API.Client.Devices.Locking
{
}
