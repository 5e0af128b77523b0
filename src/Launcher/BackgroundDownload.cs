/*
 * Downloads one file at a time through a single WebClient and shows progress on the inherited
 * progress bar: WebClient's percentage goes into Progress1Value, and completion is re-raised as
 * DownloadFileCompleted together with the saved file name. DownloadFileAsync starts the transfer,
 * and WaitingForDownloadFileAsyncCompleted keeps the UI message loop running until the client is
 * no longer busy. Aborting the progress bar or disposing the object cancels any transfer still
 * running. The WebClient is shared by every member and released in Dispose, so all other calls
 * belong before Dispose.
 */
using System;
using System.Net;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

namespace SuperMap.RealEstate.Launcher
{
    /// <summary>
    /// 进度条的后台执行下载服务
    /// </summary>
    /// <ModelGuid>7191de71-8d69-4b1e-9155-bf5fab543b96</ModelGuid>
    public class BackgroundDownload : BackgroundProgressBarEx
    {
        /// <ModelGuid>ffe05a2b-f644-4d91-9028-569ab20fe2ae</ModelGuid>
        private WebClient _WebClient = null;

        /// <ModelGuid>d84a1e88-255f-4316-bd57-2c68e981ba66</ModelGuid>
        public BackgroundDownload()
        {
            _WebClient = new WebClient();
            _WebClient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(WebClient_DownloadProgressChanged);
            // Subscribers get this object as sender rather than the WebClient; the
            // null-conditional call skips raising when nobody has subscribed, and the event fires
            // for success, error and cancellation alike.
            _WebClient.DownloadFileCompleted += (sender, e) => DownloadFileCompleted?.Invoke(this, new DownloadCopletedEventArgs(e));
        }

        /// <summary>
        /// 文件下载完成、出错或被终止时发生
        /// </summary>
        public event EventHandler<DownloadCopletedEventArgs> DownloadFileCompleted;

        /// <ModelGuid>d8957b57-8448-4071-9ae3-121fc6244fe4</ModelGuid>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // WebClient raises this through the synchronization context captured when the download
            // started, so a download begun on the UI thread updates the bar on that thread.
            Progress1Value = e.ProgressPercentage;
        }

        /// <summary>
        /// 对象繁忙的时候设置成 true，空闲的时候设置成 false。
        /// </summary>
        /// <ModelGuid>aa316441-191f-458c-83dc-6fa46f614ab4</ModelGuid>
        public virtual bool IsBusy
        {
            get { return _WebClient.IsBusy; }
        }

        /// <summary>
        /// 异步下载文件，目标目录不存在时先创建
        /// </summary>
        /// <ModelGuid>660e41c0-58fd-4580-8b85-a3ae3b13fdfe</ModelGuid>
        public void DownloadFileAsync(string url, string fileName)
        {
            string folder = Path.GetDirectoryName(fileName);
            // A bare file name has no folder part, and goes to the current directory.
            if (folder != "" && !Directory.Exists(folder))
            {
                Directory.CreateDirectory(folder);
            }
            // The file name is also passed as the user token, which is how
            // DownloadCopletedEventArgs later recovers FileName from UserState; WebClient rejects
            // a second download while IsBusy is true, so callers check IsBusy first.
            _WebClient.DownloadFileAsync(new Uri(url), fileName, fileName);
        }

        /// <summary>
        /// 等待文件下载完成，WebClient繁忙期间持续处理界面消息，保证后续代码正常使用
        /// </summary>
        /// <ModelGuid>d1a454a7-0859-4b51-85ae-cd61c96c56e3</ModelGuid>
        public virtual void WaitingForDownloadFileAsyncCompleted()
        {
            // The one-second pause comes before the busy check; DoEvents keeps the form painting
            // and lets the progress and completion handlers run, and the loop ends once WebClient
            // clears IsBusy.
            Thread.Sleep(1000);
            while (IsBusy)
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// 终止异步下载文件的位置
        /// </summary>
        /// <ModelGuid>97db8e53-ca62-40b5-a2ad-5ae9a4b91120</ModelGuid>
        public override void OnProgressBarAbort(EventArgs e)
        {
            // Cancelling comes before the base handling so the transfer stops whatever the base
            // class then does; a cancelled download still raises DownloadFileCompleted with
            // Cancelled set on Source.
            CancelAsyncWebClient();
            base.OnProgressBarAbort(e);
        }

        /// <summary>
        /// 释放进度条资源或者关闭进度条资源
        /// </summary>
        /// <param name="disposing"></param>
        /// <ModelGuid>05a1acad-316a-463b-bfe9-b5a5b08fdeab</ModelGuid>
        protected override void Dispose(bool disposing)
        {
            // Cancels first, then disposes, and nulls the field so a second Dispose call skips
            // this block.
            if (disposing && (_WebClient != null))
            {
                CancelAsyncWebClient();
                _WebClient.Dispose();
                _WebClient = null;
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 终止异步下载文件的位置
        /// </summary>
        /// <ModelGuid>ab24ce72-4f1f-45c9-8b25-2e520a737994</ModelGuid>
        public void CancelAsyncWebClient()
        {
            // CancelAsync is only issued while a transfer is running, so calling this when idle
            // does nothing.
            if (_WebClient.IsBusy)
            {
                _WebClient.CancelAsync();
            }
        }
    }

    /// <summary>
    /// 下载完成的事件参数类
    /// </summary>
    /// <ModelGuid>08274fc2-a2f0-4cb0-9f6c-93bdfb2afe0c</ModelGuid>
    public class DownloadCopletedEventArgs : EventArgs
    {
        /// <ModelGuid>9a93a5b3-2f79-4ee7-8f6c-077ca01527f9</ModelGuid>
        public DownloadCopletedEventArgs(AsyncCompletedEventArgs e)
        {
            // UserState is the file name that DownloadFileAsync passed as the token, so FileName
            // is the local path the download was written to.
            FileName = e.UserState.ToString();
            Source = e;
        }

        /// <summary>
        /// 数据的原始值
        /// </summary>
        /// <ModelGuid>f6261f4b-8842-464b-8665-dc87ef398826</ModelGuid>
        public AsyncCompletedEventArgs Source { get; internal set; }

        /// <summary>
        /// 已经下载保存的文件名
        /// </summary>
        /// <ModelGuid>13165034-409f-4472-9ae5-9af26dfae51d</ModelGuid>
        public string FileName
        { get; set; }
    }
}
