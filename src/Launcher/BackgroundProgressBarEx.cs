/*
 * Holds a settable progress value and an abort event; callers set Progress1Value and call
 * OnProgressBarAbort to notify subscribers, and subclasses can override that method.
 */
using System;
using System.ComponentModel;

namespace SuperMap.RealEstate.Launcher
{
    /// <summary>
    /// 带进度条的后台执行服务基类
    /// </summary>
    public class BackgroundProgressBarEx : Component
    {
        /// <summary>
        /// 进度条的值，范围0到100
        /// </summary>
        public int Progress1Value
        { get; set; }

        /// <summary>
        /// 进度条被终止时发生
        /// </summary>
        public event EventHandler ProgressBarAbort;

        /// <summary>
        /// 终止进度条，引发ProgressBarAbort事件
        /// </summary>
        public virtual void OnProgressBarAbort(EventArgs e)
        {
            // With no subscribers the null-conditional call does nothing; otherwise each handler
            // gets this component as sender.
            ProgressBarAbort?.Invoke(this, e);
        }
    }
}
