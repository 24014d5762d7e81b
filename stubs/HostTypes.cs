// Stands in for the host program (a meteorological workstation) that loads this module:
// only the host's types that the module and the stand-in's start use.
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;

namespace renvofen.micaps3
{
    /// <summary>A message from a module to the host, e.g. "DataReady" with a file name.</summary>
    public delegate void UIMessage(string type, object param);

    /// <summary>A module that tells the host whether it reads a file; each answer is "yes" or "no".</summary>
    public abstract class TestFormatClass
    {
        protected string deployPath;
        protected string registeredName;

        public string RegisteredName
        {
            get { return registeredName; }
        }

        public event UIMessage createdMessages;

        public abstract string TestFormatByFileName(string fileName);
        public abstract string TestFormatByXmlFlag(string xmlFlag);
        public abstract string TestFormatByHeader(string header);
    }

    /// <summary>A module that puts its own menu and tools into the host's window.</summary>
    public interface IUserMessageHandler
    {
        string RegisteredName { get; }
        bool CreateUIMessage { get; }
        event UIMessage createdMessages;
        void InitializedUI(C_Map map0, Panel viewArea, MenuStrip ms, ToolStrip ts, ref ArrayList userAddedTool);
        void Resize(int width, int height);
    }

    /// <summary>The host's shared state.</summary>
    public static class GlobalRes
    {
        /// <summary>The host's log; null means no log.</summary>
        public static TextWriter micapsLog;
        /// <summary>The module that owns the host's tool bar.</summary>
        public static string currentToolBarRegisterModualName;
        /// <summary>The host keeps it equal to its view area's height.</summary>
        public static int viewAreaHeight;
        /// <summary>True turns message boxes off.</summary>
        public static bool noMessageBox;

        /// <summary>Splits a header line into its whitespace-separated tokens.</summary>
        public static string[] ToStringArray(string line)
        {
            return line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        }
    }

    /// <summary>The host's map, drawn by its renderer, which is not rebuilt here: empty.</summary>
    public class C_Map
    {
    }
}
