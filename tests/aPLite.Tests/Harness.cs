/*
 * Helpers that let xUnit tests build the program's main window on a private library, drive it
 * through reflection and the WinForms message loop, and answer its message boxes. A test calls
 * ClearUserData first, seeds the library with AddPresentation, then calls StartMain so the window
 * loads those entries. Pump and WaitUntil process queued window messages on the test's own thread,
 * so clicks, timers and posted work take effect before assertions. Get, Call and Click reach
 * private fields and methods by name. StandInServers runs a Python server process, and Dialogs
 * polls on a timer to click open message boxes with queued replies.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SELVARIA.AuthorPoint.APException;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>
    /// Builds aP Lite's main window as Program does, on a library of the test's own, and drives it.
    /// The tests run with a HOME of their own (README's test command), whose aP Lite data each
    /// test clears first.
    /// </summary>
    internal static class Harness
    {
        /// <summary>
        /// The path is recomputed on each read from the Personal folder. AddPresentation writes
        /// decks here and ClearUserData deletes it.
        /// </summary>
        public static string LibraryFolder
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "authorPOINT Lite"); }
        }

        public static void ClearUserData()
        {
            // The open forms are copied to a list first, because disposing a form removes it from
            // Application.OpenForms while that collection is being enumerated.
            foreach (Form form in new List<Form>(OpenForms())) form.Dispose();
            // Both the library and the settings folder are deleted recursively. A folder that does
            // not exist is skipped, so a first run on an empty HOME works.
            foreach (string folder in new string[] { LibraryFolder, Common.SettingsFolder })
            {
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        /// <summary>Program's start: Common, the log, the splash screen, Main and its library, then the window.</summary>
        public static Main StartMain()
        {
            Common commonFields = new Common();
            // CreateSplashScreen is a private static method of Program, so it is looked up by type
            // name and invoked with no arguments. If it is renamed, GetMethod returns null and
            // this line throws.
            Form splash = (Form)typeof(Main).Assembly.GetType("SELVARIA.AuthorPoint.Lite.Program")
                .GetMethod("CreateSplashScreen", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, null);
            // Main receives a new Common, the splash form and an exception object of its own.
            Main main = new Main(splash, commonFields, new AuthorPointException());
            // LoadPresentations runs before Show and reads whatever AddPresentation wrote
            // beforehand. Decks added after this point need the Refresh menu, as
            // RefreshReloadsAndViewLaunchesTheSelectedIndexHtml shows.
            main.LoadPresentations();
            main.Show();
            // The 300 ms pump lets the load and layout messages from Show run before the test
            // inspects any controls.
            Pump(300);
            return main;
        }

        /// <summary>
        /// Starts the stand-in servers (stubs/ShareServers) on the port of http_proxy, with an empty
        /// store of their own; disposing the result stops them.
        /// </summary>
        public static StandInServers StartServers()
        {
            return new StandInServers();
        }

        /// <summary>
        /// Reads an instance field by name, public or private, on the target's runtime type only,
        /// so a private field of a base class is not found. A misspelt name yields a null FieldInfo
        /// and an exception, and a field of another type fails the cast to T.
        /// </summary>
        public static T Get<T>(object target, string field)
        {
            return (T)target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// Invokes an instance method by name, whatever its visibility. An overloaded name makes
        /// GetMethod throw AmbiguousMatchException, and the arguments must fit the parameters as
        /// MethodInfo.Invoke requires.
        /// </summary>
        public static object Call(object target, string method, params object[] arguments)
        {
            return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(target, arguments);
        }

        public static void Click(object owner, string item)
        {
            // PerformClick runs the item's Click handlers at once. The 100 ms pump afterwards lets
            // anything those handlers posted, such as BeginInvoke calls or layout, run before the
            // test asserts.
            Get<ToolStripItem>(owner, item).PerformClick();
            Pump(100);
        }

        public static void Pump(int milliseconds)
        {
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            // The do-while calls DoEvents at least once, even for zero or negative milliseconds.
            // The 10 ms sleep keeps the loop from spinning.
            do
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            } while (DateTime.Now < end);
        }

        public static void WaitUntil(Func<bool> condition, int timeoutMilliseconds = 20000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMilliseconds);
            // The condition is checked before each 50 ms pump, so a condition that is already true
            // returns at once without pumping. Past the timeout (20 s by default) the Assert fails
            // the test instead of letting it hang.
            while (!condition())
            {
                Assert.True(DateTime.Now < end, "timed out waiting");
                Pump(50);
            }
        }

        public static List<Form> OpenForms()
        {
            // Returns a snapshot list, so callers can dispose or search forms without changing
            // Application.OpenForms under their own loop.
            List<Form> forms = new List<Form>();
            foreach (Form form in Application.OpenForms) forms.Add(form);
            return forms;
        }

        public static Form FindForm(string title)
        {
            // Returns the first visible open form whose caption equals the title exactly, or null.
            // Hidden forms with the same caption are skipped.
            return OpenForms().Find(delegate (Form form) { return form.Text == title && form.Visible; });
        }

        /// <summary>
        /// Writes a converted presentation into the library as the program keeps it: its folder
        /// with thumbnail, slide images and data file, and its entry in the solution file.
        /// </summary>
        public static string AddPresentation(string name, int slides, DateTime lastAccess, bool withThumbnail = true)
        {
            // The returned path is the named deck folder. The slide images and data file live one
            // level down, in its Flash subfolder.
            string location = Path.Combine(LibraryFolder, name);
            string flash = Path.Combine(location, "aP Lite Flash");
            // When withThumbnail is false, only the 180x135 image is left out; the slide images
            // and data file are still written.
            if (withThumbnail) WriteImage(Path.Combine(flash, "Images/Slide-180_135.jpg"), 180, 135);
            string slideNodes = "";
            // Slides are numbered from 1. Each gets a 200x150 image and an XML node naming that
            // image with a five-second time, so slides = 3 produces nodes for Slide1 to Slide3.
            for (int slide = 1; slide <= slides; slide++)
            {
                WriteImage(Path.Combine(flash, "Images/Slide" + slide + "-200,150.jpg"), 200, 150);
                // The name is inserted as raw text into the XML, so the names the tests pass are
                // plain letters and digits.
                slideNodes += "<slide id=\"" + slide + "\"><title>" + name + " slide " + slide + "</title><notes>notes " + slide
                    + "</notes><slideimage>Images/Slide" + slide + "-200,150.jpg</slideimage><fileurl>Slides/Slide" + slide
                    + ".swf</fileurl><time>00:00:05</time></slide>";
            }
            Directory.CreateDirectory(Path.Combine(flash, "Data"));
            File.WriteAllText(Path.Combine(flash, "index.html"), "<html></html>");
            File.WriteAllText(Path.Combine(flash, "Data/authorPresentation.xml"), "<presentation><properties><presentationtitle>" + name
                + "</presentationtitle><templatecolor>blue</templatecolor></properties><slides>" + slideNodes + "</slides></presentation>");
            System.Xml.XmlDocument solution = new System.Xml.XmlDocument();
            // An existing solution file is loaded and extended, so repeated calls add one project
            // each. Otherwise a new root solution element is created.
            string solutionPath = new Common().ProjectsSolutionPath;
            if (File.Exists(solutionPath)) solution.Load(solutionPath);
            else solution.AppendChild(solution.CreateElement("solution"));
            System.Xml.XmlElement project = solution.CreateElement("project");
            project.SetAttribute("name", name);
            project.SetAttribute("location", location);
            // Both the build date and the access date go through Common.DateToStore. The tests
            // order their decks by this value.
            project.SetAttribute("dateofbuild", Common.DateToStore(lastAccess));
            project.SetAttribute("lastaccessdate", Common.DateToStore(lastAccess));
            // Duration is five seconds per slide, padded to two digits; for example, 3 slides give
            // "00:00:15" and 1 slide gives "00:00:05".
            project.SetAttribute("duration", "00:00:" + (slides * 5).ToString("00"));
            solution.DocumentElement.AppendChild(project);
            solution.Save(solutionPath);
            return location;
        }

        /// <summary>Writes a blank JPEG of the given size.</summary>
        public static void WriteImage(string path, int width, int height)
        {
            // Creates the parent folders first, since Bitmap.Save does not create them.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (Bitmap image = new Bitmap(width, height)) image.Save(path, ImageFormat.Jpeg);
        }
    }

    /// <summary>
    /// Each instance owns one server process. The constructor blocks until the port accepts
    /// connections, and Dispose kills the process and waits for it to exit, so the object belongs
    /// in a using block.
    /// </summary>
    internal class StandInServers : IDisposable
    {
        private readonly System.Diagnostics.Process server;
        /// <summary>
        /// The port comes from the http_proxy variable. If that variable is unset, new Uri(null)
        /// throws and construction fails.
        /// </summary>
        public readonly int Port = new Uri(Environment.GetEnvironmentVariable("http_proxy")).Port;
        /// <summary>
        /// Each instance gets a fresh GUID-named store folder under the temp path, so no server
        /// reads files left by an earlier one.
        /// </summary>
        public readonly string Store = Path.Combine(Path.GetTempPath(), "aplite-store-" + Guid.NewGuid().ToString("N"));

        public StandInServers()
        {
            // The script is found relative to the test assembly's folder, one level up under
            // stubs/ShareServers.
            string script = Path.Combine(Path.GetDirectoryName(typeof(Harness).Assembly.Location), "../stubs/ShareServers/share_servers.py");
            // Both paths are quoted in case they contain spaces. The FTP port is the next port up;
            // for example, port 8080 gives FTP on 8081.
            server = System.Diagnostics.Process.Start("/usr/bin/python3", "\"" + script + "\" --port " + Port + " --ftp-port " + (Port + 1) + " --store \"" + Store + "\"");
            // A refused connection raises SocketException, which counts as not ready yet. Polling
            // continues up to WaitUntil's 20 s default.
            Harness.WaitUntil(delegate
            {
                try { using (new System.Net.Sockets.TcpClient("127.0.0.1", Port)) return true; }
                catch (System.Net.Sockets.SocketException) { return false; }
            });
        }

        public void Dispose()
        {
            server.Kill();
            // Waiting for exit ensures the process is gone before a later test starts another on
            // the same port.
            server.WaitForExit();
        }
    }

    /// <summary>
    /// Answers the message boxes the program shows, in order, and keeps what they said.
    /// </summary>
    internal class Dialogs : IDisposable
    {
        /// <summary>
        /// Replies are used in the order the boxes appear. Once the queue is empty, every further
        /// box gets OK.
        /// </summary>
        private readonly Queue<DialogResult> answers = new Queue<DialogResult>();
        /// <summary>
        /// The reply chosen for each box is kept, so the same box gets the same answer on every
        /// tick while it stays open.
        /// </summary>
        private readonly Dictionary<Form, DialogResult> answered = new Dictionary<Form, DialogResult>();
        /// <summary>
        /// Records when each box was first seen; a box older than 10 s is closed from outside.
        /// </summary>
        private readonly Dictionary<Form, DateTime> shownAt = new Dictionary<Form, DateTime>();
        /// <summary>
        /// This is a WinForms timer, so it ticks on the UI thread and only while messages are
        /// pumped, whether by Pump, WaitUntil or a modal dialog's loop.
        /// </summary>
        private readonly Timer timer = new Timer();
        /// <summary>
        /// Each entry reads "caption: text", plus a note for any box that took no click.
        /// </summary>
        public readonly List<string> Seen = new List<string>();
        /// <summary>
        /// Mono's internal XplatUI.IsEnabled is reached by reflection. It is called with a window
        /// handle and returns whether that window takes input.
        /// </summary>
        private static readonly MethodInfo IsEnabled = typeof(Form).Assembly.GetType("System.Windows.Forms.XplatUI").GetMethod("IsEnabled", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Ticking starts at once, so create the instance before the action that shows a box and
        /// dispose it to stop answering.
        /// </summary>
        public Dialogs(params DialogResult[] replies)
        {
            foreach (DialogResult reply in replies) answers.Enqueue(reply);
            timer.Interval = 50;
            timer.Tick += delegate { AnswerOpenMessageBox(); };
            timer.Start();
        }

        public string Last
        {
            // Returns an empty string when nothing has been seen, so Contains checks on it fail
            // rather than throw.
            get { return Seen.Count == 0 ? "" : Seen[Seen.Count - 1]; }
        }

        private void AnswerOpenMessageBox()
        {
            foreach (Form form in Harness.OpenForms())
            {
                // Only visible forms whose class is named MessageBoxForm are handled; all other
                // forms are left alone.
                if (form.GetType().Name != "MessageBoxForm" || !form.Visible) continue;
                if (!answered.ContainsKey(form))
                {
                    // msgbox_text is a private field of that form, read by reflection to get the
                    // message text.
                    Seen.Add(form.Text + ": " + form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form));
                    answered[form] = answers.Count > 0 ? answers.Dequeue() : DialogResult.OK;
                    shownAt[form] = DateTime.Now;
                }
                DialogResult reply = answered[form];
                if (DateTime.Now > shownAt[form].AddSeconds(10))
                {
                    // The box took no click for 10 s: noted, and closed from outside so that the test ends.
                    Seen.Add("took no click: " + form.Text);
                    // Pushing shownAt far into the future stops this branch from firing again for
                    // the same box. DateTime.MaxValue itself is not used, because AddSeconds(10)
                    // on it would overflow.
                    shownAt[form] = DateTime.MaxValue.AddDays(-1);
                    // Setting DialogResult ends the modal loop. BeginInvoke queues the change so
                    // it runs after this tick rather than inside it.
                    form.BeginInvoke(new MethodInvoker(delegate { form.DialogResult = reply; }));
                    continue;
                }
                // Clicked as a user would, again while the box stays open: a box that a modal window
                // has disabled in the window system takes no click.
                try
                {
                    // BeginInvoke throws InvalidOperationException when the form has no handle;
                    // the catch skips the box until a later tick.
                    form.BeginInvoke(new MethodInvoker(delegate
                    {
                        // If the window system reports the box disabled, this attempt does nothing
                        // and the next tick tries again.
                        if (!(bool)IsEnabled.Invoke(null, new object[] { form.Handle })) return;
                        // Button captions are compared with the & mnemonic marker removed, so
                        // DialogResult.Yes clicks the button captioned "&Yes".
                        foreach (Control control in form.Controls)
                            if (control is Button && control.Text.Replace("&", "") == reply.ToString()) ((Button)control).PerformClick();
                    }));
                }
                catch (InvalidOperationException)
                {
                }
            }
        }

        public void Dispose()
        {
            // Stopping the timer means any box still open afterwards gets no answer.
            timer.Dispose();
        }
    }
}
