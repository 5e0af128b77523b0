/*
 * Builds and unpacks 7z archives by running the external 7z.exe tool, one child process per call.
 * The Zip overloads delete any existing archive first and then add either each listed file or the
 * contents of a directory tree, while UnZip creates the target folder and extracts with overwrite.
 * All of them strip quotes from the paths, build a quoted argument string and hand it to
 * SeventZPrcess, which waits for the tool and maps its exit code to true or false. The public
 * static SeventZPrcessPath, relative to the application's startup folder, decides where 7z.exe is
 * looked up and is shared by every call.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using System.Collections;

namespace SuperMap.RealEstate.Launcher
{
    /// <summary>
    /// 处理7z压缩文件的类，原理是调用7z.exe文件
    /// </summary>
    /// <ModelGuid>cca125f6-db0c-4837-8c39-07320ac40dcd</ModelGuid>
    public class Compress7z
    {
        /// <summary>
        /// 处理7z.exe的文件目录地址，用于解决:在集成部署包的时候7z.exe与系统加载程序的目录发生了移动文件未找到而报错的问题，直接进行修改成解压管理部署程序概可以解决这个问题
        /// </summary>
        /// <ModelGuid>d7bf8f75-8ec6-47c4-a386-b02704dd64a1</ModelGuid>
        public static string SeventZPrcessPath = "Bin";

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="zipFileName">7z压缩包绝对路径</param>
        /// <param name="fileNames">需要压缩的文件集合</param>
        /// <returns>成功返回true</returns>
        /// <ModelGuid>3e358abb-d325-4a82-a63a-16495d8374d0</ModelGuid>
        public static bool Zip(string zipFileName, ArrayList fileNames)
        {
            try
            {
                // Deleting first makes the loop below build a fresh archive instead of adding to
                // an old one.
                if (File.Exists(zipFileName))
                {
                    File.Delete(zipFileName);
                }

                string arguments;
                // Runs 7z once per entry with the add command on the same archive, so the archive
                // grows file by file; the first failed run returns false and leaves the entries
                // added so far, and an empty list runs nothing and returns true without creating
                // an archive.
                for (int i = 0; i < fileNames.Count; i++)
                {
                    // Each entry is trimmed and stripped of quotes, then both paths are wrapped in
                    // quotes so spaces survive; e.g. archive C:\a.7z and entry " D:\x y.txt "
                    // give: a  "C:\a.7z" "D:\x y.txt".
                    arguments = " a  \"" + RemoveQuotes(zipFileName) + "\" \"" + RemoveQuotes(fileNames[i].ToString().Trim()) + "\"";
                    if (!SeventZPrcess(arguments))
                    {
                        return false;
                    }

                }
                return true;
            }
            catch
            {
                // Exceptions such as a failed delete or a 7z.exe that cannot be started become
                // false instead of propagating.
                return false;
            }
        }

        /// <summary>
        /// 压缩文件夹
        /// </summary>
        /// <param name="zipFileName">7z压缩包绝对路径</param>
        /// <param name="directoryPath">目录绝对路径</param>
        /// <returns>成功返回true</returns>
        /// <ModelGuid>6abeb46c-b887-4dcb-b373-f70c67a47b76</ModelGuid>
        public static bool Zip(string zipFileName, string directoryPath)
        {
            bool result = false;
            try
            {
                if (File.Exists(zipFileName))
                {
                    File.Delete(zipFileName);
                }
                // Appending * and passing -r makes 7z add the folder's contents recursively rather
                // than the folder itself, so the path needs a trailing backslash: D:\data\ becomes
                // "D:\data\*", while D:\data would give D:\data*, matching names in D:\ that start
                // with data.
                string arguments = " a \"" + RemoveQuotes(zipFileName) + "\"  \"" + RemoveQuotes(directoryPath) + "*\" -r";
                result = SeventZPrcess(arguments);
            }
            catch
            {
                result = false;
            }
            return result;

        }

        /// <summary>
        /// 解压7z压缩包
        /// </summary>
        /// <param name="zipFileName">7z压缩包的绝对路径</param>
        /// <param name="directoryPath">目录的绝对路径</param>
        /// <returns>成功返回true</returns>
        /// <ModelGuid>415c4481-8ac8-45d2-9a56-cb5dc28c0838</ModelGuid>
        public static bool UnZip(string zipFileName, string directoryPath)
        {
            bool result = false;
            try
            {
                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }

                // x extracts with full paths, -o takes the output folder with no space after the
                // switch, and -y answers yes to every prompt such as overwrite, so the tool never
                // waits for input.
                string arguments = " x \"" + RemoveQuotes(zipFileName) + "\"  -o\"" + RemoveQuotes(directoryPath) + "\" -y";
                result = SeventZPrcess(arguments);
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 去掉参数值中的引号，防止拼接到命令行时改变参数结构
        /// </summary>
        private static string RemoveQuotes(string value)
        {
            return value == null ? null : value.Replace("\"", "");
        }

        /// <summary>
        /// 调用7z.exe文件
        /// </summary>
        /// <param name="arguments">7z.exe的参数</param>
        /// <returns>成功返回true</returns>
        /// <ModelGuid>b3863a23-cda0-4839-8581-bfbfce6e3d96</ModelGuid>
        public static bool SeventZPrcess(string arguments)
        {
            Process proc = new Process();
            proc.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

            // Only a path ending in Bin, in any case, gets a minimized window; any other folder
            // shows the 7z console normally.
            if (SeventZPrcessPath.EndsWith("Bin", StringComparison.CurrentCultureIgnoreCase))
            {
                proc.StartInfo.WindowStyle = ProcessWindowStyle.Minimized;
            }

            // With startup folder C:\App and the default Bin this resolves to C:\App\Bin\7z.exe;
            // GetFullPath also collapses relative parts such as ..\ in SeventZPrcessPath.
            proc.StartInfo.FileName = Path.GetFullPath(Application.StartupPath + "\\" + SeventZPrcessPath) + "\\7z.exe";
            proc.StartInfo.CreateNoWindow = false;
            proc.StartInfo.Arguments = arguments;
            proc.Start();
            int resultCode = 0;
            // Blocks the calling thread until 7z exits, so a long run freezes a UI caller.
            proc.WaitForExit();
            if (proc.HasExited)
            {
                resultCode = proc.ExitCode;
                proc.Close();
                // 7z exits with 0 for success and 1 for a non-fatal warning such as a file it
                // could not open, and both count as success here; any other code, such as 2 for a
                // fatal error, returns false.
                if (!(resultCode == 0 || resultCode == 1))
                {
                    return false;
                }
                return true;
            }

            MessageBox.Show(proc.ExitCode.ToString());
            proc.Close();
            return true;
        }
    }
}
