/*
 * Zone transition categories; None is zero and is the enum's default.
 */
namespace Veltelio.IndoorPositioning;
public enum ZoneTransitionType
{
    None,
    Home,
    OtherResidence,
    CommonRoom
}
