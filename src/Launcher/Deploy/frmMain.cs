/*
 * A deployment tool that packages folders into 7z archives and writes the .Deploy index files that
 * list their versions, paths and hashes. On load it creates the working folders (Core, AppRuns,
 * Install and their _Deploy counterparts), writes the 7z binaries from embedded resources into
 * Core, and seeds template Config.ini files if none exist. The build button then runs three steps
 * in order: copy the Core files with a version list, refresh and pack the AppRuns entries, and
 * pack the Install entries. The AppRuns and Install steps read Config.ini line by line in a fixed
 * key order rather than parsing it as a general ini file. Any entry that fails a check is reported
 * in a message box and left out of the output.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Reflection;

namespace SuperMap.RealEstate.Launcher.Deploy
{
    public partial class frmMain : Form
    {
        public frmMain()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Set before any Compress7z.Zip call is made; the value names the same Core folder
            // that Save7zResouceFile fills with 7z.dll and 7z.exe below.
            Compress7z.SeventZPrcessPath = "Core";

            // Each argument is "folder|description". The _Deploy folders must exist before the
            // build, because File.CreateText later writes index files into them and does not
            // create missing directories.
            CreateDefaultDirectory("Core|7z压缩工具目录",
                    "AppRuns|可运行的程序，等同于ClickOnce",
                    "Install|驱动程序安装",
                    "AppRuns_Deploy|AppRuns的7z压缩部署",
                    "Install_Deploy|Install的7z压缩部署");

            var AppPath = AppDomain.CurrentDomain.BaseDirectory;
            // Runs on every start, so the 7z binaries in Core are always replaced by the copies
            // embedded in this assembly.
            Save7zResouceFile(AppPath, "7z.dll", "7z.exe");

            // These calls only write templates when Config.ini is absent, so an edited
            // configuration is never overwritten.
            CreateIniFile_AppRuns(AppPath);
            CreateIniFile_Install(AppPath);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
        
        private void buttonBuild_Click(object sender, EventArgs e)
        {
            var AppPath = AppDomain.CurrentDomain.BaseDirectory;
            // Every listed file must already be in the Core folder, or File.Copy throws and the
            // build stops before the AppRuns and Install steps run.
            Deploy7zFileCache(AppPath, "7z.dll", "7z.exe",
                "Launcher.Core.dll", "Launcher.Install.exe", "Launcher.Register.exe", "Launcher.Loading.exe");

            // The "OK" message below appears even if some entries were skipped with warnings; only
            // an exception stops it.
            Build_AppRuns(AppPath);
            Build_Install(AppPath);

            MessageBox.Show(this,"OK");
        }

        /// <summary>
        /// Reads Install\Config.ini and keeps only the sections that begin with "[Install]". Each
        /// entry's folder is packed into
        /// Install_Deploy\&lt;Path&gt;\&lt;version&gt;\&lt;Path&gt;.7z.Deploy, and one combined
        /// Install_Deploy\Install.ini.Deploy is written for all the entries that pass.
        /// </summary>
        private void Build_Install(string AppPath)
        {
            var group = "Install";

            var group_Path = AppPath + group + "\\";
            var group_Config = group_Path + "Config.ini";
            var group_Config_Deploy = new StringBuilder();
            // Config.ini must exist; CreateIniFile_Install at load guarantees at least the
            // template.
            using (var reader = File.OpenText(group_Config))
            {
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (string.IsNullOrEmpty(line)) continue;
                    if (!line.StartsWith("[" + group + "]")) continue;


                    // After the header, lines are taken by position, in the order of the template:
                    // Group, Name, Desc, Path, File, Version, then PlatformTarget and Parameters.
                    // Their keys are never checked. Split(':')[1] keeps only the text between the
                    // first and second colon.
                    var iniValueItem = new StringBuilder();
                    iniValueItem.AppendLine("[" + group + "]");

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);
                    // Trimmed, because it is only used in warning messages to name the entry.
                    var groupName = line.Split(':')[1].Trim();

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);
                    line = reader.ReadLine();
                    var groupPath = line.Split(':')[1];
                    iniValueItem.AppendLine(line);

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);
                    var groupFile = line.Split(':')[1];

                    line = reader.ReadLine();
                    var line_Version = line;
                    var group_Version = line.Split(':')[1];
                    // "auto" in any letter case is replaced by the version resource of the
                    // installer file, so the deploy entry carries a real number.
                    if (group_Version.Equals("auto", StringComparison.CurrentCultureIgnoreCase))
                    {
                        group_Version = GetFileVersion(group_Path + groupFile);
                    }

                    // Only the no-version case is caught here. A missing file yields "不存在", passes
                    // this check, and is reported by the File.Exists check further down.
                    if (group_Version == "无版本")
                    {
                        MessageBox.Show(this,
                            "配置的文件无版本，请修改auto为自定义版本！\r\n\r\n" +
                            "类型：" + group + "\r\n" +
                            "配置：" + groupName + "\r\n" +
                            "文件：" + groupFile.Replace(group_Path, ""),
                            "示例软件",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    // The Version line is written again with its original key and the resolved
                    // version, so "auto" never reaches the deploy file.
                    iniValueItem.AppendLine(line_Version.Split(':')[0] + ":" + group_Version);

                    // Dots become underscores in the folder name. For example, Path "Drv" with
                    // version 1.2.3 gives Install_Deploy\Drv\1_2_3\ and the archive
                    // Install_Deploy\Drv\1_2_3\Drv.7z.Deploy.
                    var group_Zip = group + "_Deploy\\" +
                        groupPath + "\\" + group_Version.Replace(".", "_") + "\\";

                    //zip_Deploy
                    var zip_Deploy = group_Zip + groupPath + ".7z.Deploy";
                    // The index records the path relative to the base directory with forward
                    // slashes. Only after that is it made absolute for packing.
                    iniValueItem.AppendLine("Deploy:" + zip_Deploy.Replace("\\", "/"));
                    zip_Deploy = AppPath + zip_Deploy;

                    groupPath = group_Path + groupPath + "\\";
                    groupFile = group_Path + groupFile;
                    // When an entry is skipped here or below, its trailing lines are not read; the
                    // outer loop passes over them because they do not start with "[Install]".
                    if (!Directory.Exists(groupPath))
                    {
                        MessageBox.Show(this,
                            "配置的目录不存在！\r\n\r\n" +
                            "类型：" + group + "\r\n" +
                            "配置：" + groupName + "\r\n" +
                            "目录：" + groupPath.Replace(group_Path, ""),
                            "示例软件",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    if (!File.Exists(groupFile))
                    {
                        MessageBox.Show(this,
                            "配置的文件不存在！\r\n\r\n" +
                            "类型：" + group + "\r\n" +
                            "配置：" + groupName + "\r\n" +
                            "文件：" + groupFile.Replace(group_Path, ""),
                            "示例软件",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }


                    //压缩文件
                    var isZipSuccess = Compress7z.Zip(zip_Deploy, groupPath);

                    //压缩文件成功
                    if (!isZipSuccess)
                    {
                        MessageBox.Show(this,
                            "压缩7z文件失败！\r\n\r\n" +
                            "类型：" + group + "\r\n" +
                            "配置：" + groupName + "\r\n" +
                            "文件：" + groupFile.Replace(group_Path, ""),
                            "示例软件",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    // These are the PlatformTarget and Parameters lines, copied unchanged after
                    // the generated Deploy line.
                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);

                    // AppendLine on text that already ends with a newline leaves a blank line
                    // between entries.
                    group_Config_Deploy.AppendLine(iniValueItem.ToString());
                }
                reader.Close();

                //写部署文件
                using (var writer = File.CreateText(Directory.GetParent(group_Path).FullName + "_Deploy\\" + group + ".ini.Deploy"))
                {
                    writer.Write(group_Config_Deploy.ToString());
                    writer.Close();
                }
            }
        }

        /// <summary>
        /// 保存7z使用的文件
        /// </summary>
        /// <param name="resourceFileList"></param>
        public static void Save7zResouceFile(string AppPath, params string[] resourceFileList)
        {
            // Callers pass the base directory with its trailing separator, so the path is simply
            // concatenated.
            var p = AppPath + "Core\\";
            if (!Directory.Exists(p)) Directory.CreateDirectory(p);

            foreach (var item in resourceFileList)
            {
                // The old file is deleted first because FileMode.OpenOrCreate does not truncate.
                // Without this, a longer leftover file would keep its tail bytes after the
                // resource.
                if (File.Exists(p + item)) File.Delete(p + item);

                // The resource name is the assembly's namespace plus "Resources." plus the file
                // name, so each listed file must be embedded under exactly that name.
                using (Stream rs = Assembly.GetExecutingAssembly().GetManifestResourceStream("SuperMap.RealEstate.Launcher.Deploy.Resources." + item))
                {
                    byte[] b = new byte[rs.Length];
                    rs.Read(b, 0, b.Length);

                    using (FileStream fs = new FileStream(p + item, FileMode.OpenOrCreate, FileAccess.Write))
                    {
                        fs.Write(b, 0, b.Length);
                        fs.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 创建默认目录
        /// </summary>
        private void CreateDefaultDirectory(params string[] PathList)
        {
            var AppPath = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var item in PathList)
            {
                // An entry without a '|' has no arrTemp[1] and throws IndexOutOfRangeException.
                var arrTemp = item.Split('|');
                if (!Directory.Exists(AppPath + arrTemp[0]))
                {
                    Directory.CreateDirectory(AppPath + arrTemp[0]);
                }
                var tempItem = new ListViewItem(arrTemp[0]);
                tempItem.SubItems.Add(arrTemp[1]);

                this.listView1.Items.Add(tempItem);
            }

            //自动调整列宽
            this.listView1.AutoResizeColumn(0, ColumnHeaderAutoResizeStyle.ColumnContent);
        }

        /// <summary>
        /// 部署7z文件缓存
        /// </summary>
        /// <param name="AppKey">App关键字</param>
        private void Deploy7zFileCache(string AppPath, params string[] AppKey)
        {
            // Writes Core\Version.ini.Deploy as a single [Core] section with three lines per file.
            // For example, 7z.exe with version 9.20 gives File:Core\7z.exe, Version:9.20 and
            // Deploy:Core/7z.exe.Deploy.
            var local_Path = AppPath + "Core\\";

            //开始写core_Version_Deploy;
            var core_Version_Deploy = new StringBuilder();
            core_Version_Deploy.AppendLine("[Core]");

            foreach (var item in AppKey)
            {
                // The copy already passes overwrite=true, so this delete only matters when the
                // existing .Deploy file cannot be overwritten in place.
                if (File.Exists(local_Path + item + ".Deploy")) File.Delete(local_Path + item + ".Deploy");
                File.Copy(local_Path + item, local_Path + item + ".Deploy", true);

                core_Version_Deploy.AppendLine("File:" + "Core\\" + item);
                core_Version_Deploy.AppendLine("Version:" + GetFileVersion(local_Path + item));
                core_Version_Deploy.AppendLine("Deploy:" + "Core/" + item + ".Deploy");
            }

            // The trailing blank line ends the section, which matches how the other index files
            // separate their entries.
            core_Version_Deploy.AppendLine("");

            //写缓存版本文件
            using (var writer = File.CreateText(local_Path + "Version.ini.Deploy"))
            {
                writer.Write(core_Version_Deploy.ToString());
                writer.Close();
            }
        }

        /// <summary>
        /// 创建默认配置文件
        /// </summary>
        private void CreateIniFile_AppRuns(string AppPath)
        {
            var group = "AppRuns";

            var iniFile = AppPath + group + "\\Config.ini";
            if (!Directory.Exists(Path.GetDirectoryName(iniFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(iniFile));
            }

            // The folder is created even when the file already exists; only the template content
            // is skipped.
            if (File.Exists(iniFile)) return;

            var iniStr = new StringBuilder();
            iniStr.AppendLine("[" + group + "]");
            iniStr.AppendLine("Name:唯一标识");
            iniStr.AppendLine("Desc:中文名字");
            iniStr.AppendLine("Path:程序目录");
            iniStr.AppendLine("File:程序目录\\程序名字.exe");
            iniStr.AppendLine("Version:程序版本[如1.0]");
            // The ServerFile line is written twice to show that the key may repeat.
            // DeployFileCache_AppRuns reads every consecutive ServerFile line.
            iniStr.AppendLine("ServerFile:程序目录\\每次检查MD5的文件[可配置多行]");
            iniStr.AppendLine("ServerFile:程序目录\\每次检查MD5的文件[可配置多行]");

            using (var writer = File.CreateText(iniFile))
            {
                writer.Write(iniStr.ToString());
                writer.Close();
            }
        }

        /// <summary>
        /// 创建默认配置文件
        /// </summary>
        private void CreateIniFile_Install(string AppPath)
        {
            var group = "Install";

            var iniFile = AppPath + group + "\\Config.ini";
            if (!Directory.Exists(Path.GetDirectoryName(iniFile)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(iniFile));
            }

            // The install template adds Group, PlatformTarget and Parameters, which Build_Install
            // reads by position.
            if (File.Exists(iniFile)) return;

            var iniStr = new StringBuilder();
            iniStr.AppendLine("[" + group + "]");
            iniStr.AppendLine("Group:驱动分类");
            iniStr.AppendLine("Name:唯一标识");
            iniStr.AppendLine("Desc:中文名字");
            iniStr.AppendLine("Path:程序目录");
            iniStr.AppendLine("File:程序目录\\安装程序.exe");
            iniStr.AppendLine("Version:程序版本[如1.0，如果写为auto，则取安装程序.exe的版本]");
            iniStr.AppendLine("PlatformTarget:运行平台[x86或x64]");
            iniStr.AppendLine("Parameters:启动参数[如/passive /li setup.log]");

            using (var writer = File.CreateText(iniFile))
            {
                writer.Write(iniStr.ToString());
                writer.Close();
            }
        }

        /// <summary>
        /// 生成缓存
        /// </summary>
        private void Build_AppRuns(string AppPath)
        {
            //获取程序目录
            UpdateVersion_AppRuns(AppPath);
            DeployFileCache_AppRuns(AppPath);
        }

        /// <summary>
        /// 更新版本
        /// </summary>
        private void UpdateVersion_AppRuns(string AppPath)
        {
            // Rewrites AppRuns\Config.ini in place. Blank lines are dropped, the line after every
            // File line is replaced with the file's current version, and a blank line is inserted
            // after each entry's ServerFile lines.
            var group = "AppRuns";

            var group_Path = AppPath + group + "\\";
            var group_Config = group_Path + "Config.ini";
            if (!File.Exists(group_Config)) return;

            var group_Config_Version = new StringBuilder();
            using (var reader = File.OpenText(group_Config))
            {
                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (string.IsNullOrEmpty(line)) continue;

                    // All lines are copied through unchanged except the one following a File line.
                    group_Config_Version.AppendLine(line);
                    if (line.StartsWith("File:"))
                    {
                        var groupFile = AppPath + group + "\\" + line.Split(':')[1];

                        line = reader.ReadLine();
                        // GetFileVersion's markers for a missing file or a missing version are
                        // written as the version when either case applies.
                        group_Config_Version.AppendLine(line.Split(':')[0] + ":" + GetFileVersion(groupFile));

                        line = reader.ReadLine();
                        while (line != null && line.StartsWith("ServerFile:"))
                        {
                            group_Config_Version.AppendLine(line);
                            line = reader.ReadLine();
                        }
                        group_Config_Version.AppendLine("");
                        // The line after the ServerFile lines starts the next entry; keep it.
                        if (!string.IsNullOrEmpty(line)) group_Config_Version.AppendLine(line);
                    }
                }
                // The reader must be closed before the same file is opened for writing, or the
                // write would fail on the open handle.
                reader.Close();
            }

            if (File.Exists(group_Config)) File.Delete(group_Config);

            using (var writer = File.CreateText(group_Config))
            {
                writer.Write(group_Config_Version.ToString());
                writer.Close();
            }
        }

        /// <summary>
        /// Builds one index file per AppRuns entry, AppRuns_Deploy\&lt;Name&gt;.ini.Deploy. Each
        /// entry's folder is packed into a versioned archive, and each ServerFile is packed on its
        /// own with an MD5 of its source.
        /// </summary>
        private void DeployFileCache_AppRuns(string AppPath)
        {
            var group = "AppRuns";

            var group_Path = AppPath + group + "\\";
            var group_Config = group_Path + "Config.ini";

            using (var reader = File.OpenText(group_Config))
            {
                // Reused for every entry and cleared before use. Duplicate ServerFile paths within
                // one entry are kept once.
                var iniDict = new Dictionary<string, string>();

                while (!reader.EndOfStream)
                {
                    var line = reader.ReadLine();
                    if (string.IsNullOrEmpty(line)) continue;
                    // Entries are found by their Name line rather than the header, so the
                    // "[AppRuns]" header is rebuilt just above.
                    if (!line.StartsWith("Name:")) continue;


                    var iniValueItem = new StringBuilder();
                    iniValueItem.AppendLine("[" + group + "]");
                    iniValueItem.AppendLine(line);

                    var groupName = line.Split(':')[1].Trim();

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);

                    line = reader.ReadLine();
                    var groupPath = line.Split(':')[1];
                    iniValueItem.AppendLine(line);

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);
                    var groupFile = line.Split(':')[1];

                    line = reader.ReadLine();
                    iniValueItem.AppendLine(line);
                    // This is the version that UpdateVersion_AppRuns has just written, so it
                    // reflects the current program file.
                    var groupVersion = line.Split(':')[1];

                    var group_Zip = group + "_Deploy\\" +
                        groupPath + "\\" + groupVersion.Replace(".", "_") + "\\";

                    //zip_Deploy
                    var zip_Deploy = group_Zip + groupPath + ".7z.Deploy";
                    iniValueItem.AppendLine("Deploy:" + zip_Deploy.Replace("\\", "/"));
                    zip_Deploy = AppPath + zip_Deploy;

                    groupPath = group_Path + groupPath + "\\";
                    groupFile = group_Path + groupFile;
                    // A skipped entry writes no index file. Its ServerFile lines are passed over
                    // by the outer loop because they do not start with "Name:".
                    if (!Directory.Exists(groupPath))
                    {
                        MessageBox.Show(this,
                            "配置目录不存在！\r\n\r\n" +
                            "类型：" + group + "\r\n" +
                            "配置：" + groupName + "\r\n" +
                            "目录：" + groupPath.Replace(group_Path, ""),
                            "示例软件",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    if (!File.Exists(groupFile))
                    {
                        MessageBox.Show(this,
                            "配置文件不存在！\r\n\r\n" +
                            "类型：" + group + "\r\n" +
                            "配置：" + groupName + "\r\n" +
                            "文件：" + groupFile.Replace(group_Path, ""),
                            "示例软件",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    //压缩文件
                    var isZipSuccess = Compress7z.Zip(zip_Deploy, groupPath);

                    //压缩文件成功
                    if (!isZipSuccess)
                    {
                        MessageBox.Show(this,
                            "压缩7z文件失败！\r\n\r\n" +
                            "类型：" + group + "\r\n" +
                            "配置：" + groupName + "\r\n" +
                            "文件：" + groupFile.Replace(group_Path, ""),
                            "示例软件",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        continue;
                    }

                    // The line that ends the ServerFile loop is discarded. After
                    // UpdateVersion_AppRuns it is the blank separator line.
                    line = reader.ReadLine();

                    iniDict.Clear();
                    while (line != null && line.StartsWith("ServerFile:"))
                    {
                        line = line.Split(':')[1];
                        // Here zip_Deploy holds the source file path under the AppRuns folder,
                        // used for the existence check and the hash.
                        zip_Deploy = group_Path + line;
                        if (!File.Exists(zip_Deploy))
                        {
                            MessageBox.Show(this,
                                "配置Update的文件不存在！\r\n\r\n" +
                                "类型：" + group + "\r\n" +
                                "配置：" + groupName + "\r\n" +
                                "文件：" + line,
                                "示例软件",
                                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            // A missing ServerFile is reported and skipped; the loop still
                            // advances to the next line.
                            line = reader.ReadLine();
                            continue;
                        }

                        if (!iniDict.ContainsKey(line))
                            iniDict.Add(line, GetMD5HashFromFile(zip_Deploy));

                        line = reader.ReadLine();
                    }

                    if (iniDict.Count > 0)
                    {
                        iniValueItem.AppendLine("[ServerFileCollection]");

                        //压缩单个文件
                        var index = 0;
                        foreach (var item in iniDict)
                        {
                            // The index is incremented before packing, so a failed pack leaves a
                            // gap in the numbering. The second file is always
                            // ServerFile_02.7z.Deploy, and from the tenth on the names have no
                            // leading zero, e.g. ServerFile_10.
                            index++;
                            line = "ServerFile_" + index.ToString().PadLeft(2, '0') + ".7z.Deploy";

                            zip_Deploy = AppPath + group_Zip + line;
                            // Each ServerFile archive sits in the same versioned folder as the
                            // main archive.
                            var isZipUpdateSuccess = Compress7z.Zip(zip_Deploy, group_Path + item.Key);

                            //压缩文件成功
                            if (!isZipUpdateSuccess)
                            {
                                MessageBox.Show(this,
                                    "压缩7z更新包文件失败！\r\n\r\n" +
                                    "类型：" + group + "\r\n" +
                                    "配置：" + groupName + "\r\n" +
                                    "文件：" + item.Key,
                                    "示例软件",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                continue;
                            }

                            // Each collection line is "relative path:md5:archive path", with the
                            // archive path relative to the base directory and using forward
                            // slashes. Only archives that were packed are listed.
                            iniValueItem.AppendLine(item.Key + ":" + item.Value + ":" + (group_Zip + line).Replace("\\", "/"));
                        }
                    }

                    //写部署文件
                    using (var writer = File.CreateText(Directory.GetParent(group_Path).FullName + "_Deploy\\" + groupName + ".ini.Deploy"))
                    {
                        writer.Write(iniValueItem.ToString());
                        writer.Close();
                    }
                }
                reader.Close();
            }
        }

        /// <summary>
        /// 获取文件的版本号
        /// </summary>
        /// <param name="filePath">文件的物理路径</param>
        /// <returns>版本号</returns>
        private string GetFileVersion(string filePath)
        {
            // Returns one of two fixed markers for the failure cases. Callers compare against or
            // store these strings.
            if (!File.Exists(filePath)) return "不存在";

            FileVersionInfo info = FileVersionInfo.GetVersionInfo(filePath);

            if (string.IsNullOrEmpty(info.FileVersion)) return "无版本";
            return info.FileVersion.Split(' ')[0];
        }

        /// <summary>
        /// 根据MD5方式取得MD5值。
        /// </summary>
        /// <param name="fileName">如d:/web/1.doc</param>
        /// <returns>返回值为32位小写十六进制字符串</returns>
        private string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
                // MD5 yields 16 bytes, and each byte is formatted as two lowercase hex digits,
                // giving 32 characters.
                byte[] retVal = md5.ComputeHash(file);
                file.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as a plain Exception carrying only the original message,
                // so callers see the file error under this method's name.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }

        private void buttonAppRuns_Click(object sender, EventArgs e)
        {
            using (var frmA = new frmAppRunsConfig())
            {
                // The main form is hidden while the configuration dialog is modal and shown again
                // once ShowDialog returns.
                this.Visible = false;
                frmA.ShowDialog();
                this.Visible = true;
            }
        }
    }
}
