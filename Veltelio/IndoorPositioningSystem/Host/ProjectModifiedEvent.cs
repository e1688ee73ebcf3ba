using Veltelio.IndoorPositioning;

namespace Veltelio.IndoorPositioningSystem.Host;

/// <summary>
/// Uses the standard sender plus args event shape, with the args type from
/// Veltelio.IndoorPositioning.
/// </summary>
public delegate void ProjectModifiedEventHandler(object sender, ProjectModifiedEventArgs e);
