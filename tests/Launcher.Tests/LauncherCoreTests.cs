/*
 * Checks the launcher core library end to end: reading and encrypting links, starting programs
 * with the arguments a link carries, 7z packing, MD5 hashing and background downloads. Programs
 * are replaced by small shell scripts that record their working folder and arguments in a file,
 * which the tests poll for. Downloads come from a local HttpListener that answers one request, and
 * WaitFor pumps Windows Forms messages while it polls.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using SuperMap.RealEstate.Launcher;
using Xunit;
using static Launcher.Tests.TestHelper;

namespace Launcher.Tests
{
    public class LauncherCoreTests
    {
        private static string NewFolder()
        {
            // Ends in a slash so callers can append names by concatenation.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
            Directory.CreateDirectory(folder);
            return folder;
        }

        private static string RunLink(string host, string app, string arguments, string user)
        {
            // The type comes first, then four segments each encrypted on its own; user is the
            // '|'-joined field.
            return "galdenix://Run/" + host.ToEncrypt() + "/" + app.ToEncrypt() + "/" + arguments.ToEncrypt() + "/" + user.ToEncrypt();
        }

        [Fact]
        public void Link_RunAndInstall_AreRead()
        {
            var run = new LauncherInfo(RunLink("http://127.0.0.1:8080", "App", "a=1", "张三|guid|M1|P1|A1"));
            // The last segment splits on '|' into UserName, PassportGuid, Module_ID, ProInst_ID
            // and NowActInst_ID, in that order.
            Assert.Equal(new[] { "Run", "http://127.0.0.1:8080", "App", "a=1", "张三", "guid", "M1", "P1", "A1" },
                new[] { run.Type, run.HostUrl, run.AppName, run.Arguments, run.UserName, run.PassportGuid, run.Module_ID, run.ProInst_ID, run.NowActInst_ID });
            Assert.Null(run.Error);

            // For an Install link the fourth segment is read as GroupName instead of user fields.
            var install = new LauncherInfo("galdenix://Install/" + "http://h".ToEncrypt() + "/" + "Setup".ToEncrypt() + "/" + "/q".ToEncrypt() + "/" + "驱动".ToEncrypt());
            Assert.Equal("驱动", install.GroupName);
        }

        [Fact]
        public void Link_EmptySetsError_WrongPrefixThrows()
        {
            // Empty input is reported through Error, while a link without the expected scheme
            // throws.
            Assert.NotNull(new LauncherInfo("").Error);
            Assert.Throws<Exception>(() => new LauncherInfo("http://Run/x/y/z/w"));
        }

        [Fact]
        public void Encrypt_RoundTrips_AndInvalidCipherTextThrows()
        {
            // The round trip must keep non-ASCII characters, spaces and '|'.
            Assert.Equal("中文 text|1", "中文 text|1".ToEncrypt().ToDecrypt());
            var e = Assert.Throws<Exception>(() => "not cipher text".ToDecrypt());
            Assert.Equal("要解密的字符串，不是一个合法的加密字符串！", e.Message);
        }

        /// <summary>
        /// An executable script that writes each argument it gets, and its working folder, as lines.
        /// </summary>
        private static string ArgumentsScript(string folder, string name)
        {
            var script = folder + name;
            // Writes to a .tmp file and then renames it, so ArgumentsOf never reads a half-written
            // .txt; pwd comes first, then one line per argument.
            File.WriteAllText(script, "#!/bin/sh\n{ pwd; for a in \"$@\"; do printf '%s\\n' \"$a\"; done; } > \"$0.tmp\" && mv \"$0.tmp\" \"$0.txt\"\n");
            // Needs execute permission to be started as a program.
            Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }

        private static string[] ArgumentsOf(string script)
        {
            // Waits up to 100 × 100 ms = 10 s for the script; if it never finishes, ReadAllLines
            // throws FileNotFoundException.
            for (var i = 0; i < 100 && !File.Exists(script + ".txt"); i++) Thread.Sleep(100);
            return File.ReadAllLines(script + ".txt");
        }

        [Fact]
        public void ProcessStart_PassesEachArgumentWhole()
        {
            var folder = NewFolder();
            // Spaces and quotes in these values check that each arrives as one whole argument.
            var run = new LauncherInfo(RunLink("http://127.0.0.1:8080", "App", "a b", "张 \"三\"|guid|M 1|P1|A1"));
            run.FileName = ArgumentsScript(folder, "run.exe");
            run.ProcessStart();
            // A Run start passes the host URL, then key:value arguments with Arguments still
            // encrypted and the rest plain, and runs in the program's own folder.
            Assert.Equal(new[] { folder.TrimEnd('/'), "http://127.0.0.1:8080", "Arguments:" + "a b".ToEncrypt(), "PassportGuid:guid",
                "UserName:张 \"三\"", "Module_ID:M 1", "ProInst_ID:P1", "NowActInst_ID:A1" }, ArgumentsOf(run.FileName));

            var install = new LauncherInfo("galdenix://Install/" + "http://h".ToEncrypt() + "/" + "Setup".ToEncrypt() + "/" + "/passive /norestart".ToEncrypt() + "/" + "驱动".ToEncrypt());
            install.FileName = ArgumentsScript(folder, "install.exe");
            install.ProcessStart();
            // An Install start passes only the decrypted parameters, here split into two
            // arguments.
            Assert.Equal(new[] { folder.TrimEnd('/'), "/passive", "/norestart" }, ArgumentsOf(install.FileName));
        }

        [Fact]
        public void ProcessRestart_StartsLauncherInWorkingFolderWithLink()
        {
            var folder = NewFolder();
            var link = RunLink("http://h", "App", "a", "u|g|m|p|n");
            var current = Environment.CurrentDirectory;
            try
            {
                // Launcher.exe exists only in folder, which is made the current directory; finally
                // puts the old one back for later tests.
                Environment.CurrentDirectory = folder;
                ArgumentsScript(folder, "Launcher.exe");
                new LauncherInfo(link).ProcessRestart();
                // The restarted launcher gets the original link unchanged as its only argument.
                Assert.Equal(new[] { folder.TrimEnd('/'), link }, ArgumentsOf(folder + "Launcher.exe"));
            }
            finally
            {
                Environment.CurrentDirectory = current;
            }
        }

        [Fact]
        public void Compress7z_ZipsFilesAndFolder_UnZipsThemBack()
        {
            // Points the static Compress7z path at a 7z.exe in the output's Bin folder.
            Compress7z.SeventZPrcessPath = SevenZipPath("Bin");
            var source = NewFolder();
            File.WriteAllText(source + "a.txt", "a");
            Directory.CreateDirectory(source + "sub");
            File.WriteAllText(source + "sub/b.txt", "b");
            var target = NewFolder();

            // Listed files are stored without their folders, so sub\b.txt unpacks as files/b.txt;
            // the backslash form is accepted.
            Assert.True(Compress7z.Zip(target + "files.7z", new ArrayList { source + "a.txt", source + "sub\\b.txt" }));
            Assert.True(Compress7z.UnZip(target + "files.7z", target + "files"));
            Assert.Equal("a", File.ReadAllText(target + "files/a.txt"));
            Assert.Equal("b", File.ReadAllText(target + "files/b.txt"));

            // Zipping a folder keeps its subfolders.
            Assert.True(Compress7z.Zip(target + "folder.7z", source));
            Assert.True(Compress7z.UnZip(target + "folder.7z", target + "folder"));
            Assert.Equal("b", File.ReadAllText(target + "folder/sub/b.txt"));

            // A file that isn't an archive makes UnZip return false instead of throwing.
            Assert.False(Compress7z.UnZip(source + "a.txt", target + "none"));
        }

        [Fact]
        public void Md5_OfFile_HeldOpenFile_AndMissingFileThrows()
        {
            var file = NewFolder() + "abc.txt";
            File.WriteAllText(file, "abc");
            Assert.Equal("900150983cd24fb0d6963f7d28e17f72", LaunchHelper.GetMD5HashFromFile(file));
            // Held open with read sharing only, as Windows holds a running program's file.
            using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                Assert.Equal("900150983cd24fb0d6963f7d28e17f72", LaunchHelper.GetMD5HashFromFile(file));
            // A missing file comes back as a plain Exception whose message starts with this
            // prefix.
            var e = Assert.Throws<Exception>(() => LaunchHelper.GetMD5HashFromFile(file + ".missing"));
            Assert.StartsWith("GetMD5HashFromFile() fail,error:", e.Message);
        }

        /// <summary>
        /// Serves one request on 127.0.0.1, sending body in chunks of chunk bytes, 20 ms apart.
        /// </summary>
        private static string Serve(byte[] body, int chunk)
        {
            // Port 0 lets the system pick a free port; it is stopped at once so HttpListener can
            // bind that port.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            var listener = new HttpListener();
            listener.Prefixes.Add(url);
            listener.Start();
            // Answers one request on a pool thread, then closes the listener; errors are
            // swallowed, since an unhandled exception on a pool thread would end the process.
            ThreadPool.QueueUserWorkItem(state =>
            {
                try
                {
                    var context = listener.GetContext();
                    context.Response.ContentLength64 = body.Length;
                    // For example, 300000 bytes in chunks of 1000 give 300 writes and about 6 s of
                    // pauses, while a chunk equal to the body length sends it in one write.
                    for (var sent = 0; sent < body.Length; sent += chunk)
                    {
                        context.Response.OutputStream.Write(body, sent, Math.Min(chunk, body.Length - sent));
                        Thread.Sleep(20);
                    }
                    context.Response.Close();
                }
                catch (Exception) { }
                finally { listener.Close(); }
            });
            // The file name only fills the path; the handler answers any request the same way.
            return url + "file.bin";
        }

        private static void WaitFor(Func<bool> done)
        {
            // Tries up to 200 × 50 ms = 10 s and returns without failing on timeout, leaving the
            // asserts to report it.
            for (var i = 0; i < 200 && !done(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(50);
            }
        }

        [Fact]
        public void Download_SavesFileWithProgress_AndRaisesCompleted()
        {
            var body = Enumerable.Range(0, 300000).Select(i => (byte)i).ToArray();
            var file = NewFolder() + "new/file.bin";
            using (var download = new BackgroundDownload())
            {
                DownloadCopletedEventArgs completed = null;
                download.DownloadFileCompleted += (s, e) => completed = e;
                download.DownloadFileAsync(Serve(body, body.Length), file);
                download.WaitingForDownloadFileAsyncCompleted();
                // Returning from the wait isn't all that is checked; the completed event and 100%
                // progress are also awaited while messages are pumped.
                WaitFor(() => completed != null && download.Progress1Value == 100);

                Assert.Equal(body, File.ReadAllBytes(file));
                Assert.Equal(100, download.Progress1Value);
                Assert.Equal(file, completed.FileName);
                Assert.Null(completed.Source.Error);
            }
        }

        [Fact]
        public void Download_AbortCancels_AndRaisesProgressBarAbort()
        {
            var body = new byte[300000];
            using (var download = new BackgroundDownload())
            {
                DownloadCopletedEventArgs completed = null;
                var aborted = false;
                download.DownloadFileCompleted += (s, e) => completed = e;
                download.ProgressBarAbort += (s, e) => aborted = true;
                // Chunks of 1000 bytes stretch the transfer over seconds, leaving time to abort it
                // midway.
                download.DownloadFileAsync(Serve(body, 1000), NewFolder() + "file.bin");
                // Aborts only after some progress, so the cancel hits a running transfer.
                WaitFor(() => download.Progress1Value > 0);

                // Raising the abort must both notify ProgressBarAbort handlers and cancel the
                // download.
                download.OnProgressBarAbort(EventArgs.Empty);
                WaitFor(() => completed != null);

                Assert.True(aborted);
                Assert.NotNull(completed);
                Assert.False(download.IsBusy);
                Assert.True(completed.Source.Cancelled);
            }
        }
    }
}
