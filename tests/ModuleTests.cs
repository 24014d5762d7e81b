/*
 * xUnit tests that drive the radar module through one host window and shared static state, so they
 * run one at a time. The static constructor creates empty PUP files in per-station folders under
 * pupdata. Settings writes the ini values that the panels read, and OpenPanel and OpenSettings
 * reopen a panel so it picks them up. Raise fires a control's protected event method by
 * reflection. The sent list records every message the module raises, so each test can compare
 * which files were handed on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using renvofen.micaps3;
using Xunit;

// The module keeps its panels and settings in static fields: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ModuleTests
{
    // One module in one host window for all tests, as the host joins it.
    static readonly RadarPupTestFormat module = new RadarPupTestFormat();
    static readonly Host host = new Host(module);
    /// <summary>
    /// Each entry is the message type and the file name only, such as "DataReady
    /// 20100815.130000.00.19.230".
    /// </summary>
    static readonly List<string> sent = new List<string>();
    /// <summary>
    /// Settings stores the relative name "pupdata", which the retrieval panel joins to the
    /// application base.
    /// </summary>
    static readonly string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pupdata");

    static ModuleTests()
    {
        // Stops the refusal in NineNeighboursAreRefused from waiting on a message box.
        GlobalRes.noMessageBox = true;
        host.Show();
        module.createdMessages += delegate (string type, object param) { sent.Add(type + " " + Path.GetFileName((string)param)); };
        // 北京 has two product-19 files, so the newest, 130000, must win. 天津 and 石家庄 give the
        // neighbours one file each per product.
        foreach (string file in new[] { "北京/20100815.120000.00.19.230", "北京/20100815.130000.00.19.230", "北京/20100815.130000.00.27.230",
            "天津/20100815.110000.00.19.230", "天津/20100815.110000.00.27.230", "石家庄/20100815.100000.00.19.230",
            "石家庄/20100815.140000.00.27.230" })
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(data, file)));
            // The contents are empty because ProductFiles looks only at names.
            File.WriteAllText(Path.Combine(data, file), "");
        }
    }

    /// <summary>
    /// The count is written apart from the names, so tests can ask for fewer buttons than names, or
    /// for a count above eight.
    /// </summary>
    static void Settings(string preferred, int count, params string[] neighbours)
    {
        RadPUPTestDisplay.iniFile.WriteString("数据目录", "数据目录", "pupdata");
        RadPUPTestDisplay.iniFile.WriteString("首选雷达", "首选雷达", preferred);
        for (int n = 1; n <= 8; n++)
            RadPUPTestDisplay.iniFile.WriteString("临近雷达", "临近雷达" + n, n <= neighbours.Length ? neighbours[n - 1] : "");
        RadPUPTestDisplay.iniFile.WriteString("被选临近雷达数", "被选数", count.ToString());
    }

    /// <summary>
    /// The last tool-strip item toggles the retrieval panel.
    /// </summary>
    static ToolStripItem ToolButton { get { return host.toolStrip.Items[host.toolStrip.Items.Count - 1]; } }
    /// <summary>
    /// Item 0 of the first menu toggles the retrieval panel; item 1 toggles the settings panel.
    /// </summary>
    static ToolStripItem MenuItem(int index) { return ((ToolStripMenuItem)host.menuStrip.Items[0]).DropDownItems[index]; }

    /// <summary>Closes the retrieval panel if it is open, then opens it with the tool button.</summary>
    static RadPUPTestDisplay OpenPanel()
    {
        // An open panel is closed first, so the next click reopens it with the settings just
        // written.
        if (!RadarPupTestFormat.RadPUPPanel.IsDisposed && RadarPupTestFormat.RadPUPPanel.Visible)
            ToolButton.PerformClick();
        ToolButton.PerformClick();
        // Messages raised while opening are dropped, so each test counts only what its own clicks
        // send.
        sent.Clear();
        return RadarPupTestFormat.RadPUPPanel;
    }

    static void Raise(Control control, string handler)
    {
        // Calling OnClick or OnDoubleClick raises the event as a user action would, without the
        // window needing focus.
        control.GetType().GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void FileFormatAnswers()
    {
        string dir = Path.Combine(data, "format");
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "radar.bin"), new byte[] { 0x00, 0x2A, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 });
        File.WriteAllBytes(Path.Combine(dir, "other.bin"), new byte[] { 0x00, 0x58, 0, 1, 0, 0, 0, 0, 0, 0, 0, 0 });
        // A name in the date.time.elevation.product.resolution form answers "yes" even though no
        // such file exists in that folder.
        Assert.Equal("yes", module.TestFormatByFileName(Path.Combine(dir, "20100815.120000.00.19.230")));
        Assert.Equal("yes", module.TestFormatByFileName(Path.Combine(dir, "radar.bin")));
        // The two files differ only in their second byte; one answers "yes" and the other "no".
        Assert.Equal("no", module.TestFormatByFileName(Path.Combine(dir, "other.bin")));
        Assert.Equal("no", module.TestFormatByFileName(Path.Combine(dir, "missing.bin")));
        Assert.Equal("no", module.TestFormatByFileName("ab"));
        // The flag check is case-sensitive.
        Assert.Equal("yes", module.TestFormatByXmlFlag("RENVOFEN_MICAPS3_PUPRADAR"));
        Assert.Equal("no", module.TestFormatByXmlFlag("renvofen_micaps3_pupradar"));

        Settings("北京", 2, "天津", "石家庄");
        RadarPupTestFormat.RadPUPPanel.Visible = false;
        // The matching header shows the panel but still answers "no".
        Assert.Equal("no", module.TestFormatByHeader("diamond 83 雷达PUP产品"));
        Assert.True(RadarPupTestFormat.RadPUPPanel.Visible);
        Assert.Equal("no", module.TestFormatByHeader("diamond 4 地面填图"));

        // The matched header binds no second handler to the panel it shows.
        TextWriter log = GlobalRes.micapsLog;
        StringWriter clicks = new StringWriter();
        GlobalRes.micapsLog = clicks;
        Raise(RadarPupTestFormat.RadPUPPanel.linkLabel1, "OnClick");
        GlobalRes.micapsLog = log;
        // Exactly one log line means one click handler, so showing the panel did not bind a second
        // one.
        Assert.Single(clicks.ToString().Split('\n'), line => line.StartsWith("LOG_RADAR-PUP_文件数"));
    }

    [Fact]
    public void MenuAndToolButtonOpenAndClosePanels()
    {
        Settings("北京", 2, "天津", "石家庄");
        RadPUPTestDisplay panel = OpenPanel();
        Assert.True(panel.Visible);
        Assert.Equal("关闭资料检索", MenuItem(0).Text);
        MenuItem(0).PerformClick();
        Assert.False(panel.Visible);
        Assert.Equal("雷达资料检索", MenuItem(0).Text);
        MenuItem(0).PerformClick();
        Assert.True(panel.Visible);

        host.Height += 40;
        // After the host grows, the panel is placed again 24 pixels above the bottom of the view
        // area.
        Assert.Equal(host.viewArea.Height - panel.Height - 24, panel.Top);

        panel.Dispose();
        MenuItem(0).PerformClick();
        // A disposed panel is replaced by a new one inside the view area.
        Assert.Same(host.viewArea, RadarPupTestFormat.RadPUPPanel.Parent);

        // The settings panel's state is not known at this point, so the test checks that each
        // click flips it.
        bool settingsOpen = RadarPupTestFormat.RadSearchPanel.Visible;
        MenuItem(1).PerformClick();
        Assert.Equal(!settingsOpen, RadarPupTestFormat.RadSearchPanel.Visible);
        MenuItem(1).PerformClick();
        Assert.Equal(settingsOpen, RadarPupTestFormat.RadSearchPanel.Visible);
    }

    [Fact]
    public void ProductLabelSendsTheNewestFileOfEachStation()
    {
        Settings("北京", 2, "天津", "石家庄");
        RadPUPTestDisplay panel = OpenPanel();
        Raise(panel.linkLabel1, "OnClick");
        // In multi-station order: 北京's newest product-19 file, then 天津's, then 石家庄's.
        Assert.Equal(new[] { "DataReady 20100815.130000.00.19.230", "DataReady 20100815.110000.00.19.230", "DataReady 20100815.100000.00.19.230" }, sent);
        // List rows come newest first; column 1 is the time part.
        Assert.Equal(new[] { "130000", "120000" }, new[] { panel.listView1.Items[0].SubItems[1].Text, panel.listView1.Items[1].SubItems[1].Text });

        sent.Clear();
        panel.nCheckBox1.Checked = false;
        Raise(panel.linkLabel5, "OnClick");
        Assert.Equal(new[] { "DataReady 20100815.130000.00.27.230", "DataReady 20100815.140000.00.27.230" }, sent);

        sent.Clear();
        // button15 is neighbour 2, 石家庄, so only its file is sent.
        Raise(panel.button15, "OnClick");
        Raise(panel.linkLabel1, "OnClick");
        Assert.Equal(new[] { "DataReady 20100815.100000.00.19.230" }, sent);

        sent.Clear();
        // linkLabel10 is "CR 37", for which no files exist, so nothing is sent.
        Raise(panel.linkLabel10, "OnClick");
        Assert.Empty(sent);

        panel.Dispose();
        panel = OpenPanel();
        Raise(panel.linkLabel1, "OnClick");
        // A new panel sends three files again even though button15 left issingle true.
        Assert.Equal(3, sent.Count);
    }

    [Fact]
    public void DoubleClickedRowSendsItsFile()
    {
        Settings("北京", 2, "天津", "石家庄");
        RadPUPTestDisplay panel = OpenPanel();
        Raise(panel.button13, "OnClick");
        Raise(panel.linkLabel1, "OnClick");
        sent.Clear();
        // In 北京's list, row 1 is the older 120000 file.
        panel.listView1.Items[1].Selected = true;
        Raise(panel.listView1, "OnDoubleClick");
        Assert.Equal(new[] { "DataReady 20100815.120000.00.19.230" }, sent);
    }

    [Fact]
    public void ReadIntGivesTheDefaultForAMissingKeyOrNoNumber()
    {
        Assert.Equal(7, RadPUPTestDisplay.iniFile.ReadInt("测试", "没有的键", 7));
        RadPUPTestDisplay.iniFile.WriteString("测试", "数", "abc");
        Assert.Equal(7, RadPUPTestDisplay.iniFile.ReadInt("测试", "数", 7));
        RadPUPTestDisplay.iniFile.WriteString("测试", "数", "5");
        Assert.Equal(5, RadPUPTestDisplay.iniFile.ReadInt("测试", "数", 7));
    }

    [Fact]
    public void NeighbourButtonsAndTheOtherStations()
    {
        Settings("北京", 3, "天津", "石家庄", "太原", "济南");
        RadPUPTestDisplay panel = OpenPanel();
        // A count of 3 shows three neighbour buttons although four names are stored.
        Assert.Equal(new[] { true, true, true, false }, new[] { panel.button14.Visible, panel.button15.Visible, panel.button16.Visible, panel.button17.Visible });
        Assert.Equal(new object[] { "济南", "郑州", "沈阳", "呼和浩特", "大连", "青岛", "秦皇岛" }, panel.comboBox1.Items.Cast<object>());

        panel.comboBox1.SelectedItem = "郑州";
        // Choosing a station from the combo box switches to single-station mode.
        Assert.True(RadPUPTestDisplay.issingle);
        Assert.Equal("郑州", RadPUPTestDisplay.radStation);

        Settings("北京", 9, "天津", "石家庄", "太原", "济南");
        panel = OpenPanel();
        // A count above eight shows no neighbour button at all.
        Assert.False(panel.button14.Visible || panel.button15.Visible || panel.button21.Visible);
    }

    static RadStationSet OpenSettings()
    {
        if (RadarPupTestFormat.RadSearchPanel.Visible)
            MenuItem(1).PerformClick();
        MenuItem(1).PerformClick();
        return RadarPupTestFormat.RadSearchPanel;
    }

    [Fact]
    public void StationSettingsAreSavedForTheRetrievalPanel()
    {
        Settings("北京", 2, "天津", "石家庄");
        // Close only hides the panel, so reopening returns the same undisposed instance.
        OpenSettings().Close();
        RadStationSet settings = OpenSettings();
        Assert.False(settings.IsDisposed);
        Assert.Equal("北京", settings.comboBox1.Text);
        Assert.Equal(new object[] { "天津", "石家庄" }, settings.checkedListBox1.CheckedItems.Cast<object>());

        settings.comboBox1.SelectedItem = "太原";
        settings.checkedListBox1.SetItemChecked(2, false);
        settings.checkedListBox1.SetItemChecked(5, true);
        Raise(settings.button1, "OnClick");
        Assert.False(settings.Visible);

        RadPUPTestDisplay panel = OpenPanel();
        // The saved preferred radar appears on button13 with the single-station suffix.
        Assert.Equal("太原(单站)", panel.button13.Text);
        Assert.Equal(new[] { "天津", "郑州" }, new[] { panel.button14.Text, panel.button15.Text });
        // The count of two saved neighbours shows two buttons, in radStation.txt order.
        Assert.Equal(new[] { true, true, false }, new[] { panel.button14.Visible, panel.button15.Visible, panel.button16.Visible });
    }

    [Fact]
    public void NineNeighboursAreRefused()
    {
        Settings("北京", 2, "天津", "石家庄");
        string ini = AppDomain.CurrentDomain.BaseDirectory + "/modual/radarpup/radarpup.ini";
        string saved = File.ReadAllText(ini);
        RadStationSet settings = OpenSettings();
        for (int i = 0; i < 9; i++)
            settings.checkedListBox1.SetItemChecked(i, true);
        Raise(settings.button1, "OnClick");
        Assert.True(settings.Visible);
        // The refused save leaves the ini file byte for byte unchanged.
        Assert.Equal(saved, File.ReadAllText(ini));
    }
}
