/*
 * Exercises the main window through TestArchive: Start shows it once the evaluation dialog is
 * answered with Continue, and Call and Get reach its private handlers and fields by reflection.
 * The tests cover the bar setting the status label, closing, the string encryption round trip and
 * the license step.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using NormeVo;
using Xunit;
using static Security.Tests.TestArchive;

namespace Security.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsTheMainWindowAfterContinueWithItsOutlookBarJoined()
        {
            Form1 form = Start();
            Assert.True(form.Visible);
            Assert.False(form.IsDisposed);
            var bar = (OutlookStyleControls.OutlookBar)Get(form, "outlookBar");
            string[] expected = { "Mail Folder list", "Contact list", "Calendar list", "Journal list", "Task list", "Note list" };
            for (int i = 0; i < expected.Length; i++)
            {
                // The expected names must follow the bar's button order, since button i must set
                // entry i.
                ClickBarButton(bar, i);
                Assert.Equal(expected[i], ((ToolStripStatusLabel)Get(form, "categoryLabel")).Text);
            }
        }

        internal static void ClickBarButton(OutlookStyleControls.OutlookBar bar, int index)
        {
            // The click lands at x 10, y index*32+16, the middle of the index-th 32-pixel band;
            // index 2 gives y 80.
            Call(bar, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 10, index * 32 + 16, 0));
        }

        [Fact]
        public void CloseLabelClosesTheMainWindow()
        {
            Form1 form = Start();
            Call(form, "closeLabel_Click", null, EventArgs.Empty);
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void EncryptedTextDecryptsToTheSameText()
        {
            string text = "licence ✓ text";
            // A Type target makes Call invoke the static method with no instance.
            string encrypted = (string)Call(typeof(Form1), "EncryptString", text);
            Assert.NotEqual(text, encrypted);
            Assert.Equal(text, (string)Call(typeof(Form1), "DecryptString", encrypted));
        }

        [Fact]
        public void ApplyLicenseLeavesTheProgramUnlicensed()
        {
            Form1 form = Start();
            Call(form, "ApplyLicense");
            // A bare License document given to SetLicense must throw.
            Assert.ThrowsAny<Exception>(() => new Aspose.Email.License().SetLicense(new MemoryStream(Encoding.UTF8.GetBytes("<License/>"))));
            form.Close();
        }
    }
}
