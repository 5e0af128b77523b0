using System;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.Security.Cryptography;
using System.IO;

namespace SuperMap.RealEstate.Launcher
{
    /// <summary>
    /// 加载器操作工具类
    /// </summary>
    /// <ModelGuid>6d9dd2d0-3b49-4ce0-ab26-9ea1d0c38c85</ModelGuid>
    public abstract class LaunchHelper
    {
        #region 部署程序默认参数
        /// <summary>
        /// 客户端部署文件夹名
        /// </summary>
        /// <ModelGuid>0a317c98-df1b-46fe-b868-ed940cea3406</ModelGuid>
        public const string Folder_DefaultPath = @"SuperMap\RealEstate\";
        /// <summary>
        /// 部署加载器文件
        /// </summary>
        /// <ModelGuid>14abf97e-386d-46de-9807-d59e06f058d6</ModelGuid>
        public const string Launcher_FileName = "Launcher.exe";
        /// <summary>
        /// 部署加载器的配置文件
        /// </summary>
        /// <ModelGuid>50f534d9-021a-4f48-b778-324a4904ec9d</ModelGuid>
        public const string Launcher_IniFileName = "Launcher.ini";
        /// <summary>
        /// 部署程序自己的更新程序
        /// </summary>
        /// <ModelGuid>bc4dee26-d97a-4546-9819-f98e50ab86ea</ModelGuid>
        public const string Launcher_UpdateFileName = "Launcher_Update.exe";
        /// <summary>
        /// 绑定协议程序
        /// </summary>
        /// <ModelGuid>f35bb381-bb5b-40a4-b1c0-0e1f4e967f6f</ModelGuid>
        public const string Launcher_RegisterName = "Launcher.Register.exe";
        /// <summary>
        /// 客户端加载器的URL
        /// {0}表示ComUrl
        /// {1}表示启动类型
        /// {2}表示AppName
        /// </summary>
        /// <ModelGuid>8a1a1c44-4f6a-42a1-94a8-d32528f170ad</ModelGuid>
        public const string Launcher_RequestUrl = "{0}/SoftWare/Launcher.aspx?Type={1}&Name={2}";
        /// <summary>
        /// 客户端加载器的绝对地址
        /// {0}表示Com_Url
        /// {1}表示文件名
        /// </summary>
        /// <ModelGuid>527f6800-5174-4281-9af8-c906018664fd</ModelGuid>
        public const string Launcher_DownLoadUrl = "{0}/SoftWare/{1}";
        /// <summary>
        /// 安装程序的URL 地址
        /// {0}表示ComUrl
        /// {1}表示启动类型
        /// </summary>
        /// <ModelGuid>4be23100-55ee-4c8c-846e-fa389a9c390e</ModelGuid>
        public const string Installer_RequestUrl = "{0}/SoftWare/Launcher.aspx?Type={1}";

        /// <summary>
        /// 安装程序的配置文件
        /// </summary>
        /// <ModelGuid>b3280f01-2ff4-419f-8c94-7fb3b8342df3</ModelGuid>
        public const string Installer_IniFileName = "InstallConfig.ini";

        /// <summary>
        /// 安装程序文件名
        /// </summary>
        /// <ModelGuid>81f6a876-e3ca-4139-8564-996ad3f3cabf</ModelGuid>
        public const string Installer_FileName = "Launcher.Install.exe";

        /// <summary>
        /// 加载进度程序文件名
        /// </summary>
        /// <ModelGuid>13f5e0fa-9730-424c-a1d3-875f4245c917</ModelGuid>
        public const string Loading_FileName = "Launcher.Loading.exe";

        /// <summary>
        /// 运行客户端时添加的参数
        /// </summary>
        /// <ModelGuid>68a64246-91f2-457e-ae36-3b05b8fcb085</ModelGuid>
        public const string Register_Arguments = "HideForm";
        /// <summary>
        /// Launcher的协议名
        /// </summary>
        /// <ModelGuid>ca4ad585-a230-4208-843b-f6daeed44f2b</ModelGuid>
        public const string Launcher_ProtocolName = "galdenix";
        #endregion

        #region 基础方法
        /// <summary>
        /// 启动程序的方法
        /// </summary>
        /// <param name="FileName">需要启动的程序全路径</param>
        /// <param name="Arguments">启动参数列表</param>
        /// <ModelGuid>832442df-c09a-493f-98c6-a651768db35f</ModelGuid>
        public static void Start(string FileName, params string[] Arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo();
            info.FileName = FileName;
            //设置启动进程的需要使用的工作目录为需要启动程序的所在目录，避免出现启动更新程序后找不到依赖库而报错现象
            info.WorkingDirectory = Path.GetDirectoryName(info.FileName);
            // Arguments are joined with single spaces and not quoted here, so any argument
            // containing spaces must arrive already quoted, as LauncherInfo does with
            // QuoteArgument; e.g. ("a", "b c") becomes a b c, which the child reads as three
            // arguments.
            info.Arguments = string.Join(" ", Arguments);
            Process p = new Process();
            p.StartInfo = info;
            // Returns as soon as the process has started; it neither waits for the child nor keeps
            // the Process object.
            p.Start();
        }

        /// <summary>
        /// 获取文件的Md5,用于验证文件Md5值是否与默认好的相符，特别针对更新程序
        /// </summary>
        /// <param name="fileName">文件的绝对路径</param>
        /// <returns></returns>
        /// <ModelGuid>93a15f7a-4312-42a2-a9f5-91e46cdd1aa3</ModelGuid>
        public static string GetMD5HashFromFile(string fileName)
        {
            try
            {
                FileStream file = new FileStream(fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read);
                System.Security.Cryptography.MD5 md5 = new MD5CryptoServiceProvider();
                // ComputeHash reads the whole stream from its current position to the end and
                // yields 16 bytes.
                byte[] retVal = md5.ComputeHash(file);
                file.Close();
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < retVal.Length; i++)
                {
                    // x2 writes two lowercase hex digits per byte, e.g. 0x0A becomes 0a, so the
                    // result is always 32 characters and comparisons must use lowercase or ignore
                    // case.
                    sb.Append(retVal[i].ToString("x2"));
                }
                return sb.ToString();
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing or locked file, is rethrown as a plain Exception
                // carrying only the original message, so callers cannot catch it by its original
                // type.
                throw new Exception("GetMD5HashFromFile() fail,error:" + ex.Message);
            }
        }
        #endregion
    }
}
