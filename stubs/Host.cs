// Stands in for the host program (a meteorological workstation) that loads this module:
// its main window with a menu strip, a tool strip and a view area, and its start.
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    public class Host : Form
    {
        public MenuStrip menuStrip = new MenuStrip();
        public ToolStrip toolStrip = new ToolStrip();
        public Panel viewArea = new Panel();
        public ArrayList userAddedTool = new ArrayList();
        Label message = new Label();

        /// <summary>Joins the module to the window as the host does.</summary>
        public Host(IUserMessageHandler module)
        {
            Text = "Host";
            Size = new System.Drawing.Size(1000, 700);
            viewArea.Dock = DockStyle.Fill;
            message.Dock = DockStyle.Bottom;
            Controls.Add(viewArea);
            Controls.Add(message);
            Controls.Add(toolStrip);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;
            GlobalRes.micapsLog = Console.Out;
            GlobalRes.viewAreaHeight = viewArea.Height;
            if (module.CreateUIMessage)
                module.createdMessages += delegate (string type, object param)
                {
                    // Drawing the product is the renderer's part, which is not rebuilt.
                    Console.WriteLine(type + " " + param);
                    message.Text = type + " " + param;
                };
            module.InitializedUI(new C_Map(), viewArea, menuStrip, toolStrip, ref userAddedTool);
            viewArea.Resize += delegate
            {
                GlobalRes.viewAreaHeight = viewArea.Height;
                module.Resize(viewArea.Width, viewArea.Height);
            };
        }

        /// <summary>Asks the module about a file, as the host does when it opens one.</summary>
        public static void Open(TestFormatClass format, string path)
        {
            string header = "";
            if (File.Exists(path))
                using (StreamReader reader = new StreamReader(path))
                    header = reader.ReadLine() ?? "";
            Console.WriteLine(path);
            Console.WriteLine("TestFormatByFileName: " + format.TestFormatByFileName(path));
            Console.WriteLine("TestFormatByHeader: " + format.TestFormatByHeader(header));
            Match flag = Regex.Match(header, "fileFormat=\"?([^\\s,>\"]+)");
            if (flag.Success)
                Console.WriteLine("TestFormatByXmlFlag: " + format.TestFormatByXmlFlag(flag.Groups[1].Value));
        }

        [STAThread]
        static void Main(string[] args)
        {
            // The module is found beside the host by name, as the host loads its plug-ins.
            object module = Activator.CreateInstance(Type.GetType("renvofen.micaps3.RadarPupTestFormat, RadarPUP", true));
            Host host = new Host((IUserMessageHandler)module);
            foreach (string path in args)
                Open((TestFormatClass)module, path);
            Application.Run(host);
        }
    }
}
