// Stand-in for PowerPoint's object model (Microsoft.Office.Interop.PowerPoint and Microsoft.Office.Core,
// which are not served): the members the authorPOINT add-in and the example host call. The command
// bars keep their controls and raise Click as the host's do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Microsoft.Office.Core;

namespace Microsoft.Office.Interop.PowerPoint
{
    public enum PpSaveAsFileType { ppSaveAsDefault }

    /// <summary>The host: its version ("11.0", "16.0", ...), command bars and the open presentation.</summary>
    public class Application
    {
        public Application(string version, Presentation presentation)
        {
            Version = version;
            ActivePresentation = presentation;
            CommandBars = new CommandBars();
        }

        public string Version { get; private set; }
        public Presentation ActivePresentation { get; private set; }
        public CommandBars CommandBars { get; private set; }
    }

    /// <summary>A presentation opened from a file, or a new one (no path) when the file is null.</summary>
    public class Presentation
    {
        private byte[] content = new byte[0];

        public Presentation(string fileName)
        {
            Path = "";
            Name = "Presentation1";
            if (fileName != null)
            {
                content = File.ReadAllBytes(fileName);
                SetFile(fileName);
            }
        }

        public string Path { get; private set; }
        public string Name { get; private set; }

        public void SaveAs(string FileName, PpSaveAsFileType FileFormat, MsoTriState EmbedTrueTypeFonts)
        {
            File.WriteAllBytes(FileName, content);
            SetFile(FileName);
        }

        private void SetFile(string fileName)
        {
            fileName = System.IO.Path.GetFullPath(fileName);
            Path = System.IO.Path.GetDirectoryName(fileName);
            Name = System.IO.Path.GetFileName(fileName);
        }
    }
}

namespace Microsoft.Office.Core
{
    public enum MsoTriState { msoTriStateMixed }

    public enum MsoControlType { msoControlButton, msoControlPopup }

    public interface IRibbonExtensibility
    {
        string GetCustomUI(string RibbonID);
    }

    public interface IRibbonUI
    {
    }

    public interface IRibbonControl
    {
    }

    public delegate void _CommandBarButtonEvents_ClickEventHandler(CommandBarButton Ctrl, ref bool CancelDefault);

    /// <summary>The host's bars by name; the first is its menu bar.</summary>
    public class CommandBars : IEnumerable
    {
        private readonly List<CommandBar> bars = new List<CommandBar>();

        public CommandBars()
        {
            ActiveMenuBar = Add("Menu Bar");
            ActiveMenuBar.Visible = true;
        }

        public CommandBar ActiveMenuBar { get; private set; }

        public CommandBar this[string Index]
        {
            get
            {
                CommandBar bar = bars.Find(delegate (CommandBar each) { return each.Name == Index; });
                if (bar == null) throw new ArgumentException("No command bar named " + Index);
                return bar;
            }
        }

        /// <summary>A new bar is hidden until Visible is set.</summary>
        public CommandBar Add(string Name)
        {
            CommandBar bar = new CommandBar(this, Name);
            bars.Add(bar);
            return bar;
        }

        internal void Remove(CommandBar bar)
        {
            bars.Remove(bar);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<CommandBar>(bars).GetEnumerator();
        }
    }

    public class CommandBar
    {
        private readonly CommandBars owner;

        internal CommandBar(CommandBars owner, string name)
        {
            this.owner = owner;
            Name = name;
            Controls = new CommandBarControls();
        }

        public string Name { get; private set; }
        public bool Visible { get; set; }
        public CommandBarControls Controls { get; private set; }

        public void Delete()
        {
            owner.Remove(this);
        }
    }

    /// <summary>The controls of a bar or popup; enumerating takes a copy, so a control may delete itself meanwhile.</summary>
    public class CommandBarControls : IEnumerable
    {
        private readonly List<CommandBarControl> controls = new List<CommandBarControl>();

        public CommandBarControl Add(MsoControlType Type)
        {
            CommandBarControl control = Type == MsoControlType.msoControlPopup ? (CommandBarControl)new CommandBarPopup() : new CommandBarButton();
            control.Parent = this;
            controls.Add(control);
            return control;
        }

        internal void Remove(CommandBarControl control)
        {
            controls.Remove(control);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<CommandBarControl>(controls).GetEnumerator();
        }
    }

    public class CommandBarControl
    {
        internal CommandBarControls Parent;

        public string Caption { get; set; }
        public string OnAction { get; set; }

        public void Delete(object Temporary)
        {
            Parent.Remove(this);
        }
    }

    public class CommandBarButton : CommandBarControl
    {
        public event _CommandBarButtonEvents_ClickEventHandler Click;

        /// <summary>What the host does when the user clicks the button.</summary>
        public void Execute()
        {
            bool cancelDefault = false;
            if (Click != null) Click(this, ref cancelDefault);
        }
    }

    public class CommandBarPopup : CommandBarControl
    {
        private readonly CommandBarControls controls = new CommandBarControls();

        public CommandBarControls Controls
        {
            get { return controls; }
        }
    }
}
