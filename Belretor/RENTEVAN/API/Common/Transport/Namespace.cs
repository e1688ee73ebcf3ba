// Namespace imported by the Core's ErrorHandler; no member of it is called.
namespace Belretor.RENTEVAN.API.Common.Transport
{
}
