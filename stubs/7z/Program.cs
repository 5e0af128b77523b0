// Stand-in for 7-Zip's Windows 7z.exe, which can't run on this machine. It hands its arguments on
// to Debian's 7z (/usr/bin/7z, package p7zip-full), each backslash turned into a slash because the
// callers pass Windows paths, and exits with 7z's exit code.
using System;
using System.Diagnostics;
using System.Linq;

namespace SevenZipStandIn
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var info = new ProcessStartInfo("/usr/bin/7z",
                string.Join(" ", args.Select(arg => "\"" + arg.Replace('\\', '/') + "\"")));
            info.UseShellExecute = false;
            using (var process = Process.Start(info))
            {
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
