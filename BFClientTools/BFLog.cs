/*
 * Writes timestamped log lines to standard error, tagged with a level and a source; an exception
 * logs its full ToString under WriteAll and only its Message otherwise.
 */
using System;
using static BFClientTools.BFPublicEnums;

namespace BFClientTools
{
    public static class BFLog
    {
        public static void Write(string message) => Write(BFLogLevelEnum.Info, "", message);

        public static void Write(Exception ex, BFLogModeEnum mode, BFLogLevelEnum level, string source) => Write(level, source, mode == BFLogModeEnum.WriteAll ? ex.ToString() : ex.Message);

        private static void Write(BFLogLevelEnum level, string source, string text) => Console.Error.WriteLine($"{DateTime.Now:O} [{level}] {source}: {text}");
    }
}
