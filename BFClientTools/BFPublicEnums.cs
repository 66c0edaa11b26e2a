/*
 * Holds the log mode and log level enums that BFLog uses.
 */
namespace BFClientTools
{
    public static class BFPublicEnums
    {
        public enum BFLogModeEnum { WriteAll }

        public enum BFLogLevelEnum { Error, Info }
    }
}
