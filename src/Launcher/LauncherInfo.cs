/*
 * Turns a protocol URL handed to the launcher into launch settings and then starts the target
 * program with them. The constructor checks the prefix, splits the rest on '/', decrypts each
 * segment with ToDecrypt and, unless the type is Install, splits the fifth segment on '|' into a
 * user name and workflow IDs; an empty input only records Error instead of throwing. FileName is
 * not set by the constructor and must be assigned before ProcessStart, which passes either the raw
 * Arguments for an install or a quoted list of labelled values with Arguments re-encrypted.
 * ProcessRestart relaunches with the original URL.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace SuperMap.RealEstate.Launcher
{
    /// <summary>
    /// 加载项信息
    /// </summary>
    /// <ModelGuid>b9c627ac-dc50-4243-9007-6fb6be7196ff</ModelGuid>
    public class LauncherInfo
    {
        /// <summary>
        /// 原始URL
        /// </summary>
        /// <ModelGuid>ab61a717-083f-4df9-921a-354d68a3f4a5</ModelGuid>
        public string SourceArguments
        { get; set; }

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <ModelGuid>1f428b35-ae3d-4ef8-87b7-95e2e12fd398</ModelGuid>
        public LauncherInfo(string value)
        {
            HashDictionary = new Dictionary<string, string>();
            SourceArguments = value;

            // A null or empty value means the program was opened without a URL: Error is set and
            // every parsed property stays null, so callers check Error before using them.
            if (string.IsNullOrEmpty(value))
            {
                Error = new Exception("未初始化，你可能视图直接打开程序！");
                return;
            }
            string protocolPrefix = "galdenix://";
            if (!value.StartsWith(protocolPrefix))
            {
                // Unlike the empty case, a wrong prefix throws; StartsWith(string) compares
                // case-sensitively using the current culture.
                throw new Exception("必须以" + protocolPrefix + "开头！");
            }
            string splitvalue = value.Substring(protocolPrefix.Length);
            // Segments are type, host, app name, arguments and a fifth block; the type is plain
            // text and the other four are hex strings from ToEncrypt, whose digits never include
            // '/', so the split cannot cut inside them. Fewer than five segments makes the
            // indexing below throw.
            string[] str = splitvalue.Split('/');
            Type = str[0];
            HostUrl = str[1].ToDecrypt();
            AppName = str[2].ToDecrypt();
            Arguments = str[3].ToDecrypt();
            //安装程序
            if (Type.Equals("Install", StringComparison.CurrentCultureIgnoreCase))
            {
                // For installs the fifth segment is the group name and no user fields are read, so
                // UserName and the IDs stay null.
                GroupName = str[4].ToDecrypt();
                return;
            }
            //正常启动的程序
            string userInfo = str[4].ToDecrypt();
            // The decrypted block holds five '|'-separated values in fixed order: user name,
            // passport, module, project instance and current activity instance, e.g. u|p|m|i|a;
            // fewer than five makes the indexing throw.
            string[] strs = userInfo.Split('|');
            UserName = strs[0];
            PassportGuid =  strs[1];
            Module_ID = strs[2];
            ProInst_ID = strs[3];
            NowActInst_ID = strs[4];
        }
        /// <summary>
        /// 组件名称
        /// </summary>
        /// <ModelGuid>0f103dd1-0cb3-4ed4-922e-8a63b86013d1</ModelGuid>
        public string GroupName
        { get; set; }
        /// <summary>
        /// 启动类型
        /// </summary>
        /// <ModelGuid>8ab8a56f-9d02-41eb-b05e-11d2e5426681</ModelGuid>
        public string Type
        { get; set; }
        /// <summary>
        /// 服务器地址
        /// </summary>
        /// <ModelGuid>a1cf94b2-cb8c-4339-9866-9e03b93c7a47</ModelGuid>
        public string HostUrl
        { get; set; }
        /// <summary>
        /// 应用名
        /// </summary>
        /// <ModelGuid>d7b42e90-2c9f-4cab-892c-79319ea0fb90</ModelGuid>
        public string AppName
        { get; set; }
        /// <summary>
        /// 参数列表
        /// </summary>
        /// <ModelGuid>dbc3b9d6-29f5-4eb3-9194-9d440aed8edb</ModelGuid>
        public string Arguments
        { get; set; }
        /// <summary>
        /// 相除掉Sass的参数列表
        /// </summary>
        /// <ModelGuid>1252dc0d-98d7-48e8-8656-62740fd9f525</ModelGuid>
        public Dictionary<string, string> HashDictionary
        {get;set;}
        /// <summary>
        /// 用户名
        /// </summary>
        /// <ModelGuid>fbf6efae-0c5b-4fd0-8956-d05f47178907</ModelGuid>
        public string UserName
        { get; set; }
        /// <summary>
        /// Session
        /// </summary>
        /// <ModelGuid>84b30227-2b8e-41dd-84c8-089631a5ee29</ModelGuid>
        public string PassportGuid
        { get; set; }
        /// <summary>
        /// 启动的模块ID
        /// </summary>
        /// <ModelGuid>694a1bd0-84b9-4878-9267-8b1dd91b9ba8</ModelGuid>
        public string Module_ID
        { get; set; }
        /// <summary>
        /// 启动的项目ID
        /// </summary>
        /// <ModelGuid>421e3f9e-23dc-4aba-8a71-6f992725ba27</ModelGuid>
        public string ProInst_ID
        { get; set; }
        /// <summary>
        /// 启动的活动ID
        /// </summary>
        /// <ModelGuid>a0696fdc-9d6b-4dd5-aa08-13a11dc60939</ModelGuid>
        public string NowActInst_ID
        { get; set; }
        /// <summary>
        /// 执行的程序名称
        /// </summary>
        /// <ModelGuid>414ff837-bb1c-4972-abf0-9eba358ad7b9</ModelGuid>
        public string FileName
        { get; set; }
        /// <summary>
        /// 启动程序路径Name
        /// </summary>
        /// <ModelGuid>ee0818e9-55d0-44ca-8aad-06e59541141a</ModelGuid>
        public string PathName
        { get; set; }
        /// <summary>
        /// 错误返回信息
        /// </summary>
        /// <ModelGuid>d59aef75-251a-4789-bf89-dad942dfad9b</ModelGuid>
        public string ErrorMessage
        { get; set; }
        /// <summary>
        /// 错误
        /// </summary>
        /// <ModelGuid>70f3de63-0f97-4015-bfc8-2c4203877b40</ModelGuid>
        public Exception Error
        { get; set; }

        /// <summary>
        /// 启动程序
        /// </summary>
        /// <ModelGuid>d1009f43-d17e-4a08-bcd8-f156c38e8ae3</ModelGuid>
        public void ProcessStart()
        {
            //安装
            if (Type.Equals("Install", StringComparison.CurrentCultureIgnoreCase))
            {
                // Install passes the decrypted Arguments unchanged, so that text must already be a
                // valid command line.
                LaunchHelper.Start(FileName, Arguments);
                return;
            }
            // Arguments travels re-encrypted as hex; every value carries a label such as
            // PassportGuid: and is quoted only if it contains whitespace or quotes, so
            // LaunchHelper.Start's space join keeps each as one argument, and a null ID still
            // arrives as a bare label like Module_ID:.
            LaunchHelper.Start(FileName, QuoteArgument(HostUrl), QuoteArgument("Arguments:" + Arguments.ToEncrypt()),
            QuoteArgument("PassportGuid:" + PassportGuid), QuoteArgument("UserName:" + UserName), QuoteArgument("Module_ID:" + Module_ID), QuoteArgument("ProInst_ID:" + ProInst_ID), QuoteArgument("NowActInst_ID:" + NowActInst_ID));
        }

        /// <summary>
        /// 按命令行规则为单个参数加引号，使其作为一个完整参数传递
        /// </summary>
        private static string QuoteArgument(string value)
        {
            // Null, empty and values with no space, tab, newline, vertical tab or quote come back
            // unchanged.
            if (string.IsNullOrEmpty(value) || value.IndexOfAny(new[] { ' ', '\t', '\n', '\v', '"' }) < 0)
            {
                return value;
            }
            StringBuilder sb = new StringBuilder();
            sb.Append('"');
            // Follows the Windows command-line parsing rule that backslashes are literal unless
            // they precede a quote: each pass counts a run of backslashes and then writes them
            // according to what follows.
            for (int i = 0; ; i++)
            {
                int backslashes = 0;
                while (i < value.Length && value[i] == '\\')
                {
                    i++;
                    backslashes++;
                }
                if (i == value.Length)
                {
                    // Trailing backslashes are doubled because the closing quote comes right after
                    // them; e.g. a b\ becomes "a b\\", which the child reads back as a b\.
                    sb.Append('\\', backslashes * 2);
                    break;
                }
                if (value[i] == '"')
                {
                    // Before an embedded quote the run is doubled and one more backslash escapes
                    // the quote itself; e.g. x"y becomes "x\"y".
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                }
                else
                {
                    // Backslashes not followed by a quote are copied unchanged, e.g. C:\a b
                    // becomes "C:\a b".
                    sb.Append('\\', backslashes);
                    sb.Append(value[i]);
                }
            }
            sb.Append('"');
            return sb.ToString();
        }

        /// <summary>
        /// 重新启动自身程序
        /// </summary>
        /// <ModelGuid>b1489149-81ac-4481-8fca-03d85df72cf4</ModelGuid>
        public void ProcessRestart()
        {
            // The original URL is quoted as one argument, so the restarted launcher receives it
            // whole and can parse it again.
            LaunchHelper.Start("Launcher.exe", QuoteArgument(SourceArguments));
        }
    }
}
