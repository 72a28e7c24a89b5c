/*
 * Key names recognised in a log call's custom data; FileSuffix feeds the log file name.
 */
namespace Mellatra.Core.Application.Loggers.Constants;

public class LoggerCustomDataKeys
{
    public const string FileSuffix = "FileSuffix";
}
