/*
 * Connects the add-in to PowerPoint and offers its commands in one of two ways: as ribbon
 * callbacks, or, on hosts older than version 12, as a toolbar and menu built at startup.
 * OnConnection runs first and records two things. It stores the host's major version, and through
 * CheckInstallation it decides whether upgrade entries show. Those values then pick which controls
 * get built and which save filters are offered. Ribbon callbacks and toolbar handlers call the
 * same private methods. Sending and opening start external programs unless a window with the
 * expected title is already open. Sharing saves the presentation, then blocks the host in a modal
 * wait dialog. Meanwhile a separate STA thread checks the servers, shows the share form and closes
 * the dialog through ShouldCloseNow.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Reflection;
using System.Diagnostics;
using System.Net;
using System.Threading;
using Extensibility;
using Microsoft.Win32;

using SELVARIA.AuthorPoint.Lite;
using SELVARIA.AuthorPoint.Common;

using PowerPointInterop = Microsoft.Office.Interop.PowerPoint;
using OfficeCore = Microsoft.Office.Core;

using System.Runtime.InteropServices;
using System.Drawing;

namespace authorPOINT
{
    /// <summary>
    ///   The object for implementing an Add-in.
    ///   The object must implement the IDTExtensibility2 interface.  
    /// </summary>
    [GuidAttribute("7241F203-10CE-4FE7-B1EA-97408BBF229A"), ProgId("authorPOINT.Connect")]
    public partial class Connect : Object, Extensibility.IDTExtensibility2, OfficeCore.IRibbonExtensibility
    {

        /// <summary>
        /// Win32 call that brings the window with this handle to the front; FindWindow(string)
        /// calls it before restoring or showing that window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int SetForegroundWindow(int hWnd);

        /// <summary>
        /// Win32 call that reports whether the window is minimized; FindWindow(string) uses it to
        /// choose between restoring and plainly showing the window.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern bool IsIconic(int hWnd);

        /// <summary>
        /// Win32 lookup of a top-level window by class name and title; it returns 0 when no window
        /// matches.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// Overload that takes the class name as an int, so passing 0 sends a null class pointer
        /// and the lookup then matches on the window title alone.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int FindWindow(int lpClassName, string lpWindowName);

        /// <summary>
        /// Win32 call that sets a window's show state; the second argument takes one of the
        /// ShowWindowConstants values cast to int.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int ShowWindow(int hWnd, int nCmdWindow);

        /// <summary>
        /// Numbers for the ShowWindow command argument; several names share one value, for example
        /// SW_SHOWNORMAL and SW_NORMAL are both 1, so the enum cannot be used to turn a number back
        /// into a single name.
        /// </summary>
        private enum ShowWindowConstants : int
        {
            SW_SHOWNORMAL = 1,
            SW_NORMAL = 1,
            SW_SHOWMINIMIZED = 2,
            SW_SHOWMAXIMIZED = 3,
            SW_MAXIMIZE = 3,
            SW_SHOWNOACTIVATE = 4,
            SW_SHOW = 5,
            SW_MINIMIZE = 6,
            SW_SHOWMINNOACTIVE = 7,
            SW_SHOWNA = 8,
            /// <summary>
            /// In FindWindow(string) this value is used only for minimized windows, because showing
            /// alone would not bring a minimized window back to its normal size.
            /// </summary>
            SW_RESTORE = 9,
            SW_SHOWDEFAULT = 10,
            SW_FORCEMINIMIZE = 11,
            SW_MAX = 10,
            SW_OTHERUNZOOM = 4,
            SW_OTHERZOOM = 2,
            SW_PARENTCLOSING = 1,
            SW_PARENTOPENING = 3,
        };

        #region selriRel Variables
        /// <summary>
        /// Decides whether the upgrade toolbar button and menu entries are built and what the
        /// ShowUpgrade ribbon callback returns; CheckInstallation sets it before any controls are
        /// created.
        /// </summary>
        bool showHideUpgrade = true;
        string version;
        /// <summary>
        /// Returned as is by the ShowUserValidation ribbon callback; it starts out false.
        /// </summary>
        bool showUserValidationPanel = false;
        string userName = "";
        string userPassword = "";
        /// <summary>
        /// Filled by CheckServerConnections on each failing path and shown by SharePowerPointOnline
        /// in its error message box, so it only means something right after a false result.
        /// </summary>
        string serverConnectionMessage = "";

        /// <summary>
        /// Full path of the presentation being shared; SharePowerPoint sets it on the host thread
        /// before the share thread starts, and SharePowerPointOnline reads it there.
        /// </summary>
        string powerPointfilePath = "";
        Config configSettings = new Config();
        /// <summary>
        /// Shared between the host thread, which shows it modally, and the share thread, which sets
        /// ShouldCloseNow to dismiss it; a new dialog is created for each share.
        /// </summary>
        WaitDialog waitDialogObject = null;
        NewUploadShare shareObject = null;
        Common commonObject = null;
        #endregion

        PowerPointInterop.Application applicationObject;
        object addInInstance;

        #region Ribbon Instance
        private OfficeCore.IRibbonUI ribbon;
        #endregion

        #region Toolbar and Menu Instaces
        OfficeCore.CommandBars appCommandBars;
        /// <summary>
        /// Suffix added to a user name to form the settings key that holds that user's password,
        /// for example "ann" plus "_AS" gives "ann_AS"; SharePowerPointOnline picks it by server.
        /// </summary>
        string appendValue;
        /// <summary>
        /// Comma-separated user names read from settings for the chosen server;
        /// SharePowerPointOnline splits it to fill listofUsers and also hands the raw string to the
        /// share form.
        /// </summary>
        string usersList;
        OfficeCore.CommandBarButton sendToAPLiteMenu, sendToAPLiteToolbar;
        OfficeCore.CommandBarButton aPLiteShareMenu, aPLiteShareToolbar;
        OfficeCore.CommandBarButton openAPLiteMenu;
        OfficeCore.CommandBarButton aPLiteWorkingMenu, aPLiteSettingsMenu;
        OfficeCore.CommandBarButton aPLiteUpgradeNowMenu, aPLiteUpgradeNowToolbar, aPLiteWhyUpgradeMenu;
        OfficeCore.CommandBarButton aPLiteHelpMenu, aPLiteExperienceMenu;
        OfficeCore.CommandBarButton aPLiteUpdatesMenu;
        OfficeCore.CommandBarButton aPLiteAboutMenu;
        Upload uploadOptions;
        /// <summary>
        /// Maps each user name from usersList to the password stored for it; rebuilt from scratch
        /// for every share.
        /// </summary>
        Hashtable listofUsers;
        #endregion

        #region Constructor
        /// <summary>
        ///		Creates an instance of the Add-in.
        /// </summary>
        public Connect()
        {
            // Created once per add-in instance; its ProductInstallPath locates the helper
            // programs, and the same object is passed to the share, settings and customer-info
            // forms.
            commonObject = new Common();
        }

        #endregion

        #region IDTExtensibility2 Methods

        /// <summary>
        /// Host entry point on load; stores the application and add-in objects and derives the
        /// version string that the rest of the class compares against 12.
        /// </summary>
        public void OnConnection(
            object application, 
            ext_ConnectMode connectMode,
            object addInInst, ref Array custom)
        {
            // Runs before any controls are built, because OnStartupComplete reads showHideUpgrade
            // to decide whether to add the upgrade entries.
            CheckInstallation();
            applicationObject = (Microsoft.Office.Interop.PowerPoint.Application) application;
            addInInstance = addInInst;
            version = applicationObject.Version;
            // Keeps only the major part: "11.0" splits on the dot to "11", and text after a first
            // space is dropped before that, so "12.0 beta" also gives "12".
            this.version = version.Split(' ')[0].Split('.')[0];
            
            // A host calls OnStartupComplete itself only for add-ins loaded at startup, so when
            // loaded any other way the add-in calls it here so that the toolbar and menu are still
            // built; failures are ignored.
            if (connectMode != ext_ConnectMode.ext_cm_Startup)
            {
                try
                {
                     OnStartupComplete(ref custom);
                }
                catch
                {
                }
            }
        }
        /// <summary>
        ///		Implements the OnDisconnection method of the IDTExtensibility2 interface.
        ///		Receives notification that the Add-in is being unloaded.
        /// </summary>
        /// <param name="disconnectMode">Describes how the Add-in is being unloaded.</param>
        /// <param name="custom">Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />
        public void OnDisconnection(Extensibility.ext_DisconnectMode disconnectMode, ref Array custom)
        {
            try
            {
                // On host shutdown the host calls OnBeginShutdown itself; for other unloads the
                // add-in calls it here, so that it runs in both cases.
                if (disconnectMode != ext_DisconnectMode.ext_dm_HostShutdown)
                {
                    this.OnBeginShutdown(ref custom);
                }
                
                OfficeCore.CommandBars CommandBars = null;


                try
                {
                    // Reads the CommandBars property by late binding on the host object; if that
                    // throws, the catch below tries the same property on the object returned by
                    // ActiveExplorer.
                    CommandBars = (OfficeCore.CommandBars)applicationObject.GetType().InvokeMember("CommandBars",
                        BindingFlags.GetProperty, null, applicationObject, null);
                }
                catch
                {
                    // Fallback path; if ActiveExplorer or its CommandBars also fails, the
                    // exception escapes this inner catch and lands in the outer empty catch, so
                    // the toolbar is simply left in place.
                    Object objExplorer = applicationObject.GetType().InvokeMember(
                                "ActiveExplorer", System.Reflection.BindingFlags.GetProperty, null, applicationObject,
                                null);
                    CommandBars = (OfficeCore.CommandBars)objExplorer.GetType().InvokeMember("CommandBars",
                                  BindingFlags.GetProperty, null, objExplorer, null);
                }
                // Removes the toolbar that OnStartupComplete added under this same name; on hosts
                // where no such toolbar was built, any failure here is ignored by the outer catch.
                CommandBars["authorPOINT Lite"].Delete();
            }
            catch
            {
            }
        }

        /// <summary>
        ///		Implements the OnAddInsUpdate method of the IDTExtensibility2 interface.
        ///		Receives notification that the collection of Add-ins has changed.
        /// </summary>
        /// <param name="custom">Array of parameters that are host application specific.</param>
        /// <seealso class='IDTExtensibility2' />		
        public void OnAddInsUpdate(ref Array custom)
        {
        }

        public void OnBeginShutdown(ref Array custom)
        {
        }

        /// <summary>
        /// Hosts below version 12 have no ribbon: the add-in's commands go on the "authorPOINT Lite"
        /// toolbar and on an "authorPOINT Lite" menu of the host's menu bar instead, the upgrade
        /// entries only while the upgrade is offered.
        /// </summary>
        public void OnStartupComplete(ref Array custom)
        {
            // Ribbon hosts get their UI from GetCustomUI instead; for example version "14" returns
            // here, while "11" goes on to build the toolbar and menu.
            if (Convert.ToDouble(version) >= 12)
            {
                return;
            }

            // Same late-bound CommandBars lookup as in OnDisconnection; the collection is kept in
            // appCommandBars.
            appCommandBars = (OfficeCore.CommandBars)applicationObject.GetType().InvokeMember("CommandBars", BindingFlags.GetProperty, null, applicationObject, null);

            OfficeCore.CommandBar toolbar = appCommandBars.Add("authorPOINT Lite");
            sendToAPLiteToolbar = AddButton(toolbar.Controls, "Send to aP Lite", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.sendToAPLiteMenu_Click));
            aPLiteShareToolbar = AddButton(toolbar.Controls, "Share Online", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteShareMenu_Click));
            // The upgrade entries are added only when CheckInstallation left showHideUpgrade true;
            // the toolbar then has three buttons instead of two.
            if (showHideUpgrade)
            {
                aPLiteUpgradeNowToolbar = AddButton(toolbar.Controls, "Upgrade Now", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteUpgradeNowMenu_Click));
            }
            toolbar.Visible = true;

            // Adds a popup to the host's active menu bar; every menu entry below is created inside
            // it, in the order they appear on screen.
            OfficeCore.CommandBarPopup menu = (OfficeCore.CommandBarPopup)appCommandBars.ActiveMenuBar.Controls.Add(OfficeCore.MsoControlType.msoControlPopup);
            menu.Caption = "authorPOINT Lite";
            sendToAPLiteMenu = AddButton(menu.Controls, "Send to aP Lite", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.sendToAPLiteMenu_Click));
            aPLiteShareMenu = AddButton(menu.Controls, "Share Online", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteShareMenu_Click));
            openAPLiteMenu = AddButton(menu.Controls, "Open aP Lite", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.openAPLiteMenu_Click));
            aPLiteSettingsMenu = AddButton(menu.Controls, "Settings", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteSettingsMenu_Click));
            aPLiteUpdatesMenu = AddButton(menu.Controls, "Check for Updates", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteUpdatesMenu_Click));
            if (showHideUpgrade)
            {
                aPLiteUpgradeNowMenu = AddButton(menu.Controls, "Upgrade Now", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteUpgradeNowMenu_Click));
                aPLiteWhyUpgradeMenu = AddButton(menu.Controls, "Why Upgrade?", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteWhyUpgradeMenu_Click));
            }
            aPLiteWorkingMenu = AddButton(menu.Controls, "How does it work?", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteWorkingMenu_Click));
            aPLiteHelpMenu = AddButton(menu.Controls, "Online Help", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteHelpMenu_Click));
            aPLiteExperienceMenu = AddButton(menu.Controls, "Customer Experience", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteExperienceMenu_Click));
            aPLiteAboutMenu = AddButton(menu.Controls, "About authorPOINT Lite", new OfficeCore._CommandBarButtonEvents_ClickEventHandler(this.aPLiteAboutMenu_Click));
        }

        /// <summary>
        /// Creates one command-bar button with a caption and wires its Click handler. The button is
        /// returned so the caller can keep it in a field for the add-in's lifetime. A button
        /// wrapper held only in a local variable can be garbage collected, and its Click handler is
        /// lost with it.
        /// </summary>
        private static OfficeCore.CommandBarButton AddButton(OfficeCore.CommandBarControls controls, string caption, OfficeCore._CommandBarButtonEvents_ClickEventHandler click)
        {
            OfficeCore.CommandBarButton button = (OfficeCore.CommandBarButton)controls.Add(OfficeCore.MsoControlType.msoControlButton);
            button.Caption = caption;
            // Adding the same handler to the toolbar button and to the menu button makes both run
            // the same command.
            button.Click += click;
            return button;
        }

        #endregion

         #region Ribbon Implementation

         /// <summary>
         /// Opens the product's training page in the default browser through the shell; any failure
         /// to start the browser is ignored.
         /// </summary>
         private void HowDoesItWorks()
         {
             try
             {
                 System.Diagnostics.Process.Start("http://www.selrirel.example/authorpoint-lite-free/authorstream-powerpoint-presentation-samples.aspx?slidename=aP_Lite-54754-share-powerpoint-files-using-ap-lite-product-training-manuals-ppt.xml");
             }
             catch
             {
             }
         }

         private void aPLiteWorkingMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             HowDoesItWorks();
         }

         private void openAPLiteMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             OpenAuthorpointLite();
         }

         /// <summary>
         /// Looks for a top-level window with exactly this title, ignoring its class. When one
         /// exists, it brings that window forward, restores it if minimized, and returns true. The
         /// callers use true to mean the program is already open, so they start no second copy. It
         /// returns false when no window has that title.
         /// </summary>
         private static bool FindWindow(string windowName)
         {
             try
             {
                 // A handle of 0 means no top-level window carries this title.
                 int lWindowHandle = FindWindow(0, windowName);
                 
                 if (lWindowHandle == 0)
                 {
                     return false;
                 }

                // The window is brought forward first, then its show state is adjusted below.
                SetForegroundWindow(lWindowHandle);

                // A minimized window needs SW_RESTORE to get back to its normal size; a window
                // that is not minimized only needs SW_SHOW.
                if (IsIconic(lWindowHandle))
                {
                    ShowWindow(lWindowHandle, (int)ShowWindowConstants.SW_RESTORE);
                }
                else
                {
                    ShowWindow(lWindowHandle, (int)ShowWindowConstants.SW_SHOW);
                }
                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }
        
        /// <summary>
        /// Walks the controls of the host's "Tools" command bar and deletes each one whose caption
        /// is "authorPOINT Lite" and whose OnAction is "ChangeView"; both conditions must hold.
        /// </summary>
        public void AutoExit()
        {
            Microsoft.Office.Core.CommandBars cmdBarObj;

            System.Type objType = applicationObject.GetType();
            cmdBarObj = (Microsoft.Office.Core.CommandBars)objType.InvokeMember("CommandBars", BindingFlags.GetProperty, null, applicationObject, null);

            // The "Tools" bar is looked up by name, so a host without a bar of that name makes the
            // indexer fail and the exception reaches the caller.
            foreach (Microsoft.Office.Core.CommandBarControl icmdBarObj in cmdBarObj["Tools"].Controls)
            {
                if (icmdBarObj.Caption == "authorPOINT Lite")
                {
                    if (icmdBarObj.OnAction == "ChangeView")
                    {
                        icmdBarObj.Delete(icmdBarObj);
                    }
                }
            }
        }

         
        #region Methods - Product

         /// <summary>
         /// Sets the upgrade visibility from the registry. When the add-in key in this path exists
         /// under the local machine hive, the upgrade entries are hidden and "False" is stored
         /// under the "upgrade" setting. When the key is absent, they are shown and "True" is
         /// stored. If reading the registry or writing the setting throws, the flag keeps its
         /// default of true.
         /// </summary>
         private void CheckInstallation()
         {
             try
             {
                 // OpenSubKey returns null when the key does not exist, which is what selects the
                 // else branch below.
                 RegistryKey addInKey = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Office\\PowerPoint\\Addins\\selriRelPPT.Connect");
                 if (addInKey != null)
                 {
                     addInKey.Close();
                     configSettings.SetConfigSettings("upgrade", false.ToString());
                     this.showHideUpgrade = false;
                 }
                 else
                 {
                     configSettings.SetConfigSettings("upgrade", true.ToString());
                     this.showHideUpgrade = true;
                 }
             }
             catch
             {
             }
         }
         
         private void WhyUpgradeToAP()
         {
             try
             {
                 System.Diagnostics.Process.Start("http://www.selrirel.example/authorPoint/index.htm");
             }
             catch
             {
             }
         }

         private void UpgradeToAuthorPoint()
         {
             try
             {
                 System.Diagnostics.Process.Start("http://www.selrirel.example/authorPoint/trialversion.htm");
             }
             catch
             {
             }
         }

         /// <summary>
         /// Starts the SendToaPLite.exe helper from the install folder with the active
         /// presentation's full path as its only argument. It does nothing when the user declines
         /// to save an unsaved presentation. A window titled "Send to authorPOINT Lite" that is
         /// already open is brought forward instead.
         /// </summary>
         private void SendToAPLite()
         {
             // An unsaved presentation has no path to pass to the helper, so it must be saved
             // first; a false result means the user refused or cancelled.
             bool operationSuccess = SavePPTBeforeSend();
             if (!operationSuccess)
             {
                  return;
             }
             
             try
             {
                 // True here means the send window is already open and has just been brought
                 // forward, so no second helper is started.
                 bool viewSendToAPLite = FindWindow("Send to authorPOINT Lite");

                 if (!viewSendToAPLite)
                 {
                     string sendToAPLiteProcess = System.IO.Path.Combine(commonObject.ProductInstallPath, "SendToaPLite.exe");

                     // The path is wrapped in double quotes so that spaces survive as one
                     // argument, for example folder C:\My Decks and name Q1.ppt give "C:\My
                     // Decks\Q1.ppt".
                     System.Diagnostics.Process.Start(sendToAPLiteProcess, "\"" + applicationObject.ActivePresentation.Path + "\\" + applicationObject.ActivePresentation.Name + "\"");
                 }

             }
             catch
             {
             }

         }

         private void ShowOnlineHelp()
         {
             try
             {
                 System.Diagnostics.Process.Start("http://www.selrirel.example/authorpoint-lite-free/howto-convert-ppt-to-flash.aspx");
             }
             catch
             {
             }

         }
        
         private bool CheckUpdatesConnection(string serverName)
         {
             string webURL = serverName;

             try
             {
                 if (!serverName.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase))
                 {
                     webURL = "http://" + serverName;
                 }

                 if (webURL.IndexOf("www.", StringComparison.InvariantCultureIgnoreCase) != 7)
                 {
                     webURL = webURL.Insert(7, "www.");
                 }

                 // Appends ".com" only when the address does not already end with it, ignoring
                 // case.
                 if (!webURL.EndsWith(".com", StringComparison.InvariantCultureIgnoreCase))
                 {
                     webURL = webURL + ".com";
                 }
                                                               
                 // Any successful response counts as reachable; error status codes make
                 // GetResponse throw WebException, which returns false below.
                 HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(webURL);
                 httpReq.Timeout = 40000;
                 HttpWebResponse httpRes = (HttpWebResponse)httpReq.GetResponse();
                 httpRes.Close();
                 httpReq.Abort();
                 return true;
             }
             catch(WebException webException)
             {
                 // The error response, when one came back, is closed so that its connection is
                 // released.
                 if (webException.Response != null) webException.Response.Close();
                 return false;
             }
}
         
         /// <summary>
         /// Runs on the background thread started by CheckUpdates. It asks the alert object for
         /// pending alerts and shows the first one as a topmost dialog near the screen's bottom
         /// right corner. Without an alert, it tells the user either that the version is current or
         /// that no connection was made, based on the object's internet check. Any exception is
         /// ignored.
         /// </summary>
         private void CheckUpdatesOnline()
         {
             try
             {
                 aGAlert objAlert = new aGAlert();
                 objAlert.CheckForAlerts();
                 if (objAlert.IsAlertAvailable)
                 {

                     // Puts the alert 5 pixels from the right edge of the working area and 30
                     // pixels above its bottom; with a working area of 1920 by 1040 and an alert
                     // width of 300 the location is (1615, 1010).
                     objAlert.Location = new Point(Screen.PrimaryScreen.WorkingArea.Right - (int)objAlert.AlertWidth - 5, Screen.PrimaryScreen.WorkingArea.Bottom - 30);
                     objAlert.TopMost = true;
                     objAlert.ShowDialog();
                 }
                 else
                 {
                     // The no-alert case is split so that an offline machine does not get the
                     // message claiming the latest version.
                     if (objAlert.IsConnectedToInternet)
                     {
                         MessageBox.Show("You are using latest version of aP Lite.", "Updates", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                     }
                     else
                     {
                         MessageBox.Show("You are not connected to internet or the server is not responding at the moment.", "Updates", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                     }
                 }
             }
             catch
             {
             }
         }
                  
         /// <summary>
         /// Runs the update check on a separate thread so the host's UI stays responsive during the
         /// network call; the method returns as soon as that thread has started.
         /// </summary>
         private void CheckUpdates()
         {
             try
             {
                 Thread updateThread = new Thread(new ThreadStart(CheckUpdatesOnline));                            
                 updateThread.Priority = ThreadPriority.Normal;
                 // The thread must be STA because the alert form and message boxes are shown on
                 // it, and Windows Forms requires a single-threaded apartment.
                 updateThread.SetApartmentState(ApartmentState.STA);
                 // A background thread does not keep the process alive, so closing the host is not
                 // held up by a pending update check.
                 updateThread.IsBackground = true;
                 updateThread.Start();
             }
             catch
             {
             }
         }
         
         /// <summary>
         /// Decides whether sharing can go ahead, and leaves the reason for a failure in
         /// serverConnectionMessage for the caller to show. First the sharing server is probed
         /// (timeout 90 s). If that fails, a well-known public site is probed (timeout 40 s). If
         /// the public site answers, only the sharing server is down. If it also fails, the user is
         /// asked whether their connection works, and the answer picks a firewall message or a
         /// no-internet message.
         /// </summary>
         private bool CheckServerConnections(string serverName)
         {
             string webURL = "";

             try
             {
                 webURL = "http://" + serverName + "/";
                 HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(webURL);
                 // The sharing server gets 90 seconds, more than the 40 seconds given to the
                 // public site probe below.
                 httpReq.Timeout = 90000;
                 HttpWebResponse httpRes = (HttpWebResponse)httpReq.GetResponse();
                 httpRes.Close();
                 httpReq.Abort();
                 return true;
             }
             catch (WebException)
             {
                 try
                 {
                     // This second probe only tells the two failure causes apart; it returns false
                     // whether or not the public site answers.
                     webURL = "http://www.google.com/";
                     HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(webURL);
                     httpReq.Timeout = 40000;
                     HttpWebResponse httpRes = (HttpWebResponse)httpReq.GetResponse();
                     httpRes.Close();
                     httpReq.Abort();
                     this.serverConnectionMessage = "You cannot share your PowerPoint at the moment as the server is not responding.";
                     return false;
                 }
                 catch (WebException)
                 {
                     // With both probes failing, the user's answer decides the message: Yes points
                     // to the server or a firewall, No points to missing internet access.
                     if (MessageBox.Show("Please verify your Internet connection.\nIs it working fine ?", "Share PowerPoint", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                     {
                         this.serverConnectionMessage = "The server is not responding or System Firewall / Security settings \r\n on the network does not allow access to " + serverName + ".\r\n Please contact your System administrator.";
                         return false;
                     }
                     else
                     {
                         this.serverConnectionMessage = "You need Internet access to share your PowerPoint online.";
                         return false;
                     }
                 }
                 catch (Exception)
                 {
                     this.serverConnectionMessage = "You cannot share your PowerPoint at the moment as the server is not responding.";
                     return false;
                 }

             }
             catch (Exception)
             {
                 // Reached for failures that are not WebException, such as a server name that
                 // cannot form a valid address; the firewall message is used for them.
                 this.serverConnectionMessage = "The server is not responding or System Firewall / Security settings \r\n on the network does not allow access to " + serverName + ".\r\n Please contact your System administrator.";
                 return false;
             }
         }
        
        
         /// <summary>
         /// Brings an open "authorPOINT Lite" window forward, or otherwise starts aPLite.exe from
         /// the install folder; failures to start it are ignored.
         /// </summary>
         private void OpenAuthorpointLite()
         {
             try
             {
                 // True means the window is already open and has just been brought forward, so no
                 // second copy is started.
                 bool viewOpenAuthorpointLite = FindWindow("authorPOINT Lite");

                 if (!viewOpenAuthorpointLite)
                 {
                     // Joined with the system separator: under Mono a backslash would hide the install
                     // folder from the started program, which then cannot find its libraries.
                     System.Diagnostics.Process.Start(System.IO.Path.Combine(commonObject.ProductInstallPath, "aPLite.exe"));
                 }
             }
             catch
             {
             }
         }

        /// <summary>
        /// Runs on the share thread and needs waitDialogObject and powerPointfilePath to have been
        /// set by SharePowerPoint before the thread started. It picks a server and checks it can be
        /// reached. Then it loads saved credentials and users for that server, builds the share
        /// form in the matching view, and runs it in its own message loop. The wait dialog is
        /// closed on every path through the method.
        /// </summary>
        private void SharePowerPointOnline()
         {
             try
             {
                 string serverName = "";
                 string sharingServer = configSettings.GetConfigSettings("sharingPlatform");
                 // An empty "sharingPlatform" setting falls back to the first platform; any stored
                 // value other than that platform's name selects the second server.
                 if (sharingServer == "")
                 {
                     sharingServer = "authorSTREAM";
                 }

                 // The same platform name is compared again further down to pick the suffix, the
                 // Upload server and the form's server, so those choices always agree with the
                 // server checked here.
                 if (sharingServer == "authorSTREAM")
                 {
                     serverName = "www.authorstream.com";
                 }
                 else
                 {
                     serverName = "www.wiziq.com";
                 }

                 // On failure, CheckServerConnections has already put the reason in
                 // serverConnectionMessage, and it is shown below.
                 bool operationSuccess = CheckServerConnections(serverName);

                 if (!operationSuccess)
                 {
                     // The wait dialog is dismissed before the error box, so the host thread can
                     // leave ShowDialog and the error is not left behind the modal dialog.
                     this.waitDialogObject.ShouldCloseNow = true;
                     MessageBox.Show(serverConnectionMessage, "Share PowerPoint", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                     return;
                 }

                 if (sharingServer == "authorSTREAM")
                 {
                     // Loads the default user for this server and that user's stored password,
                     // whose key is the user name plus the suffix; an empty user name leads to the
                     // validation view below.
                     this.userName = configSettings.GetConfigSettings("defaultAsUser");
                     this.appendValue = "_AS";
                     // With an empty user name the key is just the suffix, and the password found
                     // there is never used, because the empty name selects the validation view.
                     this.userPassword = configSettings.GetConfigSettings(this.userName + appendValue);
                     this.usersList = configSettings.GetConfigSettings("aSUsersList");
                 }
                 else
                 {
                     this.userName = configSettings.GetConfigSettings("defaultWiziqUser");
                     this.appendValue = "_WZ";
                     this.userPassword = configSettings.GetConfigSettings(this.userName + appendValue);
                     this.usersList = configSettings.GetConfigSettings("wiziqUsersList");
                 }

                 this.listofUsers = new Hashtable();

                 // An empty list leaves listofUsers empty. Otherwise each comma-separated name is
                 // added once, with its stored password, so "ann,ann,bob" gives two entries.
                 if (this.usersList != "")
                 {
                     string[] allUsers = this.usersList.Split(',');

                     for (int userNum = 0; userNum < allUsers.Length; userNum++)
                     {
                         // Skips duplicate names, because Hashtable.Add throws for a key that is
                         // already present.
                         if (!listofUsers.ContainsKey(allUsers[userNum]))
                         {
                             listofUsers.Add(allUsers[userNum], configSettings.GetConfigSettings(allUsers[userNum] + appendValue));
                         }
                     }
                 }

                 if (sharingServer == "authorSTREAM")
                 {
                     this.uploadOptions = new Upload(Common.SharingServer.authorSTREAM);
                 }
                 else
                 {
                     this.uploadOptions = new Upload(Common.SharingServer.WizIQ);
                 }

                 // The form gets the shared common object and the server-specific upload options;
                 // the credentials are set on uploadOptions below before ValidateUser is called.
                 this.shareObject = new NewUploadShare(this.commonObject, this.uploadOptions);

                 // No saved user means the form opens asking for login details; in this branch the
                 // stored users list is not passed to the form.
                 if (this.userName == "")
                 {
                     this.shareObject.SetView(NewUploadShare.ViewMode.ValidateUser);
                 }
                 else
                 {
                     this.uploadOptions.LoginName = this.userName;
                     this.uploadOptions.LoginPassword = this.userPassword;
                     // Stored credentials that fail validation also lead to the login view, but
                     // the saved users are still passed to the form below.
                     if (!this.uploadOptions.ValidateUser())
                     {
                         this.shareObject.SetView(NewUploadShare.ViewMode.ValidateUser);
                     }
                     else
                     {
                         this.shareObject.SetView(NewUploadShare.ViewMode.Normal);
                         this.shareObject.UserMailId = this.userName;

                     }
                     // These two are set for both outcomes of validation, but only when a default
                     // user name was found in settings.
                     this.shareObject.UploadUsers = this.listofUsers;
                     this.shareObject.UploadUsersList = this.usersList;
                 }

                 if (sharingServer == "authorSTREAM")
                 {
                     this.shareObject.UploadShareServer = NewUploadShare.UploadServer.authorstream;
                 }
                 else
                 {
                     this.shareObject.UploadShareServer = NewUploadShare.UploadServer.wiziq;
                 }
                 this.shareObject.ConfigObject = this.configSettings;
                 // The form reads the file information from the path that SharePowerPoint set
                 // before starting this thread.
                 this.shareObject.LoadPPTFileInfo(this.powerPointfilePath);

                 // Visual styles are enabled only while the form is created and run; the scope
                 // ends once Application.Run returns.
                 using (EnableThemingInScope enabling = new EnableThemingInScope(true))
                 {
                     this.shareObject.CreateControl();
                     this.shareObject.StartPosition = FormStartPosition.CenterScreen;

                     this.waitDialogObject.ShouldCloseNow = true;
                     // Runs a message loop on this thread until the share form closes; the wait
                     // dialog was dismissed just before, so the host thread is released while the
                     // form stays open.
                     Application.Run(this.shareObject);
                 }

             }
             catch (Exception ex)
             {
                 // Closes the wait dialog first so that the host is not left blocked, then shows
                 // the full exception text.
                 this.waitDialogObject.ShouldCloseNow = true;
                 MessageBox.Show(ex.ToString());
             }
         }

        /// <summary>
        /// Entry point for sharing from the ribbon and the toolbar. It makes sure the presentation
        /// is saved and rejects .pptx and .ppsx files. An open "Upload and Share" window is brought
        /// forward. Otherwise it records the file path, then runs SharePowerPointOnline on its own
        /// thread behind a modal wait dialog. Exceptions from the save step are not caught here.
        /// </summary>
        private void SharePowerPoint()
         {
             bool viewSharePowerPoint = SavePPTBeforeShare();
             if (!viewSharePowerPoint)
             {
                 return;
             }
            
             // The test looks at the name's ending, so for example "Deck.pptx" is refused with a
             // message while "Deck.ppt" goes on.
             if (applicationObject.ActivePresentation.Name.EndsWith(".pptx") || applicationObject.ActivePresentation.Name.EndsWith(".ppsx"))
             {
                 MessageBox.Show("The current version of authorPOINT Lite does not allow sharing of PowerPoint files \r\n with .pptx or .ppsx extensions. Save the file as .ppt or .pps before you share.", "authorPOINT Lite", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                 return;
             }

             // True here means a share window is already open and has just been brought forward,
             // so no new share is started.
             viewSharePowerPoint = FindWindow("Upload and Share");

             if (!viewSharePowerPoint)
             {
                 // Must be set before the thread starts, because SharePowerPointOnline reads it on
                 // that thread.
                 powerPointfilePath = applicationObject.ActivePresentation.Path + "\\" + applicationObject.ActivePresentation.Name;

                 // Sharing runs on its own STA thread, because it does network checks and hosts a
                 // form with its own message loop. Meanwhile the host thread blocks in the modal
                 // wait dialog. The worker starts once that dialog is shown, so that its questions
                 // come up above it, and closes it through ShouldCloseNow.
                 Thread shareThread = new Thread(new ThreadStart(SharePowerPointOnline));
                 shareThread.IsBackground = true;
                 shareThread.SetApartmentState(ApartmentState.STA);
                 
                 // A new dialog for each share; the share thread reaches it through the
                 // waitDialogObject field to set ShouldCloseNow.
                 waitDialogObject = new WaitDialog();
                 waitDialogObject.StartPosition = FormStartPosition.CenterScreen;
                 // Starting the worker from the Shown event guarantees the dialog exists and is on
                 // screen before the worker can try to close it.
                 waitDialogObject.Shown += delegate { shareThread.Start(); };
                 // Blocks the host thread until the share thread sets ShouldCloseNow, either
                 // before running the share form or on a failure.
                 waitDialogObject.ShowDialog();
             }
         }
       
        #endregion

       #region Ribbon Methods

         private void aPLiteHelpMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             ShowOnlineHelp();        
         }

         private void aPLiteWhyUpgradeMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             WhyUpgradeToAP();
         }

         private void aPLiteUpdatesMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             CheckUpdates();
         }

         private void aPLiteExperienceMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             ShowCustomerInfo();
         }

         private void aPLiteSettingsMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             // Panel 2 is the same panel that the SetOptions ribbon callback opens.
             ShowSettings(2);
         }

         private void aPLiteShareMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             SharePowerPoint();
         }

         /// <summary>
         /// Unlike the other menu handlers, this one wraps its call in a try block, so exceptions
         /// rethrown by SavePPTBeforeSend end here.
         /// </summary>
         private void sendToAPLiteMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             try
             {
                 SendToAPLite();
             }
             catch
             {
             }
         }

         private void aPLiteAboutMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             ShowAboutWindow();
         }

         private void aPLiteUpgradeNowMenu_Click(Microsoft.Office.Core.CommandBarButton Ctrl, ref bool CancelDefault)
         {
             UpgradeToAuthorPoint();
         }

         /// <summary>
         /// Ribbon callbacks are bound by name from the custom UI XML returned by GetCustomUI, so
         /// renaming any of these public methods needs a matching change in that XML.
         /// </summary>
         public void ShowHowItWorks(Microsoft.Office.Core.IRibbonControl control)
         {
             HowDoesItWorks();
         }

         public void CheckForUpdates(Microsoft.Office.Core.IRibbonControl control)
         {
             CheckUpdates();
         }

         public void OnlineHelp(Microsoft.Office.Core.IRibbonControl control)
         {
             ShowOnlineHelp();
         }

         public void SendToApLite(Microsoft.Office.Core.IRibbonControl control)
         {
             SendToAPLite();
         }

         public void OpenAPLite(Microsoft.Office.Core.IRibbonControl control)
         {
             OpenAuthorpointLite();
         }

         public void ShareOnline(Microsoft.Office.Core.IRibbonControl control)
         {
             SharePowerPoint();
         }

         public void WhyUpgrade(Microsoft.Office.Core.IRibbonControl control)
         {
             WhyUpgradeToAP();
         }

         /// <summary>
         /// Stores the ribbon's user name text, trimmed; SharePowerPointOnline reloads userName
         /// from settings, which replaces any value set here.
         /// </summary>
         public void SetUserName(Microsoft.Office.Core.IRibbonControl control, string text)
         {
             // Trim drops leading and trailing spaces, so a name typed as " ann " is stored as
             // "ann".
             this.userName = text.Trim();
         }

         public void SetPassword(Microsoft.Office.Core.IRibbonControl control, string text)
         {
             this.userPassword = text.Trim();
         }

        #endregion
         
        #endregion Ribbon Implementation

         private void ShowAboutWindow()
         {
             try
             {
                 AboutUs aboutAPLite;
                 using (EnableThemingInScope enabling = new EnableThemingInScope(true))
                 {
                     aboutAPLite = new AboutUs();
                     aboutAPLite.CreateControl();
                     aboutAPLite.ShowDialog();
                 }
             }
             catch
             {
             }
         }
         private void ShowCustomerInfo()
         {
             try
             {
                 CustomerInfo objCusInfo;
                 using (EnableThemingInScope enabling = new EnableThemingInScope(true))
                 {
                     objCusInfo = new CustomerInfo(ref this.commonObject);
                     objCusInfo.CreateControl();
                     objCusInfo.ShowDialog();
                 }
             }
             catch
             {
             }
         }

         #region Ribbon Methods

         public void ShowCustomerExperience(Microsoft.Office.Core.IRibbonControl control)
         {
             ShowCustomerInfo();
         }

         public void ShowAbout(Microsoft.Office.Core.IRibbonControl control)
         {
             ShowAboutWindow();
         }

         /// <summary>
         /// Opens the settings dialog on the given panel, with visual styles enabled while it is
         /// built and shown; the account callback passes 1 and the options entries pass 2. Failures
         /// are ignored.
         /// </summary>
         private void ShowSettings(short panelToshow)
         {
             try
             {
                 Options objOption;
                 using (EnableThemingInScope enabling = new EnableThemingInScope(true))
                 {
                     objOption = new Options(panelToshow);
                     objOption.CreateControl();
                     objOption.SetCommonFields = this.commonObject;
                     objOption.ShowDialog();
                 }
             }
             catch
             {
             }
         }

         /// <summary>
         /// Opens the settings dialog on panel 1, while the options entries open panel 2.
         /// </summary>
         public void ShowAccountSettings(Microsoft.Office.Core.IRibbonControl control)
         {
             ShowSettings(1);
         }

         public void SetOptions(Microsoft.Office.Core.IRibbonControl control)
         {
             ShowSettings(2);
         }

         /// <summary>
         /// Returns true when the presentation already has a path, or after the user agrees to save
         /// and picks a file. It returns false when the user declines or cancels. Exceptions from
         /// the host calls are rethrown to SharePowerPoint.
         /// </summary>
         private bool SavePPTBeforeShare()
         {
             try
             {
                 // A path shorter than three characters is taken to mean the presentation has
                 // never been saved.
                 if (applicationObject.ActivePresentation.Path.Length < 3)
                 {
                     if (DialogResult.Yes == MessageBox.Show("Please save the PowerPoint file in order to share it.\r\nDo you want to save it now?", "authorPOINT Lite", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                     {
                         SaveFileDialog savePPTFile = new SaveFileDialog();
                         savePPTFile.DefaultExt = "*.ppt";
                         savePPTFile.AddExtension = true;
                         savePPTFile.Filter = "PowerPoint Files|*.ppt;*.pps";
                         // Only a cancelled dialog stops the save; any other result saves under
                         // the chosen name.
                         if (DialogResult.Cancel != savePPTFile.ShowDialog())
                         {
                             // Saves in the host's default format under the chosen name; the file
                             // filter offers only .ppt and .pps, matching the extensions
                             // SharePowerPoint accepts.
                             applicationObject.ActivePresentation.SaveAs(savePPTFile.FileName, PowerPointInterop.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                             return true;
                         }
                         else
                         {
                             return false;
                         }
                     }
                     else
                     {
                         return false;
                     }
                 }

                 return true;
             }
             catch (Exception)
             {
                 throw;
             }
         }

         /// <summary>
         /// Same flow as SavePPTBeforeShare, but the save dialog's file types depend on the host
         /// version, because the helper is not limited to the older formats.
         /// </summary>
         private bool SavePPTBeforeSend()
         {
             try
             {
                 if (applicationObject.ActivePresentation.Path.Length < 3)
                 {
                     if (DialogResult.Yes == MessageBox.Show("Please save the PowerPoint file in order to send it.\r\nDo you want to save it now?", "authorPOINT Lite", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                     {
                         SaveFileDialog savePPTFile = new SaveFileDialog();
                         savePPTFile.DefaultExt = "*.ppt";
                         savePPTFile.AddExtension = true;
                         // Hosts below 12, such as "11", offer only .ppt and .pps; version 12 and
                         // later, such as "14", also offer .pptx and .ppsx.
                         if (Convert.ToDouble(version) < 12)
                             savePPTFile.Filter = "PowerPoint Files|*.ppt;*.pps"; 
                         else
                            savePPTFile.Filter = "PowerPoint Files|*.ppt;*.pps;*.pptx;*.ppsx";

                         if (DialogResult.Cancel != savePPTFile.ShowDialog())
                         {
                             applicationObject.ActivePresentation.SaveAs(savePPTFile.FileName, PowerPointInterop.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                             return true;
                         }
                         else
                         {
                             return false;
                         }
                     }
                     else
                     {
                         return false;
                     }
                 }

                 return true;
             }
             catch(Exception)
             {
                 throw;
             }
         }
        #endregion

         #region Ribbon Methods

         public void Upgrade(Microsoft.Office.Core.IRibbonControl control)
         {
             UpgradeToAuthorPoint();
         }

         public void ShowUpgradeGroup(Microsoft.Office.Core.IRibbonControl control)
         {
         }

         /// <summary>
         /// Ribbon load callback; it keeps the ribbon interface in a field.
         /// </summary>
         public void CheckRibbon(Microsoft.Office.Core.IRibbonUI ribbonUI)
         {
             this.ribbon = ribbonUI;
         }

         /// <summary>
         /// Visibility callback for the user validation controls; it returns the flag, which starts
         /// out false.
         /// </summary>
         public bool ShowUserValidation(Microsoft.Office.Core.IRibbonControl control)
         {
             return this.showUserValidationPanel;
         }

         /// <summary>
         /// Visibility callback for the upgrade controls; it returns the flag that
         /// CheckInstallation set from the registry.
         /// </summary>
         public bool ShowUpgrade(Microsoft.Office.Core.IRibbonControl control)
         {
             return this.showHideUpgrade;
         }

         #endregion

        /// <summary>
        /// Ribbon hosts call this to get the UI definition; the same XML resource is returned
        /// whatever ribbon ID is asked for.
        /// </summary>
        string OfficeCore.IRibbonExtensibility.GetCustomUI(string RibbonID)
        {
            return Config.GetResource("selriRelPPTCustomUI.xml");
        }

        /// <summary>
        /// Converts a named add-in image into the picture interface the ribbon expects for a
        /// control's image.
        /// </summary>
        public stdole.IPictureDisp GetImage(string imageName)
        {
            return PictureConverter.ImageToPictureDisp(Config.GetAddinImage(imageName));
        }
    }
    }
