/*
 * A fixed-size, borderless white window centred on the screen, with the product title in large
 * bold type filling it.
 */
namespace NormeVo
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The borderless start-up window shown while the main window is built.
    /// </summary>
    public class frmSplash : Form
    {
        public frmSplash()
        {
            Label titleLabel = new Label();
            titleLabel.Dock = DockStyle.Fill;
            titleLabel.Font = new Font(FontFamily.GenericSansSerif, 20f, FontStyle.Bold);
            // A new Product is made only to read its title, so the splash shows the same pd_title
            // that SaveData puts in its caption.
            titleLabel.Text = new Product().pd_title;
            titleLabel.TextAlign = ContentAlignment.MiddleCenter;
            Controls.Add(titleLabel);
            BackColor = Color.White;
            ClientSize = new Size(360, 180);
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
        }
    }
}
