/*
 * Logging callback; when the level is left out, it takes IpsLogLevel's zero value.
 */
using Veltelio.UnityWebService.Client;

namespace Veltelio;

public delegate void Log(string message, IpsLogLevel logLevel = default);
