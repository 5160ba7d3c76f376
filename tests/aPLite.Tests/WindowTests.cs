using System.Windows.Forms;
using Xunit;

namespace SELVARIA.AuthorPoint.Lite.Tests
{
    /// <summary>stubs/user32: an open window is found by its title and raised, not opened twice.</summary>
    public class WindowTests
    {
        /// <summary>
        /// Under Xvfb no window manager acts on Mono's request to minimize a form (it stays shown,
        /// WindowState Normal), so what is checked is that the one Import window is found and raised.
        /// </summary>
        [Fact]
        public void ImportAgainRaisesTheOpenImportWindow()
        {
            Harness.ClearUserData();
            Main main = Harness.StartMain();
            Harness.WaitUntil(() => Harness.FindForm("Import") != null);
            Form import = Harness.FindForm("Import");
            Assert.NotSame(import, Form.ActiveForm);
            Harness.Click(main, "importToolStripButton");
            Harness.WaitUntil(() => Form.ActiveForm == import);
            Assert.Single(Harness.OpenForms().FindAll(form => form.Text == "Import"));
            main.Close();
        }
    }
}
