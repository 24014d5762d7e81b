/*
 * Lets the user pick a radar station and a PUP product number, then finds that product's files in
 * per-station folders under the data directory named in iniFile. A station button or the combo box
 * sets the shared static mode (issingle) and station (radStation). A product label then lists that
 * station's matching files, newest first, and fills arrFile with the newest file of the station
 * and, in multi-station mode, of each visible and ticked neighbour. A double-clicked row replaces
 * arrFile with that one file. arrFile and pupFleName are static, so every panel instance and the
 * host read and overwrite the same values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    /// <summary>
    /// 雷达资料检索面板：选择雷达站与产品，找出交给主程序的 PUP 产品文件。
    /// </summary>
    public class RadPUPTestDisplay : Form
    {
        /// <summary>
        /// Static and shared: RadStationSet and the host read and write the same settings through
        /// this object, at a path under the application base.
        /// </summary>
        public static IniFile iniFile = new IniFile(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\modual\\radarpup\\radarpup.ini");
        /// <summary>True: single-station mode on radStation; false: the preferred radar and its neighbours.</summary>
        public static bool issingle;
        /// <summary>
        /// Until a station is chosen this is "", so product_Click searches the data folder itself
        /// rather than a station folder.
        /// </summary>
        public static string radStation = "";
        /// <summary>The first file of arrFile, or "" when none was found.</summary>
        public static string pupFleName = "";
        /// <summary>The files that btn_clicked hands to the host.</summary>
        public static ArrayList arrFile = new ArrayList();

        public LinkLabel linkLabel1 = new LinkLabel(), linkLabel2 = new LinkLabel(), linkLabel3 = new LinkLabel(),
            linkLabel4 = new LinkLabel(), linkLabel5 = new LinkLabel(), linkLabel6 = new LinkLabel(),
            linkLabel7 = new LinkLabel(), linkLabel8 = new LinkLabel(), linkLabel9 = new LinkLabel(),
            linkLabel10 = new LinkLabel(), linkLabel11 = new LinkLabel(), linkLabel12 = new LinkLabel(),
            linkLabel15 = new LinkLabel(), linkLabel16 = new LinkLabel(), linkLabel17 = new LinkLabel(),
            linkLabel18 = new LinkLabel(), linkLabel19 = new LinkLabel(), linkLabel20 = new LinkLabel(),
            linkLabel21 = new LinkLabel(), linkLabel22 = new LinkLabel(), linkLabel23 = new LinkLabel(),
            linkLabel24 = new LinkLabel(), linkLabel26 = new LinkLabel(), linkLabel27 = new LinkLabel(),
            linkLabel28 = new LinkLabel(), linkLabel29 = new LinkLabel(), linkLabel30 = new LinkLabel(),
            linkLabel31 = new LinkLabel();
        public ListView listView1 = new ListView();
        /// <summary>button1: the preferred radar, multi-station; button13: the preferred radar, single station; button14-21: neighbours 1-8.</summary>
        public Button button1 = new Button(), button13 = new Button(), button14 = new Button(), button15 = new Button(),
            button16 = new Button(), button17 = new Button(), button18 = new Button(), button19 = new Button(),
            button20 = new Button(), button21 = new Button();
        /// <summary>nCheckBox N: neighbour N is included in multi-station mode.</summary>
        public CheckBox nCheckBox1 = new CheckBox(), nCheckBox2 = new CheckBox(), nCheckBox3 = new CheckBox(),
            nCheckBox4 = new CheckBox(), nCheckBox5 = new CheckBox(), nCheckBox6 = new CheckBox(),
            nCheckBox7 = new CheckBox(), nCheckBox8 = new CheckBox();
        /// <summary>The other stations of radStation.txt.</summary>
        public ComboBox comboBox1 = new ComboBox();

        /// <summary>
        /// All ten buttons share station_Click and MarkChosen, which colours the chosen one.
        /// </summary>
        Button[] stationButtons;
        /// <summary>
        /// Paired by index with neighbourChecks, so button14 goes with nCheckBox1 and button21 with
        /// nCheckBox8; product_Click depends on this pairing.
        /// </summary>
        Button[] neighbourButtons;
        CheckBox[] neighbourChecks;

        public RadPUPTestDisplay()
        {
            Text = "雷达资料检索";
            ClientSize = new Size(960, 150);
            listView1.View = View.Details;
            listView1.FullRowSelect = true;
            listView1.Dock = DockStyle.Right;
            listView1.Width = 300;
            listView1.DoubleClick += new EventHandler(listView1_DoubleClick);
            FlowLayoutPanel flow = new FlowLayoutPanel();
            flow.Dock = DockStyle.Fill;
            Controls.Add(flow);
            Controls.Add(listView1);

            stationButtons = new Button[] { button1, button13, button14, button15, button16, button17, button18, button19, button20, button21 };
            neighbourButtons = new Button[] { button14, button15, button16, button17, button18, button19, button20, button21 };
            neighbourChecks = new CheckBox[] { nCheckBox1, nCheckBox2, nCheckBox3, nCheckBox4, nCheckBox5, nCheckBox6, nCheckBox7, nCheckBox8 };
            foreach (Button button in stationButtons)
            {
                button.AutoSize = true;
                button.Click += new EventHandler(station_Click);
                flow.Controls.Add(button);
                // Gives -1 for button1 and button13, so only neighbour buttons get their check box
                // placed right after them.
                int neighbour = Array.IndexOf(neighbourButtons, button);
                if (neighbour >= 0)
                {
                    neighbourChecks[neighbour].AutoSize = true;
                    flow.Controls.Add(neighbourChecks[neighbour]);
                }
            }
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.SelectedIndexChanged += new EventHandler(comboBox1_SelectedIndexChanged);
            flow.Controls.Add(comboBox1);
            // The flow break starts the product labels on a new row.
            flow.SetFlowBreak(comboBox1, true);

            // Each label shows a product's short name and its two-digit product number.
            LinkLabel[] products = { linkLabel1, linkLabel2, linkLabel3, linkLabel4, linkLabel5, linkLabel6, linkLabel7,
                linkLabel8, linkLabel9, linkLabel10, linkLabel11, linkLabel12, linkLabel15, linkLabel16, linkLabel17,
                linkLabel18, linkLabel19, linkLabel20, linkLabel21, linkLabel22, linkLabel23, linkLabel24, linkLabel26,
                linkLabel27, linkLabel28, linkLabel29, linkLabel30, linkLabel31 };
            // Paired by position with products, so both arrays must keep the same length and
            // order. product_Click reads the last two characters as the product number, so every
            // name must end in two digits.
            string[] names = { "R 19", "R 20", "V 25", "V 26", "V 27", "SW 28", "SW 30", "CR 35", "CR 36", "CR 37",
                "CR 38", "ET 41", "VWP 48", "RCS 50", "VCS 51", "SRR 55", "SRM 56", "VIL 57", "STI 58", "HI 59",
                "M 60", "TVS 61", "SS 62", "LRA 63", "LRM 65", "OHP 78", "THP 79", "STP 80" };
            for (int i = 0; i < products.Length; i++)
            {
                products[i].Text = names[i];
                products[i].AutoSize = true;
                products[i].Click += new EventHandler(product_Click);
                flow.Controls.Add(products[i]);
            }
        }

        /// <summary>
        /// Lists the product's files of radStation, newest first, and puts into arrFile the newest
        /// file of radStation and, in multi-station mode, of each neighbour shown and ticked.
        /// </summary>
        void product_Click(object sender, EventArgs e)
        {
            // "VWP 48" gives "48" and "R 19" gives "19".
            string product = ((LinkLabel)sender).Text.Substring(((LinkLabel)sender).Text.Length - 2);
            // Both are cleared first, so a product with no files leaves an empty list, an empty
            // arrFile and pupFleName "".
            listView1.Items.Clear();
            arrFile.Clear();
            // The ini value is relative to the application base; with the default "" the base
            // folder itself is used.
            string data = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase, iniFile.ReadString("数据目录", "数据目录", ""));
            List<string> files = ProductFiles(Path.Combine(data, radStation), product);
            foreach (string file in files)
            {
                // ProductFiles has already required five dot-separated parts. The row shows parts
                // 0, 1, 2 and 4 and leaves out the product number, which every row shares.
                string[] part = Path.GetFileName(file).Split('.');
                ListViewItem row = new ListViewItem(new string[] { part[0], part[1], part[2], part[4] });
                row.Tag = file;
                listView1.Items.Add(row);
            }
            // Only the newest file of radStation goes to arrFile; the older ones are reachable
            // only by double-clicking a row.
            if (files.Count > 0)
                arrFile.Add(files[0]);
            // In single-station mode no neighbour is added. Hidden buttons are skipped even when
            // their box is ticked. Worked case: with nCheckBox1 cleared, "V 27" gives 北京's 130000
            // file and 石家庄's 140000 file but nothing from 天津.
            for (int i = 0; i < neighbourButtons.Length; i++)
                if (!issingle && neighbourButtons[i].Visible && neighbourChecks[i].Checked)
                {
                    files = ProductFiles(Path.Combine(data, neighbourButtons[i].Text), product);
                    if (files.Count > 0)
                        arrFile.Add(files[0]);
                }
            pupFleName = arrFile.Count > 0 ? (string)arrFile[0] : "";
        }

        /// <summary>The files of the product in a station's folder, named date.time.elevation.product.resolution, newest first.</summary>
        static List<string> ProductFiles(string folder, string product)
        {
            List<string> files = new List<string>();
            // A missing folder gives an empty list rather than an exception.
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder))
                {
                    string[] part = Path.GetFileName(file).Split('.');
                    // Files whose names do not split into exactly five parts, or that hold another
                    // product, are ignored.
                    if (part.Length == 5 && part[3] == product)
                        files.Add(file);
                }
            // Names begin with date then time, so an ascending sort reversed puts the newest
            // first: 20100815.130000… comes before 20100815.120000….
            files.Sort();
            files.Reverse();
            return files;
        }

        void listView1_DoubleClick(object sender, EventArgs e)
        {
            // A double click with nothing selected leaves arrFile and pupFleName as they were.
            if (listView1.SelectedItems.Count == 0)
                return;
            // Tag holds the full path stored by product_Click.
            pupFleName = (string)listView1.SelectedItems[0].Tag;
            arrFile.Clear();
            arrFile.Add(pupFleName);
        }

        /// <summary>button1 chooses multi-station mode on the preferred radar; the others, single-station mode on their station.</summary>
        void station_Click(object sender, EventArgs e)
        {
            Button chosen = (Button)sender;
            // Every button except button1 puts the panel in single-station mode.
            issingle = chosen != button1;
            // button1 and button13 end with "(多站)" or "(单站)" after the station's name.
            radStation = chosen == button1 || chosen == button13 ? chosen.Text.Substring(0, chosen.Text.Length - 4) : chosen.Text;
            MarkChosen(chosen);
        }

        void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Clearing the list also changes the index, to -1; that picks no station.
            if (comboBox1.SelectedIndex < 0)
                return;
            issingle = true;
            radStation = comboBox1.Text;
            // No button is passed, so all station buttons turn blue.
            MarkChosen(null);
        }

        void MarkChosen(Button chosen)
        {
            foreach (Button button in stationButtons)
                button.ForeColor = button == chosen ? Color.Red : Color.Blue;
        }
    }
}
