/*
 * Gives the application log level: Message, Warning or Error, from 1.
 */
namespace QuaraNo.Cms.Logging;

public enum ApplicationLoggingLevel
{
    Message = 1,
    Warning = 2,
    Error = 3
}
