/*
 * Kinds of entity a Guid can identify; Invalid is zero, so an unset value reads as Invalid. The
 * numbering skips 3 and 26, so casting either of those integers gives an unnamed value.
 */
namespace Veltelio.IndoorPositioningSystem.Host;

public enum GuidType
{
    Invalid = 0,
    Anything = 1,
    User = 2,
    Project = 4,
    Partner = 5,
    Controller = 6,
    Interface = 7,
    Device = 8,
    MelmeTra = 9,
    ProjectInfo = 10,
    LoginLog = 11,
    GUI = 12,
    SecretString = 13,
    Alarm = 14,
    HashFileAssignment = 15,
    FirmwareStatistic = 16,
    MeterPoint = 17,
    AlarmPoint = 18,
    ProjectEvent = 19,
    AlarmDefinition = 20,
    AlarmAssignment = 21,
    Email = 22,
    SMS = 23,
    Site = 24,
    ProjectProperty = 25,
    Zone = 27,
    ProjectRequest = 28,
    DeviceProperty = 29,
    HealthCareAlarm = 30,
    Rule = 31,
    RuleAssignment = 32,
    Token = 33,
    DeviceHistory = 34
}
