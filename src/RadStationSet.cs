/*
 * Edits the station settings that RadPUPTestDisplay reads: one preferred radar and at most eight
 * neighbours, chosen from the lines of radStation.txt. initation fills both lists and ticks the
 * current choices, so it must run before the panel is shown. button1 writes the choices back to
 * RadPUPTestDisplay.iniFile and hides the panel. Closing the panel also only hides it, so the same
 * instance is reused.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    /// <summary>
    /// 雷达站设置面板：首选雷达与至多 8 个临近雷达，写入 RadPUPTestDisplay.iniFile。
    /// </summary>
    public class RadStationSet : Form
    {
        /// <summary>The preferred radar.</summary>
        public ComboBox comboBox1 = new ComboBox();
        /// <summary>The neighbour radars, in the order of radStation.txt.</summary>
        public CheckedListBox checkedListBox1 = new CheckedListBox();
        /// <summary>Saves the choices.</summary>
        public Button button1 = new Button();

        public RadStationSet()
        {
            Text = "雷达站设置";
            ClientSize = new Size(240, 300);
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Dock = DockStyle.Top;
            checkedListBox1.CheckOnClick = true;
            checkedListBox1.Dock = DockStyle.Fill;
            button1.Text = "保存";
            button1.Dock = DockStyle.Bottom;
            button1.Click += new EventHandler(button1_Click);
            // The close box only hides the panel, so 雷达站设置 can show it again.
            FormClosing += delegate (object sender, FormClosingEventArgs e)
            {
                // Only a close started by the user is turned into hiding; other close reasons let
                // the form close.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    Visible = false;
                }
            };
            Controls.Add(checkedListBox1);
            Controls.Add(comboBox1);
            Controls.Add(button1);
        }

        /// <summary>Lists the stations of radStation.txt and shows the settings that the file holds now.</summary>
        public void initation()
        {
            // Clearing first lets initation run again without listing stations twice.
            comboBox1.Items.Clear();
            checkedListBox1.Items.Clear();
            // The file is read in the system's default code page; if the file is absent,
            // ReadAllLines throws and initation stops.
            string[] lines = File.ReadAllLines(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\modual\\radarpup\\radStation.txt", Encoding.Default);
            // The first line is a heading; blank lines are no stations.
            for (int i = 1; i < lines.Length; i++)
                if (lines[i] != "")
                {
                    comboBox1.Items.Add(lines[i]);
                    checkedListBox1.Items.Add(lines[i]);
                }
            comboBox1.SelectedItem = RadPUPTestDisplay.iniFile.ReadString("首选雷达", "首选雷达", "");
            // A missing or non-numeric count gives 0, so nothing is ticked. Counts above 8 read
            // only the first eight keys.
            int count = RadPUPTestDisplay.iniFile.ReadInt("被选临近雷达数", "被选数", 0);
            for (int n = 1; n <= count && n <= 8; n++)
            {
                // A name not in the list, such as the "" of an empty key, gives -1 and is skipped.
                int index = checkedListBox1.Items.IndexOf(RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达" + n, ""));
                if (index >= 0)
                    checkedListBox1.SetItemChecked(index, true);
            }
        }

        void button1_Click(object sender, EventArgs e)
        {
            // With more than eight ticked, nothing is written and the panel stays open.
            if (checkedListBox1.CheckedItems.Count > 8)
            {
                if (!GlobalRes.noMessageBox)
                    MessageBox.Show("临近雷达最多选 8 个");
                return;
            }
            RadPUPTestDisplay.iniFile.WriteString("首选雷达", "首选雷达", comboBox1.Text);
            // All eight keys are always written, with "" for unused slots, so a shorter choice
            // leaves no old neighbour behind. CheckedItems follows list order, so neighbours are
            // saved in radStation.txt order rather than in the order they were ticked.
            for (int n = 1; n <= 8; n++)
                RadPUPTestDisplay.iniFile.WriteString("临近雷达", "临近雷达" + n, n <= checkedListBox1.CheckedItems.Count ? checkedListBox1.CheckedItems[n - 1].ToString() : "");
            RadPUPTestDisplay.iniFile.WriteString("被选临近雷达数", "被选数", checkedListBox1.CheckedItems.Count.ToString());
            Visible = false;
        }
    }
}
