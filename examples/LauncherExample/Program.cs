// What a client program does with Launcher.Core: read a galdenix:// link, download, check,
// pack and unpack, then start the program.
// Usage: LauncherExample.exe <url of a file> <program to start>
using System;
using System.IO;
using SuperMap.RealEstate.Launcher;

namespace LauncherExample
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            // args[0] is the URL of the file to fetch and args[1] the program to start; with fewer
            // than two arguments this throws IndexOutOfRangeException before anything runs.
            string url = args[0], program = args[1];

            // Builds a Run link in the shape LauncherInfo parses: each of the four segments is
            // encrypted on its own, and the last one holds five '|'-separated values read back as
            // UserName, PassportGuid and three IDs.
            var link = "galdenix://Run/" + url.ToEncrypt() + "/" + Path.GetFileName(program).ToEncrypt() + "/" +
                "mode=example".ToEncrypt() + "/" + (Environment.UserName + "|passport|module|proinst|nowact").ToEncrypt();
            var info = new LauncherInfo(link);
            Console.WriteLine("Link: HostUrl=" + info.HostUrl + " AppName=" + info.AppName + " Arguments=" + info.Arguments +
                " UserName=" + info.UserName + " PassportGuid=" + info.PassportGuid);

            var work = Path.Combine(Path.GetTempPath(), "LauncherExample");
            // The trailing separator matters, because file is built by plain concatenation onto
            // folder.
            var folder = Path.Combine(work, "download") + Path.DirectorySeparatorChar;
            var file = folder + Path.GetFileName(new Uri(url).LocalPath);
            using (var download = new BackgroundDownload())
            {
                download.DownloadFileAsync(url, file);
                // DownloadFileAsync only starts the transfer; this call blocks until it is done,
                // so the MD5 below reads the finished file.
                download.WaitingForDownloadFileAsyncCompleted();
            }
            Console.WriteLine("MD5 of " + file + ": " + LaunchHelper.GetMD5HashFromFile(file));

            var archive = Path.Combine(work, "download.7z");
            var unpackedFolder = Path.Combine(work, "unpacked");
            // Packs the whole download folder into one archive, then unpacks it into a separate
            // folder as a round trip.
            Compress7z.Zip(archive, folder);
            Compress7z.UnZip(archive, unpackedFolder);
            foreach (var unpacked in Directory.GetFiles(unpackedFolder, "*", SearchOption.AllDirectories))
                Console.WriteLine("Unpacked: " + unpacked);

            // FileName sets which executable ProcessStart launches; the link itself carries only
            // the file's name.
            info.FileName = program;
            info.ProcessStart();
            Console.WriteLine("Started " + program);
        }
    }
}
