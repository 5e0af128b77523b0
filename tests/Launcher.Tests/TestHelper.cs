using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SuperMap.RealEstate.Launcher;
using Xunit;

// The Deploy tests share folders under the base directory and a static Compress7z path.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Launcher.Tests
{
    /// <summary>
    /// What the tests need to drive the forms as the program does, under dotnet test on Mono.
    /// </summary>
    internal static class TestHelper
    {
        /// <summary>
        /// The test output folder, which the code reaches as AppDomain.CurrentDomain.BaseDirectory.
        /// The test host's domain gives it without the trailing separator that a program's domain
        /// has and that the code appends to; the tests give it back.
        /// </summary>
        public static string AppPath
        {
            get
            {
                var setup = (AppDomainSetup)typeof(AppDomain)
                    .GetProperty("SetupInformationNoCopy", BindingFlags.NonPublic | BindingFlags.Instance)
                    .GetValue(AppDomain.CurrentDomain);
                if (!setup.ApplicationBase.EndsWith("/")) setup.ApplicationBase += "/";
                return setup.ApplicationBase;
            }
        }

        /// <summary>
        /// Compress7z finds 7z.exe under Application.StartupPath, which under dotnet test is the
        /// SDK's test host folder: the path from there to a folder of the test output.
        /// </summary>
        public static string SevenZipPath(string folder)
        {
            var startup = new Uri(Application.StartupPath + "/");
            return Uri.UnescapeDataString(startup.MakeRelativeUri(new Uri(AppPath + folder)).ToString());
        }

        public static object Call(object target, string method, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Runs action while a timer closes each modal box it opens, and returns their texts: a
        /// message box's message, another form's title. onDialog sees a form before it is closed.
        /// </summary>
        public static List<string> CloseDialogs(Action action, Action<Form> onDialog = null)
        {
            var texts = new List<string>();
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (var form in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (!form.Modal) continue;
                        var message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                        texts.Add(message != null ? (string)message.GetValue(form) : form.Text);
                        if (onDialog != null) onDialog(form);
                        form.Close();
                    }
                };
                timer.Start();
                action();
            }
            return texts;
        }
    }
}
