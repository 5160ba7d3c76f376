// Example host that does PowerPoint's part for the authorPOINT add-in and no more: it loads
// authorPOINT.Connect from authorPOINT.dll in its own folder (the install folder), connects it, shows
// its ribbon from GetCustomUI (or, as a host older than version 12, its command bars) and disconnects
// it on closing. Its presentation is the file given, or a new unsaved one.
//     PowerPointHost.exe [--version N] [presentation file]
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Extensibility;
using Microsoft.Office.Core;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace PowerPointHost
{
    internal class Host : Form
    {
        /// <summary>
        /// The PowerPoint object handed to the add-in at connection; its command bars are read
        /// again by ShowCommandBars and its active presentation by ShowTitle.
        /// </summary>
        private readonly PowerPoint.Application application;
        /// <summary>
        /// Held as object: its lifecycle and ribbon markup are reached through the
        /// IDTExtensibility2 and IRibbonExtensibility casts, and the callbacks named in the markup
        /// through reflection in Callback.
        /// </summary>
        private readonly object addin;

        private Host(string version, string file)
        {
            // A null file gives a new presentation named Presentation1 with an empty path.
            application = new PowerPoint.Application(version, new PowerPoint.Presentation(file));
            // The assembly is loaded from the folder of this executable, not from the working
            // directory.
            addin = Assembly.LoadFrom(Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "authorPOINT.dll")).CreateInstance("authorPOINT.Connect");
            // The empty array stands for the custom arguments IDTExtensibility2 passes by
            // reference; OnConnection and then OnStartupComplete run before any UI is read, so
            // whatever the add-in sets up at connection is in place when the ribbon or bars are
            // built.
            Array custom = new object[0];
            ((IDTExtensibility2)addin).OnConnection(application, ext_ConnectMode.ext_cm_Startup, null, ref custom);
            ((IDTExtensibility2)addin).OnStartupComplete(ref custom);
            ClientSize = new Size(1000, 260);
            // Only the major part of the version decides: "11.0" gives 11, below 12, so command
            // bars; the default "16.0" gives 16, so the ribbon.
            if (int.Parse(version.Split('.')[0]) < 12)
            {
                ShowCommandBars();
            }
            else
            {
                ShowRibbon();
            }
            ShowTitle();
        }

        [STAThread]
        private static void Main(string[] args)
        {
            // "--version" takes the argument after it; every other argument is taken as the file,
            // so the last one wins.
            string version = "16.0";
            string file = null;
            for (int arg = 0; arg < args.Length; arg++)
            {
                if (args[arg] == "--version") version = args[++arg];
                else file = args[arg];
            }
            Application.Run(new Host(version, file));
        }

        private void ShowTitle()
        {
            // For a new presentation the path is empty, so the title ends with the version.
            Text = application.ActivePresentation.Name + " - PowerPoint " + application.Version + " " + application.ActivePresentation.Path;
        }

        private object Callback(string name, params object[] arguments)
        {
            // Looks up a public method of that name on the add-in's type and invokes it with the
            // given arguments; its result is returned as an object.
            return addin.GetType().GetMethod(name).Invoke(addin, arguments);
        }

        /// <summary>The ribbon's tabs, groups (getVisible asked once, as nothing invalidates them), buttons and edit boxes.</summary>
        private void ShowRibbon()
        {
            XmlDocument markup = new XmlDocument();
            // The root element's onLoad attribute names the callback that receives the ribbon
            // object.
            markup.LoadXml(((IRibbonExtensibility)addin).GetCustomUI("Microsoft.PowerPoint.Presentation"));
            Callback(markup.DocumentElement.GetAttribute("onLoad"), new Ribbon());
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            foreach (XmlElement tab in markup.GetElementsByTagName("tab"))
            {
                TabPage page = new TabPage(tab.GetAttribute("label"));
                FlowLayoutPanel groups = new FlowLayoutPanel();
                groups.Dock = DockStyle.Fill;
                // Every child element of a tab is taken as a group, and every child of a group as
                // an item, whatever their element names.
                foreach (XmlElement group in tab.SelectNodes("*"))
                {
                    GroupBox box = new GroupBox();
                    box.Text = group.GetAttribute("label");
                    box.Size = new Size(190, 190);
                    FlowLayoutPanel items = new FlowLayoutPanel();
                    items.Dock = DockStyle.Fill;
                    items.FlowDirection = FlowDirection.TopDown;
                    foreach (XmlElement item in group.SelectNodes("*"))
                    {
                        AddRibbonItem(items.Controls, item);
                    }
                    box.Controls.Add(items);
                    // A group without getVisible is shown; otherwise the callback's result, cast
                    // to bool, decides, and it is asked only here.
                    box.Visible = !group.HasAttribute("getVisible") || (bool)Callback(group.GetAttribute("getVisible"), new RibbonControl());
                    groups.Controls.Add(box);
                }
                page.Controls.Add(groups);
                tabs.TabPages.Add(page);
            }
            Controls.Add(tabs);
        }

        /// <summary>A button calls its onAction; an edit box calls its onChange with its text when the user leaves it.</summary>
        private void AddRibbonItem(Control.ControlCollection items, XmlElement item)
        {
            string label = item.GetAttribute("label");
            // Any element that is not a button becomes an edit box with a caption.
            if (item.LocalName == "button")
            {
                Button button = new Button();
                button.Text = label;
                button.AutoSize = true;
                string action = item.GetAttribute("onAction");
                // The title is refreshed after the action, which may save the presentation under a
                // new name or path.
                button.Click += delegate { Callback(action, new RibbonControl()); ShowTitle(); };
                items.Add(button);
            }
            else
            {
                Label caption = new Label();
                caption.Text = label;
                TextBox box = new TextBox();
                box.Name = item.GetAttribute("id");
                string change = item.GetAttribute("onChange");
                // The text goes to onChange only when focus leaves the box, not on each keystroke.
                box.Leave += delegate { Callback(change, new RibbonControl(), box.Text); };
                items.Add(caption);
                items.Add(box);
            }
        }

        /// <summary>The menu bar as a menu strip, the add-in's visible toolbars as tool strips.</summary>
        private void ShowCommandBars()
        {
            MenuStrip menu = new MenuStrip();
            foreach (CommandBar bar in application.CommandBars)
            {
                // The menu bar is found by reference; other bars show only when visible, each as
                // its own tool strip.
                if (bar == application.CommandBars.ActiveMenuBar)
                {
                    AddItems(menu.Items, bar.Controls);
                }
                else if (bar.Visible)
                {
                    ToolStrip strip = new ToolStrip();
                    AddItems(strip.Items, bar.Controls);
                    Controls.Add(strip);
                }
            }
            Controls.Add(menu);
            MainMenuStrip = menu;
        }

        private void AddItems(ToolStripItemCollection items, CommandBarControls controls)
        {
            foreach (CommandBarControl control in controls)
            {
                // In a menu strip, Add(text) makes a menu item, so a popup's controls become its
                // drop-down items through the recursion below.
                ToolStripItem item = items.Add(control.Caption);
                CommandBarPopup popup = control as CommandBarPopup;
                if (popup != null)
                {
                    AddItems(((ToolStripMenuItem)item).DropDownItems, popup.Controls);
                }
                else
                {
                    // Any control that is not a popup is taken as a button; Execute raises its
                    // Click as a user's click would, then the title is refreshed.
                    CommandBarButton button = (CommandBarButton)control;
                    item.Click += delegate { button.Execute(); ShowTitle(); };
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Shutdown mirrors startup: OnBeginShutdown, then OnDisconnection with HostShutdown,
            // both before the form finishes closing.
            Array custom = new object[0];
            ((IDTExtensibility2)addin).OnBeginShutdown(ref custom);
            ((IDTExtensibility2)addin).OnDisconnection(ext_DisconnectMode.ext_dm_HostShutdown, ref custom);
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Empty: the add-in gets an object of the interface type, with no members to call on it.
        /// </summary>
        private class Ribbon : IRibbonUI
        {
        }

        private class RibbonControl : IRibbonControl
        {
        }
    }
}
