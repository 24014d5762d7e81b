/*
 * Adds a radar PUP product browser to the host application. InitializedUI builds the browsing and
 * station-setting panels, adds a menu and a toolbar button, and wires the panel's link labels and
 * list view to btn_clicked. The menu item, the toolbar button and a matching TestFormatByHeader
 * call can each show the browsing panel, refill it through RadPUPPanelInitationSet and record this
 * module as owner of the toolbar in GlobalRes; hiding the panel from the menu or toolbar hands the
 * toolbar back to the main module. btn_clicked takes the file list gathered by RadPUPTestDisplay
 * and raises one DataReady message per entry through the createdMessages event. The panels live in
 * static fields shared by every instance, and InitializedUI must run before the menu, toolbar or
 * Resize handlers, which read them without null checks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using System.Collections;
using System.IO;
using renvofen.micaps3;

namespace renvofen.micaps3
{
    /// <summary>
    /// RadarPupTestFormat 的摘要说明。
    /// </summary>
    public class RadarPupTestFormat: TestFormatClass, IUserMessageHandler
	{ 
        /// <summary>
        /// Holds the last non-empty file name taken from RadPUPTestDisplay.arrFile in btn_clicked;
        /// FireUIMessage sends it. It keeps its value between clicks.
        /// </summary>
        string pupFileName = "";
        /// <summary>
        /// Static, so every instance of this class shares this menu item and toolbar button; both
        /// menuItem2_Click and ButtonClicked rewrite item2's text to match the panel's visibility.
        /// </summary>
        public static ToolStripMenuItem item2 = new ToolStripMenuItem();
        private ToolStripMenuItem item1 = new ToolStripMenuItem();         
        public static ToolStripButton wpToolStripButton = new ToolStripButton();
        /// <summary>
        /// Static, so a replacement panel created by testFormIsDisposed or TestFormatByHeader is
        /// seen by every instance and by any other code reading these fields.
        /// </summary>
        public static RadPUPTestDisplay RadPUPPanel;
        public static RadStationSet RadSearchPanel;
        /// <summary>
        /// Top edge chosen so the panel's bottom sits 24 pixels above the view area's bottom: a
        /// 600-pixel view and a 200-pixel panel give 600 - 200 - 24 = 376.
        /// </summary>
        private int localHight;
         ToolStripMenuItem item3 = new ToolStripMenuItem();
         ToolStripSeparator toolStripSeparator = new ToolStripSeparator(); 
         public Panel viewA;
    	/// <summary>
    	/// registeredName is the same string TestFormatByXmlFlag accepts and the show handlers
    	/// write to GlobalRes.currentToolBarRegisterModualName; deployPath is the modual\radarpup
    	/// folder under the application base, which also holds the radStation.txt read in
    	/// RadPUPPanelInitationSet.
    	/// </summary>
    	public RadarPupTestFormat() :base ()
		{             
            deployPath = AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\modual\\radarpup";
            registeredName = "RENVOFEN_MICAPS3_PUPRADAR";           
            createUIMessage = true;
            
		}

        /// <summary>
        /// Backing delegate for createdMessages; it stays null until a handler is added, which
        /// FireUIMessage checks before invoking it.
        /// </summary>
        UIMessage uiMessageHandler;
        public bool createUIMessage;

        /// <summary>
        /// Hides the base class member with new and stores subscribers in uiMessageHandler, so only
        /// FireUIMessage in this class raises it.
        /// </summary>
        new public event UIMessage createdMessages
        {
            add
            {
                uiMessageHandler += value;
            }
            remove
            {
                uiMessageHandler -= value;
            }
        }

        /// <summary>
        /// Both arguments are ignored: subscribers always receive the type "DataReady" with
        /// pupFileName as the parameter, so callers must set pupFileName first, as btn_clicked
        /// does.
        /// </summary>
        public void FireUIMessage(string type, object param)
        {                       
            if (GlobalRes.micapsLog != null)
                GlobalRes.micapsLog.WriteLine("LOG_RADAR_PUP_UI_" + pupFileName);
            if (uiMessageHandler != null)
                uiMessageHandler("DataReady", pupFileName);
            //调用回调函数
        
        }

        /// <summary>
        /// Read-only view of createUIMessage, which the constructor sets to true.
        /// </summary>
        public bool CreateUIMessage
        {
            get
            {
                return createUIMessage;
            }
        }


        protected C_Map map;
        public C_Map Map
        {
            get
            {
                return map;
            }
            set
            {
                map = value;
            }
        }
        /// <summary>
        /// Turns both panels into hidden child controls of viewArea (TopLevel false) instead of
        /// separate windows. Must run before any menu, toolbar or Resize call, since those
        /// dereference RadPUPPanel and viewA.
        /// </summary>
        public void InitializedUI(C_Map map0, Panel viewArea, MenuStrip ms, ToolStrip ts, ref ArrayList userAddedTool)
        {          
            viewA = viewArea;
            RadPUPPanel = new RadPUPTestDisplay();          
            RadSearchPanel = new RadStationSet();
            RadSearchPanel.TopLevel = false;
            RadSearchPanel.Parent = viewArea;
            // Uses the new panel's own height, so the panel has to exist first; the 24-pixel gap
            // matches Resize.
            localHight = viewArea.Height - RadPUPPanel.Height - 24;            
            RadPUPPanel.Location = new Point(0, localHight);
            RadSearchPanel.Location = new Point(100,120);
            
            RadPUPPanel.Visible = false;
            RadPUPPanel.BringToFront();
            RadPUPPanel.TopLevel = false;
            RadPUPPanel.Parent = viewArea;
            RadSearchPanel.Visible = false;           
            item2.Text = "雷达资料检索";
            item2.Click += new System.EventHandler(menuItem2_Click);
            item3.Text = "雷达站设置";
            item3.Click += new System.EventHandler(menuItem3_Click);
            item1.Text = "雷达PUP";
            // item1 is the top-level menu holding the browse and station-setting entries.
            item1.DropDownItems.AddRange(new ToolStripItem[] { item2, item3 });
            ms.Items.Add(item1);
            wpToolStripButton.Text = "雷达资料检索";
            wpToolStripButton.Click += new System.EventHandler(ButtonClicked);
            ts.Items.AddRange(new ToolStripItem[] { toolStripSeparator, wpToolStripButton });
            // The separator and button are also appended to the caller's userAddedTool list.
            userAddedTool.AddRange(new object[] { toolStripSeparator, wpToolStripButton });
            // Binding comes last, once RadPUPPanel exists.
            banDingClick();
        }
        /// <summary>
        /// Routes a click on each listed link label, and a double-click on listView1, to
        /// btn_clicked. Each call adds another handler to every control, so a second call on the
        /// same panel would make one click run btn_clicked twice; callers invoke it only for a
        /// newly created panel.
        /// </summary>
        private void banDingClick()
        {

            RadPUPPanel.linkLabel1.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel2.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel3.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel4.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel5.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel6.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel7.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel8.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel9.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel10.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel11.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel12.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel15.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel16.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel17.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel18.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel19.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel20.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel21.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel22.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel23.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel24.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.listView1.DoubleClick += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel26.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel27.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel28.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel29.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel30.Click += new System.EventHandler(btn_clicked);
            RadPUPPanel.linkLabel31.Click += new System.EventHandler(btn_clicked);

        }

        private void menuItem2_Click(object sender, System.EventArgs e)
        {
            // Replaces a disposed panel first so the toggle below never works on a disposed form.
            // This handler does not reposition, so a panel rebuilt here stays at (0,0).
            testFormIsDisposed();
            // Showing the panel makes this module own the toolbar; hiding it hands the toolbar
            // back to "RENVOFEN_MICAPS3_MAIN".
            RadPUPPanel.Visible = !RadPUPPanel.Visible;
            if (RadPUPPanel.Visible)
            {   RadPUPPanelInitationSet();
                RadPUPPanel.BringToFront();
                GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_PUPRADAR";
            }
            else
            {
                GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_MAIN";
            }
            // Menu text follows the visibility just set, offering to close while the panel is
            // open.
            if (RadPUPPanel.Visible)
                item2.Text = "关闭资料检索";
            else
                item2.Text = "雷达资料检索";
         
        }

        /// <summary>
        /// Rebuilds the panel's station buttons, list columns, check boxes and station combo box
        /// from RadPUPTestDisplay.iniFile and radStation.txt. It resets issingle to false and
        /// radStation to the preferred station each time, so every showing starts from the
        /// preferred station.
        /// </summary>
        private void RadPUPPanelInitationSet()
        {
            RadPUPTestDisplay.issingle = false;
            // button1 and button13 carry the preferred station name plus a four-character suffix,
            // "(多站)" or "(单站)"; button14 to button21 carry neighbour stations 1 to 8. A missing
            // key gives an empty name.
            RadPUPPanel.button1.Text = RadPUPTestDisplay.iniFile.ReadString("首选雷达", "首选雷达", "") + "(多站)";
            RadPUPPanel.button13.Text = RadPUPTestDisplay.iniFile.ReadString("首选雷达", "首选雷达", "") + "(单站)";
            RadPUPPanel.button14.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达1", "");
            RadPUPPanel.button15.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达2", "");
            RadPUPPanel.button16.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达3", "");
            RadPUPPanel.button17.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达4", "");
            RadPUPPanel.button18.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达5", "");
            RadPUPPanel.button19.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达6", "");
            RadPUPPanel.button20.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达7", "");
            RadPUPPanel.button21.Text = RadPUPTestDisplay.iniFile.ReadString("临近雷达", "临近雷达8", "");
            RadPUPPanel.button1.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button13.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button14.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button15.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button16.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button17.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button18.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button19.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button21.ForeColor = System.Drawing.Color.Blue;
            RadPUPPanel.button20.ForeColor = System.Drawing.Color.Blue;
            // Overrides the blue set just above, so button1 ends up red while the other buttons
            // stay blue.
            RadPUPPanel.button1.ForeColor = System.Drawing.Color.Red;
            // Strips the four-character "(单站)" suffix off again: "ABC(单站)" has 7 characters and
            // Substring(0, 3) gives "ABC"; with no preferred station the text is only the suffix
            // and the result is empty.
            RadPUPTestDisplay.radStation = RadPUPPanel.button13.Text.Substring(0, RadPUPPanel.button13.Text.Length - 4);
            // ListView.Clear removes columns as well as items, so the four columns are added
            // afresh each time and never pile up.
            RadPUPPanel.listView1.Clear();
            RadPUPPanel.listView1.Columns.Add("日期", 80, HorizontalAlignment.Left);
            RadPUPPanel.listView1.Columns.Add("时间", 80, HorizontalAlignment.Left);
            RadPUPPanel.listView1.Columns.Add("仰角", 40, HorizontalAlignment.Left);
            RadPUPPanel.listView1.Columns.Add("分辨率", 80, HorizontalAlignment.Center);
            // All eight check boxes start checked; their visibility is matched to the neighbour
            // buttons further down.
            RadPUPPanel.nCheckBox1.Checked = true;
           RadPUPPanel.nCheckBox2.Checked = true;
            RadPUPPanel.nCheckBox3.Checked = true;
           RadPUPPanel.nCheckBox4.Checked = true;
            RadPUPPanel.nCheckBox5.Checked = true;
            RadPUPPanel.nCheckBox6.Checked = true;
            RadPUPPanel.nCheckBox7.Checked = true;
            RadPUPPanel.nCheckBox8.Checked = true;
            // Every neighbour button is hidden first, so only the switch below turns any back on.
            RadPUPPanel.button14.Visible = false;
            RadPUPPanel.button15.Visible = false;
            RadPUPPanel.button16.Visible = false;
            RadPUPPanel.button17.Visible = false;
            RadPUPPanel.button18.Visible = false;
            RadPUPPanel.button19.Visible = false;
            RadPUPPanel.button21.Visible = false;
            RadPUPPanel.button20.Visible = false;
            int neighbourCount = 0;
            // Number of chosen neighbour stations; the switch shows the first N buttons in the
            // order button14 to button19, then button20, then button21. Values outside 1 to 8,
            // including the default 0, leave all of them hidden. Example: 3 shows button14,
            // button15 and button16.
            neighbourCount = RadPUPTestDisplay.iniFile.ReadInt("被选临近雷达数", "被选数", 0);
            switch (neighbourCount)
            {

                case 1:
                    RadPUPPanel.button14.Visible = true;
                    break;
                case 2:
                    RadPUPPanel.button14.Visible = true;
                    RadPUPPanel.button15.Visible = true;
                    break;
                case 3:
                    RadPUPPanel.button14.Visible = true;
                    RadPUPPanel.button15.Visible = true;
                    RadPUPPanel.button16.Visible = true;
                    break;
                case 4:
                    RadPUPPanel.button14.Visible = true;
                    RadPUPPanel.button15.Visible = true;
                    RadPUPPanel.button16.Visible = true;
                    RadPUPPanel.button17.Visible = true;
                    break;
                case 5:
                    RadPUPPanel.button14.Visible = true;
                    RadPUPPanel.button15.Visible = true;
                    RadPUPPanel.button16.Visible = true;
                    RadPUPPanel.button17.Visible = true;
                    RadPUPPanel.button18.Visible = true;
                    break;
                case 6:
                    RadPUPPanel.button14.Visible = true;
                    RadPUPPanel.button15.Visible = true;
                    RadPUPPanel.button16.Visible = true;
                    RadPUPPanel.button17.Visible = true;
                    RadPUPPanel.button18.Visible = true;
                    RadPUPPanel.button19.Visible = true;
                    break;
                case 7:
                    RadPUPPanel.button14.Visible = true;
                    RadPUPPanel.button15.Visible = true;
                    RadPUPPanel.button16.Visible = true;
                    RadPUPPanel.button17.Visible = true;
                    RadPUPPanel.button18.Visible = true;
                    RadPUPPanel.button19.Visible = true;
                    RadPUPPanel.button20.Visible = true;
                    break;
                case 8:
                    RadPUPPanel.button14.Visible = true;
                    RadPUPPanel.button15.Visible = true;
                    RadPUPPanel.button16.Visible = true;
                    RadPUPPanel.button17.Visible = true;
                    RadPUPPanel.button18.Visible = true;
                    RadPUPPanel.button19.Visible = true;
                    RadPUPPanel.button20.Visible = true;
                    RadPUPPanel.button21.Visible = true;
                    break;

            }
            // Each check box follows its button, nCheckBox1 with button14 through nCheckBox8 with
            // button21, so a count of 3 shows only the first three check boxes.
            RadPUPPanel.nCheckBox1.Visible = RadPUPPanel.button14.Visible;
            RadPUPPanel.nCheckBox2.Visible = RadPUPPanel.button15.Visible;
            RadPUPPanel.nCheckBox3.Visible = RadPUPPanel.button16.Visible;
            RadPUPPanel.nCheckBox4.Visible = RadPUPPanel.button17.Visible;
            RadPUPPanel.nCheckBox5.Visible = RadPUPPanel.button18.Visible;
            RadPUPPanel.nCheckBox6.Visible = RadPUPPanel.button19.Visible;
            RadPUPPanel.nCheckBox7.Visible = RadPUPPanel.button20.Visible;
            RadPUPPanel.nCheckBox8.Visible = RadPUPPanel.button21.Visible;
            RadPUPPanel.comboBox1.Items.Clear();
            // Read with the platform's default encoding. The first line is read and dropped before
            // the loop, so only the second and later lines become items, and empty lines are
            // skipped. A missing file throws out of this method and out of the show handlers that
            // call it, after they have already made the panel visible.
            StreamReader FileIN = new StreamReader(AppDomain.CurrentDomain.SetupInformation.ApplicationBase + "\\modual\\radarpup\\radStation.txt", Encoding.Default);
            string line = "";
            line = FileIN.ReadLine();
            while (FileIN.Peek() != -1)
            {

                line = FileIN.ReadLine();
                if (line != "" && line != null)
                    RadPUPPanel.comboBox1.Items.Add(line);

            }
            FileIN.Close();
            // Removes the preferred station and each visible neighbour from the combo box, leaving
            // only stations not already on a button. Remove does nothing when the name is not in
            // the list.
            RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button13.Text.Substring(0, RadPUPPanel.button13.Text.Length - 4));
            if (RadPUPPanel.button14.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button14.Text);
            if (RadPUPPanel.button15.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button15.Text);
            if (RadPUPPanel.button16.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button16.Text);
            if (RadPUPPanel.button17.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button17.Text);
            if (RadPUPPanel.button18.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button18.Text);
            if (RadPUPPanel.button19.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button19.Text);
            if (RadPUPPanel.button20.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button20.Text);
            if (RadPUPPanel.button21.Visible)
                RadPUPPanel.comboBox1.Items.Remove(RadPUPPanel.button21.Text);
        }
        /// <summary>
        /// Toggles the station-setting panel, but calls initation and claims the toolbar for this
        /// module on every click, including the one that hides it; it never hands the toolbar back.
        /// </summary>
        private void menuItem3_Click(object sender, System.EventArgs e)
        {
            RadSearchPanel.Visible = !RadSearchPanel.Visible;
            RadSearchPanel.BringToFront();
            RadSearchPanel.initation();
            GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_PUPRADAR";
        }



        /// <summary>
        /// Re-anchors the browsing panel from viewA's current height with the same 24-pixel gap as
        /// InitializedUI: a 500-pixel view and a 200-pixel panel put its top at 276.
        /// </summary>
        public void Resize(int width, int height)
        {

            RadPUPPanel.Location = new Point(0, viewA.Height - RadPUPPanel.Height-24);

            RadPUPPanel.AutoSize = false;
        }



        /// <summary>
        /// Toolbar counterpart of menuItem2_Click. On showing, it places the panel from
        /// GlobalRes.viewAreaHeight rather than viewA.Height, so it also moves a panel that
        /// testFormIsDisposed rebuilt at (0,0).
        /// </summary>
        public void ButtonClicked(object sender, System.EventArgs e)
        {
            testFormIsDisposed();
            // The parent is set again on every click, as testFormIsDisposed does for a new panel.
            RadPUPPanel.TopLevel = false;
            RadPUPPanel.Parent = viewA;          
            RadPUPPanel.Visible = !RadPUPPanel.Visible;
                
            if (RadPUPPanel.Visible)
            {
                RadPUPPanelInitationSet();
                RadPUPPanel.Location = new Point(0, GlobalRes.viewAreaHeight - RadPUPPanel.Height - 24);
                RadPUPPanel.BringToFront();
                GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_PUPRADAR";
            }
            else
            {
                GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_MAIN";
            }
            if (RadPUPPanel.Visible)
                item2.Text = "关闭资料检索";
            else
                item2.Text = "雷达资料检索";
               
        }

        /// <summary>
        /// Replaces a disposed browsing panel with a new hidden child of viewA at (0,0) and rebinds
        /// its link labels, since the new controls start with no handlers; a live panel is left
        /// alone. RadPUPPanel is read without a null check, so InitializedUI must have created it.
        /// </summary>
        private void testFormIsDisposed()
        {
            if (RadPUPPanel.IsDisposed)
            {
                RadPUPPanel = new RadPUPTestDisplay();
                RadPUPPanel.TopLevel = false;
                RadPUPPanel.Parent = viewA;
                RadPUPPanel.Location = new Point(0, 0);
                RadPUPPanel.Visible = false;
                RadPUPPanel.BringToFront();
                banDingClick();

            }
        }

        public void MapMessageHandler(C_Map map0, int mouseId, int actionId, int KEYStatus, Point scrPos, PointF lonlat, ArrayList objectsOnGraphic)
        {
           
        }
        /// <summary>
        /// Passes the files chosen in RadPUPTestDisplay to subscribers. An empty pupFleName stops
        /// here with a log line and, unless GlobalRes.noMessageBox is set, a message box; otherwise
        /// each entry of arrFile raises one DataReady message.
        /// </summary>
        public void btn_clicked(object sender, System.EventArgs e)
        {
            if (RadPUPTestDisplay.pupFleName == "")
            {

                if (!GlobalRes.noMessageBox)
                    MessageBox.Show("LOG_RADAR-PUP_没有资料- 文件不存在" + RadPUPTestDisplay.pupFleName);
                if (GlobalRes.micapsLog != null)
                    GlobalRes.micapsLog.WriteLine("LOG_RADAR-PUP_没有资料- 文件不存在" + RadPUPTestDisplay.pupFleName);
                return;
            }
            if (GlobalRes.micapsLog != null)
                GlobalRes.micapsLog.WriteLine("LOG_RADAR-PUP_文件数" + RadPUPTestDisplay.arrFile.Count);
            // An empty entry leaves pupFileName unchanged but still fires, so the previous name is
            // sent again: {"a", "", "b"} sends "a", "a", "b". An empty first entry resends the
            // name left from an earlier click.
            foreach (string str in RadPUPTestDisplay.arrFile)
            {
                if (GlobalRes.micapsLog != null)
                    GlobalRes.micapsLog.WriteLine("LOG_RADAR-PUP_文件-" + str);
                if (str != "")
                    pupFileName = str;
               
                this.FireUIMessage("hi", "hi");
                
            }
            
            // Clearing the shared list keeps the next click from sending the same files again; the
            // cursor is set back to the default and the panel is shown and raised even if it had
            // been hidden.
            RadPUPTestDisplay.arrFile.Clear();
            System.Windows.Forms.Cursor.Current = Cursors.Default;
            RadPUPPanel.Visible = true;
            RadPUPPanel.BringToFront();

        }
        /// <summary>
        /// 通过测试数据格式是否是雷达文件 主要用于加载非*.000类型雷达数据文件时使用
        /// </summary>
        /// <param name="filename">待检测的文件名（全路径）</param>
        /// <returns>"yes"or"no"</returns>
        public  override string TestFormatByFileName(string filename)
        {
            string name;
            string[] nameParts;
            if (filename.Length > 2)
            {
                // 通过文件名判断*****************************************************

                //分解文件名取得文件的名称
                name = filename.Substring(filename.LastIndexOf('\\') + 1, filename.Length - filename.LastIndexOf('\\') - 1);
                
                //返回数据的文件名
                nameParts = name.Split(new char[] { '.' });
                // The name after the last backslash (the whole string if there is none) is split
                // on dots; it matches with at least five parts, a six-character second part, a '0'
                // in the third and a two-character fourth part, e.g. "a.b12345.c0.de.f". Otherwise
                // the file's header is examined.
                if (nameParts.Length > 4 && nameParts[1].Length == 6 && nameParts[3].Length == 2 && nameParts[2].IndexOf('0') != -1)
                {
                    if (GlobalRes.micapsLog != null)
                        GlobalRes.micapsLog.WriteLine("LOG_88_雷达PUP产品格式检查_1");
                    return "yes";
                    
                }
                else
                {
              try
                    {
                        // Opened read-only with read sharing. Any failure, such as a file that
                        // cannot be opened or one shorter than the 12 bytes read below, ends in
                        // the catch and yields "no".
                        using (System.IO.BinaryReader br = new BinaryReader(System.IO.File.Open(filename, System.IO.FileMode.Open, FileAccess.Read, System.IO.FileShare.Read)))
                        {
                        short headLen; short headVerNum;
                        int YMD, DayCount; TimeSpan t;

                        // 通过读取文件给属性赋值**********************************************
                        //读取数据信息
                        headLen = br.ReadInt16();
                        // BinaryReader reads little-endian, so the two bytes are swapped to read
                        // the value big-endian: bytes 00 12 read as 0x1200 and become 0x0012 = 18.
                        headLen = (Int16)(((headLen & 0xff) << 8) + ((headLen & 0xff00) >> 8));
                        headVerNum = br.ReadInt16();
                        headVerNum = (Int16)(((headVerNum & 0xff) << 8) + ((headVerNum & 0xff00) >> 8));
                        YMD = br.ReadInt32();
                        YMD = (Int32)(((YMD & 0xff) << 24) + ((YMD & 0xff00) << 8) + ((YMD & 0xff0000) >> 8) + ((YMD & 0xff000000) >> 24));
                        DayCount = br.ReadInt32();
                        DayCount = (Int32)(((DayCount & 0xff) << 24) + ((DayCount & 0xff00) << 8) + ((DayCount & 0xff0000) >> 8) + ((DayCount & 0xff000000) >> 24));

                        // 判断文件是不是雷达数据文件
                        t = DateTime.Now - new DateTime(1970, 1, 1);
                        int GirDayCount = t.Days;
                        GirDayCount -= headVerNum;
                        // Only the header length decides the result: 18 to 87 inclusive gives
                        // "yes", so the 18 from the example passes and 88 does not.
                        if (headLen > 17 && headLen < 88)
                        {

                            if (GlobalRes.micapsLog != null)
                                GlobalRes.micapsLog.WriteLine("LOG_88_雷达PUP产品格式检查");
                            return "yes";
                        }
                        else
                        {
                          return "no";
                        }
                        }
                    }
                    catch
                    {
                        return "no";
                    }
                }
                
            }
            else
            {
                return "no";
            }


            
        }

        /// <summary>
        /// 通过xml标志判断数据格式。
        /// xml标志：“<micaps type=标识，说明数据类型  mapVersion=版本:当此版本与原来的不一致时，内部将修改原来的设置,fileFormat=TestFormatClass名称，当此名称的TestFormatClass已经存在，则简单替换其中的功能，>”
        /// </summary>
        public override string TestFormatByXmlFlag(string xmlFlag)
        {
          

            // Exact, case-sensitive match against the same name the constructor stores in
            // registeredName.
            if (xmlFlag == "RENVOFEN_MICAPS3_PUPRADAR")
            {
                return "yes";
            }
            else
            {
                return "no";
            }
        }

        public override string TestFormatByHeader(string header)
        {
            string[] tokens = GlobalRes.ToStringArray(header);
            // Fewer than two tokens, or a first token of "0", give "no" before tokens[1] is read.
            if (tokens.Length < 2)
            {
                return "no";
            }
            if (tokens[0] == "0")
            {
                return "no";
            }
            // A match needs the first token to equal "DIAMOND" in any case and the second to be
            // exactly "83". A match only opens the browsing panel; the method returns "no" on
            // every path.
            if ((tokens[0].Trim().ToUpper() == "DIAMOND") && (tokens[1].Trim() == "83"))
            {
                // The panel is rebuilt when it was never created here or has been disposed, before
                // it is positioned and filled. Only a rebuilt panel needs its link labels bound.
                bool rebuilt = RadPUPPanel == null || RadPUPPanel.IsDisposed;
                if (RadPUPPanel == null)
                    RadPUPPanel = new RadPUPTestDisplay();

                if (RadPUPPanel.IsDisposed)
                {
                    RadPUPPanel = new RadPUPTestDisplay();
               
              
                }
                // The panel is placed at the top-left of its container rather than at the bottom
                // anchor used by Resize and ButtonClicked, and is made visible before
                // RadPUPPanelInitationSet fills it.
                RadPUPPanel.Location = new Point(0, 0);
                RadPUPPanel.Visible = true;
                RadPUPPanelInitationSet();
                if (rebuilt)
                    banDingClick();
                RadPUPPanel.BringToFront();
                GlobalRes.currentToolBarRegisterModualName = "RENVOFEN_MICAPS3_PUPRADAR";
            }
            return "no";
        }
        /// <summary>
        /// Explicit interface implementation that forwards to the base class's RegisteredName.
        /// </summary>
        string IUserMessageHandler.RegisteredName
        {
            get
            {
                return base.RegisteredName;
            }
        }
    }

}
