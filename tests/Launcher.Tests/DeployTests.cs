/*
 * Drives the deploy tool's forms without a user. Each test shows frmMain from cleaned folders
 * under the output directory, whose load creates the folders and writes 7z and default config
 * files, then calls private build methods by reflection and checks the files, versions and
 * archives they write. CloseDialogs collects the text of every message box or dialog a step opens,
 * so warnings are asserted as strings. ShowMainForBuild has to come before any build call, because
 * it points the static Compress7z path at the extracted Core 7z.exe. Unpacked and Lines read the
 * results back for comparison.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Forms;
using SuperMap.RealEstate.Launcher;
using SuperMap.RealEstate.Launcher.Deploy;
using Xunit;
using static Launcher.Tests.TestHelper;

namespace Launcher.Tests
{
    public class DeployTests
    {
        /// <summary>
        /// Kept in the order the main window's list view must show them, since the start test
        /// compares rows against this array.
        /// </summary>
        private static readonly string[] Folders = { "Core", "AppRuns", "Install", "AppRuns_Deploy", "Install_Deploy" };

        /// <summary>
        /// Shows frmMain as Program.Main does, from clean folders, which runs Form1_Load.
        /// </summary>
        private static frmMain ShowMain(bool clean = true)
        {
            // Deleting first makes the load start from nothing, so it has to create every folder
            // and write fresh config files; clean:false instead checks that existing files are
            // kept.
            if (clean)
            {
                foreach (var folder in Folders)
                    if (Directory.Exists(AppPath + folder)) Directory.Delete(AppPath + folder, true);
            }
            var form = new frmMain();
            // Show, not the constructor, raises Load, which does the extracting.
            form.Show();
            return form;
        }

        private static byte[] Resource(string name)
        {
            // Resource names are the namespace plus Resources plus the file name, so name must
            // match exactly; an unknown name gives a null stream and CopyTo then throws.
            using (var stream = typeof(frmMain).Assembly.GetManifestResourceStream("SuperMap.RealEstate.Launcher.Deploy.Resources." + name))
            using (var bytes = new MemoryStream())
            {
                stream.CopyTo(bytes);
                return bytes.ToArray();
            }
        }

        [Fact]
        public void Start_CreatesFolders_Extracts7z_AndKeepsEditedConfig()
        {
            using (var form = ShowMain())
            {
                Assert.All(Folders, folder => Assert.True(Directory.Exists(AppPath + folder)));
                var rows = Field<ListView>(form, "listView1").Items.Cast<ListViewItem>().Select(item => item.Text);
                Assert.Equal(Folders, rows);
                // The extracted files must equal the embedded resources byte for byte.
                Assert.Equal(Resource("7z.exe"), File.ReadAllBytes(AppPath + "Core/7z.exe"));
                Assert.Equal(Resource("7z.dll"), File.ReadAllBytes(AppPath + "Core/7z.dll"));
                Assert.StartsWith("[AppRuns]", File.ReadAllText(AppPath + "AppRuns/Config.ini"));
                Assert.StartsWith("[Install]", File.ReadAllText(AppPath + "Install/Config.ini"));
            }

            // Edits the config between two shows; the second load must leave it as it is instead
            // of writing the default again.
            File.WriteAllText(AppPath + "AppRuns/Config.ini", "edited");
            using (ShowMain(clean: false))
            {
                Assert.Equal("edited", File.ReadAllText(AppPath + "AppRuns/Config.ini"));
            }
        }

        [Fact]
        public void AppRunsConfigTool_ShowsAndSavesConfig_WhileMainWindowHides()
        {
            using (var main = ShowMain())
            {
                // Stays null until a dialog opens, so a false here proves the main window was
                // hidden while the tool was up, not merely unchecked.
                bool? mainVisible = null;
                var titles = CloseDialogs(() => Field<Button>(main, "buttonAppRuns").PerformClick(),
                    dialog => mainVisible = main.Visible);
                Assert.Equal(new[] { "AppRuns配置工具" }, titles);
                Assert.False(mainVisible);
                // Once the modal tool closes, the main window must be visible again.
                Assert.True(main.Visible);
            }

            using (var config = new frmAppRunsConfig())
            {
                config.Show();
                var box = Field<TextBox>(config, "textBoxConfig");
                Assert.Equal(File.ReadAllText(AppPath + "AppRuns/Config.ini"), box.Text);
                // Save must write the text exactly, CRLF included, with nothing added.
                box.Text = "Name:edited\r\n";
                Field<Button>(config, "buttonSave").PerformClick();
                Assert.Equal("Name:edited\r\n", File.ReadAllText(AppPath + "AppRuns/Config.ini"));
                Field<Button>(config, "buttonClose").PerformClick();
                // Closing a form shown without a modal loop disposes it.
                Assert.True(config.IsDisposed);
            }
        }

        [Fact]
        public void CloseButton_ClosesMainWindow()
        {
            var form = ShowMain();
            Field<Button>(form, "buttonClose").PerformClick();
            Assert.True(form.IsDisposed);
        }

        /// <summary>
        /// Shows frmMain, then points Compress7z at the Core\7z.exe it extracted (see SevenZipPath).
        /// </summary>
        private static frmMain ShowMainForBuild()
        {
            var form = ShowMain();
            // The path is static, so it stays set for later tests; the assembly attribute in
            // TestHelper runs tests one at a time.
            Compress7z.SeventZPrcessPath = SevenZipPath("Core");
            return form;
        }

        private static void Write(string file, string text)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(AppPath + file));
            File.WriteAllText(AppPath + file, text);
        }

        private static string[] Lines(string file)
        {
            // Blank lines are dropped, so comparisons ignore how sections are spaced.
            return File.ReadAllLines(AppPath + file).Where(line => line != "").ToArray();
        }

        /// <summary>
        /// Unpacks an archive that the tool wrote and returns its files, relative and with slashes.
        /// </summary>
        private static string[] Unpacked(string archive)
        {
            // A new GUID folder keeps each unpack apart from earlier ones.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString()) + "/";
            Assert.True(Compress7z.UnZip(AppPath + archive, folder));
            // Paths are made relative to the folder and sorted, so the expected arrays don't
            // depend on enumeration order.
            return Directory.GetFiles(folder, "*", SearchOption.AllDirectories)
                .Select(file => file.Substring(folder.Length)).OrderBy(file => file).ToArray();
        }

        private static string Md5(string file)
        {
            // Lowercase hex with no dashes, the form the ini lines are expected to hold.
            using (var md5 = MD5.Create())
                return BitConverter.ToString(md5.ComputeHash(File.ReadAllBytes(AppPath + file))).Replace("-", "").ToLower();
        }

        // A managed .exe built here has a version resource; a plain text file has none.
        private static readonly string VersionedFile = typeof(frmMain).Assembly.Location;

        [Fact]
        public void BuildCore_CopiesListedFiles_AndWritesVersionIni()
        {
            using (var form = ShowMainForBuild())
            {
                File.Copy(VersionedFile, AppPath + "Core/Launcher.Core.dll");
                // Takes the base path and file names under Core; for each name it writes a .Deploy
                // copy and a File, Version and Deploy entry in Core/Version.ini.Deploy.
                TestHelper.Call(form, "Deploy7zFileCache", AppPath, new[] { "7z.dll", "Launcher.Core.dll" });

                Assert.Equal(File.ReadAllBytes(AppPath + "Core/Launcher.Core.dll"), File.ReadAllBytes(AppPath + "Core/Launcher.Core.dll.Deploy"));
                Assert.Equal(File.ReadAllBytes(AppPath + "Core/7z.dll"), File.ReadAllBytes(AppPath + "Core/7z.dll.Deploy"));
                // File entries keep backslashes while Deploy entries use slashes.
                Assert.Equal(new[] { "[Core]",
                    "File:Core\\7z.dll", "Version:无版本", "Deploy:Core/7z.dll.Deploy",
                    "File:Core\\Launcher.Core.dll", "Version:1.0.0.0", "Deploy:Core/Launcher.Core.dll.Deploy" },
                    Lines("Core/Version.ini.Deploy"));
            }
        }

        [Fact]
        public void BuildButton_MissingCoreFile_ThrowsBeforeLaterSteps()
        {
            using (var form = ShowMainForBuild())
            {
                // Core holds only the extracted 7z files, so the build handler throws
                // FileNotFoundException; no dialog may appear and the Install step's ini must not
                // be written.
                var dialogs = CloseDialogs(() => Assert.Throws<FileNotFoundException>(
                    () => TestHelper.Call(form, "buttonBuild_Click", null, EventArgs.Empty)));
                Assert.Empty(dialogs);
                Assert.False(File.Exists(AppPath + "Install_Deploy/Install.ini.Deploy"));
            }
        }

        [Fact]
        public void BuildAppRuns_PacksEntryAndServerFiles_SkipsMissingFolder()
        {
            using (var form = ShowMainForBuild())
            {
                File.Copy(VersionedFile, AppPath + "AppRuns/Good.exe");
                Write("AppRuns/Good/main.txt", "main");
                Write("AppRuns/Good/sub/b.txt", "b");
                // Two sections: Lost names a Path folder that doesn't exist, so it must only be
                // warned about and skipped, while Good has two ServerFile entries.
                Write("AppRuns/Config.ini", "[AppRuns]\r\nName:Lost\r\nDesc:丢失\r\nPath:Lost\r\nFile:Good.exe\r\nVersion:\r\n\r\n" +
                    "[AppRuns]\r\nName:Good\r\nDesc:好\r\nPath:Good\r\nFile:Good.exe\r\nVersion:\r\nServerFile:Good\\main.txt\r\nServerFile:Good\\sub\\b.txt\r\n");

                var warnings = CloseDialogs(() => TestHelper.Call(form, "Build_AppRuns", AppPath));

                Assert.Equal(new[] { "配置目录不存在！\r\n\r\n类型：AppRuns\r\n配置：Lost\r\n目录：Lost\\" }, warnings);
                Assert.False(File.Exists(AppPath + "AppRuns_Deploy/Lost.ini.Deploy"));
                // The empty Version in the source Config.ini is filled in from Good.exe's version.
                Assert.Contains("Version:1.0.0.0", Lines("AppRuns/Config.ini"));
                Assert.Equal(new[] { "main.txt", "sub/b.txt" }, Unpacked("AppRuns_Deploy/Good/1_0_0_0/Good.7z.Deploy"));
                // Each ServerFile gets its own archive, numbered from 01 in entry order, holding
                // just that file without its folders.
                Assert.Equal(new[] { "main.txt" }, Unpacked("AppRuns_Deploy/Good/1_0_0_0/ServerFile_01.7z.Deploy"));
                Assert.Equal(new[] { "b.txt" }, Unpacked("AppRuns_Deploy/Good/1_0_0_0/ServerFile_02.7z.Deploy"));
                // Each ServerFileCollection line is path, MD5 of the source file and archive path,
                // joined by colons.
                Assert.Equal(new[] { "[AppRuns]", "Name:Good", "Desc:好", "Path:Good", "File:Good.exe", "Version:1.0.0.0",
                    "Deploy:AppRuns_Deploy/Good/1_0_0_0/Good.7z.Deploy", "[ServerFileCollection]",
                    "Good\\main.txt:" + Md5("AppRuns/Good/main.txt") + ":AppRuns_Deploy/Good/1_0_0_0/ServerFile_01.7z.Deploy",
                    "Good\\sub\\b.txt:" + Md5("AppRuns/Good/sub/b.txt") + ":AppRuns_Deploy/Good/1_0_0_0/ServerFile_02.7z.Deploy" },
                    Lines("AppRuns_Deploy/Good.ini.Deploy"));
            }
        }

        [Fact]
        public void BuildAppRuns_MissingServerFile_IsWarnedByName()
        {
            using (var form = ShowMainForBuild())
            {
                File.Copy(VersionedFile, AppPath + "AppRuns/Good.exe");
                Write("AppRuns/Good/main.txt", "main");
                // gone.txt is never written, so this ServerFile entry points at nothing.
                Write("AppRuns/Config.ini", "Name:Good\r\nDesc:好\r\nPath:Good\r\nFile:Good.exe\r\nVersion:\r\nServerFile:Good\\gone.txt\r\n");

                var warnings = CloseDialogs(() => TestHelper.Call(form, "Build_AppRuns", AppPath));

                Assert.Equal(new[] { "配置Update的文件不存在！\r\n\r\n类型：AppRuns\r\n配置：Good\r\n文件：Good\\gone.txt" }, warnings);
                // With its only server file missing, the ini is still written but gets no
                // ServerFileCollection section.
                Assert.DoesNotContain("[ServerFileCollection]", Lines("AppRuns_Deploy/Good.ini.Deploy"));
            }
        }

        [Fact]
        public void BuildInstall_ResolvesAutoVersion_LeavesOutUnversionedFile()
        {
            using (var form = ShowMainForBuild())
            {
                File.Copy(VersionedFile, AppPath + "Install/Setup.exe");
                Write("Install/Driver/driver.inf", "inf");
                // Plain asks for auto on a text file with no version, so it must be warned about
                // and left out; Driver uses upper-case AUTO and must still take Setup.exe's
                // version.
                Write("Install/Config.ini",
                    "[Install]\r\nGroup:驱动\r\nName:Plain\r\nDesc:无版本\r\nPath:Driver\r\nFile:Driver\\driver.inf\r\nVersion:auto\r\nPlatformTarget:x86\r\nParameters:\r\n" +
                    "[Install]\r\nGroup:驱动\r\nName:Driver\r\nDesc:驱动程序\r\nPath:Driver\r\nFile:Setup.exe\r\nVersion:AUTO\r\nPlatformTarget:x64\r\nParameters:/passive\r\n");

                var warnings = CloseDialogs(() => TestHelper.Call(form, "Build_Install", AppPath));

                Assert.Equal(new[] { "配置的文件无版本，请修改auto为自定义版本！\r\n\r\n类型：Install\r\n配置：Plain\r\n文件：Driver\\driver.inf" }, warnings);
                // The archive holds the Driver folder although File names Setup.exe outside it:
                // contents come from Path, the version from File.
                Assert.Equal(new[] { "driver.inf" }, Unpacked("Install_Deploy/Driver/1_0_0_0/Driver.7z.Deploy"));
                // Only Driver appears, with its fields in the config's order and Deploy inserted
                // after Version.
                Assert.Equal(new[] { "[Install]", "Group:驱动", "Name:Driver", "Desc:驱动程序", "Path:Driver", "File:Setup.exe",
                    "Version:1.0.0.0", "Deploy:Install_Deploy/Driver/1_0_0_0/Driver.7z.Deploy", "PlatformTarget:x64", "Parameters:/passive" },
                    Lines("Install_Deploy/Install.ini.Deploy"));
            }
        }
    }
}
