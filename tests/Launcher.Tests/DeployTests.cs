using System.IO;
using System.Linq;
using System.Windows.Forms;
using SuperMap.RealEstate.Launcher.Deploy;
using Xunit;
using static Launcher.Tests.TestHelper;

namespace Launcher.Tests
{
    public class DeployTests
    {
        private static readonly string[] Folders = { "Core", "AppRuns", "Install", "AppRuns_Deploy", "Install_Deploy" };

        /// <summary>
        /// Shows frmMain as Program.Main does, from clean folders, which runs Form1_Load.
        /// </summary>
        private static frmMain ShowMain(bool clean = true)
        {
            if (clean)
            {
                foreach (var folder in Folders)
                    if (Directory.Exists(AppPath + folder)) Directory.Delete(AppPath + folder, true);
            }
            var form = new frmMain();
            form.Show();
            return form;
        }

        private static byte[] Resource(string name)
        {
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
                Assert.Equal(Resource("7z.exe"), File.ReadAllBytes(AppPath + "Core/7z.exe"));
                Assert.Equal(Resource("7z.dll"), File.ReadAllBytes(AppPath + "Core/7z.dll"));
                Assert.StartsWith("[AppRuns]", File.ReadAllText(AppPath + "AppRuns/Config.ini"));
                Assert.StartsWith("[Install]", File.ReadAllText(AppPath + "Install/Config.ini"));
            }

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
                bool? mainVisible = null;
                var titles = CloseDialogs(() => Field<Button>(main, "buttonAppRuns").PerformClick(),
                    dialog => mainVisible = main.Visible);
                Assert.Equal(new[] { "AppRuns配置工具" }, titles);
                Assert.False(mainVisible);
                Assert.True(main.Visible);
            }

            using (var config = new frmAppRunsConfig())
            {
                config.Show();
                var box = Field<TextBox>(config, "textBoxConfig");
                Assert.Equal(File.ReadAllText(AppPath + "AppRuns/Config.ini"), box.Text);
                box.Text = "Name:edited\r\n";
                Field<Button>(config, "buttonSave").PerformClick();
                Assert.Equal("Name:edited\r\n", File.ReadAllText(AppPath + "AppRuns/Config.ini"));
                Field<Button>(config, "buttonClose").PerformClick();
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
    }
}
