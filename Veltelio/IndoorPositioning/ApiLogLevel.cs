/*
 * Two API log levels; Error comes first, so it is the zero default.
 */
namespace Veltelio.IndoorPositioning;

public enum ApiLogLevel
{
    Error,
    Warning,
}
