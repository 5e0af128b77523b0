/*
 * Drives a separate progress window, Launcher.Loading.exe, from another process by sending Windows
 * messages to that process's main window. Init finds a running instance by process name or starts
 * one, remembers its process ID and prepares a Message subfolder; each setter then sends a custom
 * message with a per-process random token in wParam and the value in lParam. Text cannot travel in
 * a message, so SetMessageValue writes it to a numbered .txt file in that folder and sends only
 * the number. GethWnd re-finds or restarts the window when the remembered process is gone, except
 * for closing calls, and Init must run before any other call.
 */
using SuperMap.RealEstate.Launcher;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace SuperMap.RealEstate.Launcher_WinForm
{
    /// <summary>
    /// 加载器操作工具类
    /// </summary>
    /// <ModelGuid>cb040b32-80ad-467e-901e-c32012e88506</ModelGuid>
    public class LoadingHelper
    {

        #region 消息静态字段
        /// <summary>
        /// 0x500 lies above WM_USER (0x400), so every message number below stays in the range
        /// Windows leaves to applications; the receiving window must use the same offsets.
        /// </summary>
        private const int hWnd_User_Defined = 0x500;
        /// <ModelGuid>b31d4331-5e75-4e5e-8bfd-923cfb77e32c</ModelGuid>
        private const int hWnd_ProcessText = hWnd_User_Defined + 11;
        /// <ModelGuid>ad096167-5b81-41b9-a9d8-3dba6305a122</ModelGuid>
        private const int hWnd_Progress1Visible = hWnd_User_Defined + 20;
        /// <ModelGuid>74d358f7-7139-4762-9c87-a8e5d9da7a0f</ModelGuid>
        private const int hWnd_Progress1Value = hWnd_User_Defined + 21;
        /// <ModelGuid>2375b4e0-943d-4422-bca2-2fe6e9d250cd</ModelGuid>
        private const int hWnd_Progress2Visible = hWnd_User_Defined + 30;
        /// <ModelGuid>dfe70d0a-90f9-47b9-92c4-0985ef22aedf</ModelGuid>
        private const int hWnd_Progress2Value = hWnd_User_Defined + 31;
        /// <ModelGuid>db44577c-82f7-4ab3-8231-ecdb0ba85174</ModelGuid>
        private const int hWnd_Progress2Maximum = hWnd_User_Defined + 32;

        /// <ModelGuid>38233b24-5e82-4199-a0b9-04255b07df21</ModelGuid>
        private const int hWnd_Form_Abort = hWnd_User_Defined + 90;
        /// <ModelGuid>0198d91d-46fc-47a4-a6b6-ee8605af6c5f</ModelGuid>
        private const int hWnd_Form_Closing = hWnd_User_Defined + 91;
        /// <ModelGuid>c25b3e71-5d37-4484-ba16-7261427dc907</ModelGuid>
        private const int hWnd_Form_ForceExit = hWnd_User_Defined + 92;
        /// <ModelGuid>08ccdd43-cb2c-41c3-b5e2-35eb98194905</ModelGuid>
        private const int hWnd_MessageLoad = hWnd_User_Defined + 101;
        /// <ModelGuid>1a37f513-253d-4063-ae68-0d4af6b4a509</ModelGuid>
        private const int hWnd_MessageSave = hWnd_User_Defined + 102;
        /// <ModelGuid>fee00e75-2e96-4cae-ae08-977039f4ed02</ModelGuid>
        private static IntPtr Default_wParam = IntPtr.Zero;
        /// <ModelGuid>b7d021cc-4aaa-43a8-ae46-002823317423</ModelGuid>
        private static IntPtr Default_lParam = IntPtr.Zero;
        /// <ModelGuid>9d8f8d01-586e-4019-aa6b-f63b4c6c5863</ModelGuid>
        private const string _ApplicationName = "Launcher.Loading";
        #endregion

        #region 成员变量
        /// <ModelGuid>ebc88b7a-6b95-4ec5-8ac1-fb88b0a1e8a2</ModelGuid>
        private static string _MessagePath;
        /// <ModelGuid>0d0fe7e0-b615-4b84-8ed9-e939784eeda9</ModelGuid>
        private static int _ProcessID = 0;
        #endregion

        #region 方法
        /// <summary>
        /// 绑定消息通讯目录
        /// </summary>
        /// <param name="tempPath"></param>
        /// <ModelGuid>c40d6125-8f8f-46b4-88fc-ad8af74e8252</ModelGuid>
        public static void Init(string tempPath)
        {
            //Default_wParam数据用于检查唯一性
            if (Default_wParam == IntPtr.Zero)
            {
                // The token is chosen once per process from 1000 to 9998 and sent as wParam with
                // every message; later Init calls keep it.
                Default_wParam = (IntPtr)new Random().Next(1000, 9999);
            }
            _MessagePath = tempPath;
            // Adds the trailing backslash so the folder name can be appended directly; e.g.
            // C:\Temp ends up as C:\Temp\Message\.
            if (!_MessagePath.EndsWith("\\"))
            {
                _MessagePath += "\\";
            }
            // If Init_hWnd throws here, _MessagePath is left without its Message\ part and the
            // folder is not created.
            _ProcessID = Init_hWnd();
            _MessagePath += "Message\\";
            if (!Directory.Exists(_MessagePath))
            {
                Directory.CreateDirectory(_MessagePath);
            }
        }

        /// <summary>
        /// 强制退出
        /// </summary>
        /// <ModelGuid>8276bf56-72e0-4803-980a-7ce9b01915fb</ModelGuid>
        public static void ForceExit()
        {
            // Passing true makes GethWnd return IntPtr.Zero instead of restarting a window that
            // has gone, and SendMessage to a zero handle does nothing.
            SendMessage(GethWnd(true), hWnd_Form_ForceExit, Default_wParam, Default_lParam);
        }

        /// <summary>
        /// 保存消息随机数
        /// </summary>
        /// <returns>消息随机数</returns>
        /// <ModelGuid>1036129a-5f31-4bf2-bb5d-7cb91ec9e65e</ModelGuid>
        public static int SaveMessage()
        {
            // The number, from 10000 to 19999, is sent in lParam and also returned, so the caller
            // can later hand it to LoadMessage.
            int _FileNumber = new Random().Next(10000, 20000);
            SendMessage(GethWnd(true), hWnd_MessageSave, Default_wParam, (IntPtr)_FileNumber);
            //发送强制退出，防止Message未收到信号
            SendMessage(GethWnd(true), hWnd_Form_ForceExit, Default_wParam, Default_lParam);
            // SendMessage waits until the window has handled each message; the extra one-second
            // pause gives the loading process time to act on the force-exit message before the
            // caller continues.
            System.Threading.Thread.Sleep(1000);
            return _FileNumber;
        }

        /// <summary>
        /// 加载消息随机数
        /// </summary>
        /// <param name="_FileNumber"></param>
        /// <ModelGuid>8ad51e7b-b08d-4c23-8a03-fd35b7ef8081</ModelGuid>
        public static void LoadMessage(int _FileNumber)
        {
            // Takes the number an earlier SaveMessage returned; as with the closing calls, a
            // loading process that has gone is not restarted.
            SendMessage(GethWnd(true), hWnd_MessageLoad, Default_wParam, (IntPtr)_FileNumber);
        } 
        #endregion

        #region 公共方法
        /// <summary>
        /// 关闭进度条窗口
        /// </summary>
        /// <param name="WaitingSecond">终止进行进度的时间，用于确保进度条被终止，防止进度条长时间不会被终止掉</param>
        /// <ModelGuid>8b4d924d-69bf-42b7-a28b-7fe4ecb7fb6d</ModelGuid>
        public static void Close(int WaitingSecond = 5)
        {
            // The waiting time in seconds travels in lParam, 5 by default.
            SendMessage(GethWnd(true), hWnd_Form_Closing, Default_wParam, (IntPtr)WaitingSecond);
        }

        /// <summary>
        /// 设置提示信息文本
        /// </summary>
        /// <ModelGuid>eae87b73-689a-44b2-87fd-87bc4aa8afd1</ModelGuid>
        public static void SetMessageValue(string value)
        {
            // Each text gets a random number from 10000 to 19999 as file name, e.g. 12345 writes
            // 12345.txt in the Message folder, and the same number goes in lParam so the window
            // can find the file; File.CreateText overwrites a file left under a repeated number.
            int fileNumber = new Random().Next(10000, 20000);
            string filepath = _MessagePath + fileNumber.ToString() + ".txt";
            using (StreamWriter sw = File.CreateText(filepath))
            {
                sw.Write(value);
                sw.Close();
            }
            IntPtr lParam = (IntPtr)fileNumber;
            // Unlike the closing calls, GethWnd() here starts the loading window again if it has
            // gone, so the text still arrives.
            SendMessage(GethWnd(), hWnd_ProcessText, Default_wParam, lParam);
        }

        /// <summary>
        /// 设置进度条的值,仅支持0到100的范围
        /// </summary>
        /// <ModelGuid>e3d72dbd-2b2c-431c-9c66-4dba1924df4d</ModelGuid>
        public static void SetProgress1Value(int value)
        {
            // The value is sent as it is in lParam; the 0 to 100 range is not checked here.
            SendMessage(GethWnd(), hWnd_Progress1Value, Default_wParam, (IntPtr)value);
        }
        /// <summary>
        /// 设置进度条的值,仅支持0到100的范围
        /// </summary>
        /// <ModelGuid>887fff24-ad1c-42fa-b237-e56f56a96ab2</ModelGuid>
        public static void SetProgress2Value(int value)
        {
            SendMessage(GethWnd(), hWnd_Progress2Value, Default_wParam, (IntPtr)value);
        }
        /// <summary>
        /// 设置进度条的进度最大值
        /// </summary>
        /// <ModelGuid>cceba5a2-e73f-4803-8822-310f5f88ebc9</ModelGuid>
        public static void SetProgress2Maximum(int value)
        {
            // Sets the maximum for the second bar, whose current value SetProgress2Value sends.
            SendMessage(GethWnd(), hWnd_Progress2Maximum, Default_wParam, (IntPtr)value);
        }

        /// <summary>
        /// 获取当前窗口句柄
        /// </summary>
        /// <returns></returns>
        /// <ModelGuid>6ccf8335-2f90-401d-8588-7ec00179048c</ModelGuid>
        public static IntPtr GethWnd(bool isClosing = false)
        {
            try
            {
                Process process;
                try
                {
                    // GetProcessById throws when no process has the remembered ID, which is how an
                    // exited loading window is noticed.
                    process = Process.GetProcessById(_ProcessID);
                }
                catch
                {
                    // Closing calls give up with IntPtr.Zero rather than starting a new window
                    // only to close it.
                    if (isClosing)
                    {
                        return IntPtr.Zero;
                    }
                    //浏览器程序重新启动的时候防止进出输出错误
                    _ProcessID = Init_hWnd();
                    process = Process.GetProcessById(_ProcessID);
                }
                // MainWindowHandle stays IntPtr.Zero until the process shows its main window; the
                // short sleep in Init_hWnd gives a new process time for that.
                return process.MainWindowHandle;
            }
            catch (Exception ex)
            {
                if (!isClosing)
                {
                    // Only non-closing calls show an error box, e.g. when Launcher.Loading.exe can
                    // neither be found nor started.
                    MessageBox.Show(ex.Message, "提示信息异常");
                }
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// 获取是否已经启动的加载器
        /// </summary>
        /// <ModelGuid>f206e93b-245e-4d54-9388-244ae0b27aa6</ModelGuid>
        private static Int32 Init_hWnd()
        {
            Process[] all = Process.GetProcesses();
            foreach (Process item in all)
            {
                // Matches by process name without extension, so any running instance is reused and
                // the first match wins.
                if (item.ProcessName == _ApplicationName)
                {
                    return item.Id;
                }
            }
            string fileName = "Launcher.Loading.exe";
            string temp = AppDomain.CurrentDomain.BaseDirectory;

            // Looks first in this program's base folder and then in its Bin subfolder;
            // BaseDirectory ends with a backslash, so plain concatenation gives a valid path.
            if (!File.Exists(temp + fileName))
            {
                temp += "Bin\\";
            }

            if (!File.Exists(temp + fileName))
            {
                throw new Exception(fileName + "不存在！");
            }
            Process process = Process.Start(temp + fileName);
            // The 200 ms pause gives the new process a moment to create its window before the
            // first message is sent.
            System.Threading.Thread.Sleep(200);
            return process.Id;
        }
        #endregion

        #region  消息互操作
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <ModelGuid>e10e078f-61fb-439d-8103-ba4cae828a60</ModelGuid>
        [DllImport("User32.dll")]
        private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        #endregion
    }
}
