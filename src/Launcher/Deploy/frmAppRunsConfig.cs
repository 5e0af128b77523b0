/*
 * Lets a user edit the AppRuns Config.ini as raw text: loading the form reads the whole file into
 * the text box, Save writes the box back over the file unchanged, and Close shuts the form.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace SuperMap.RealEstate.Launcher.Deploy
{
    public partial class frmAppRunsConfig : Form
    {
        public frmAppRunsConfig()
        {
            InitializeComponent();
        }

        /// <summary>
        /// AppRuns的配置文件，与frmMain生成和读取的文件相同
        /// </summary>
        private string ConfigFile
        {
            // Plain concatenation, so the base directory must end in a separator.
            get { return AppDomain.CurrentDomain.BaseDirectory + "AppRuns\\Config.ini"; }
        }

        private void frmAppRunsConfig_Load(object sender, EventArgs e)
        {
            textBoxConfig.Text = File.ReadAllText(ConfigFile);
        }

        private void buttonSave_Click(object sender, EventArgs e)
        {
            File.WriteAllText(ConfigFile, textBoxConfig.Text);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
