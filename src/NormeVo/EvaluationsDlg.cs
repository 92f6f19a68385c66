/*
 * A fixed-size dialog with a title, two text lines, a note and a logo above three buttons.
 * Continue closes only this dialog, Exit ends the whole application, and Buy opens the purchase
 * link of CurrentProduct. The product name is read once, when the dialog is built, and is appended
 * to the title on load.
 */
using System.Runtime.CompilerServices;

namespace NormeVo
{
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows.Forms;

    public class EvaluationsDlg : Form
    {
        /// <summary>
        /// This holds Form1.PdName as it was at construction, so a later reassignment of PdName
        /// does not reach a dialog that already exists.
        /// </summary>
        private string productName;
        private IContainer components;
        private Label labelTitle;
        private Label labelLine1;
        private Label labelLine2;
        private Label labelNote;
        private Button buttonContinue;
        private Button buttonBuy;
        private Button buttonExit;
        private PictureBox pictureLogo;
        private Product currentProduct;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public EvaluationsDlg()
        {
            this.productName = Form1.PdName;
            this.InitializeComponent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EvaluationsDlg_Load(object sender, EventArgs e)
        {
            // The name is appended, so the title text set in InitializeComponent acts as a prefix.
            this.labelTitle.Text = this.labelTitle.Text + this.productName;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonExit_Click(object sender, EventArgs e)
        {
            // This ends the whole application, not just this dialog.
            Application.Exit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonBuy_Click(object sender, EventArgs e)
        {
            // The caller must assign CurrentProduct before Buy is clicked. An empty link leaves
            // the button doing nothing.
            if ((this.CurrentProduct.pd_buyurl != ""))
            {
                Process.Start(this.CurrentProduct.pd_buyurl);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void buttonContinue_Click(object sender, EventArgs e)
        {
            // Only this dialog closes, and control returns to whoever showed it.
            this.Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeComponent()
        {
            ComponentResourceManager manager = new ComponentResourceManager(typeof(EvaluationsDlg));
            this.labelTitle = new Label();
            this.labelLine1 = new Label();
            this.labelLine2 = new Label();
            this.labelNote = new Label();
            this.pictureLogo = new PictureBox();
            this.buttonExit = new Button();
            this.buttonBuy = new Button();
            this.buttonContinue = new Button();
            ((ISupportInitialize) this.pictureLogo).BeginInit();
            base.SuspendLayout();
            this.labelTitle.AutoSize = true;
            this.labelTitle.Font = new Font(StringTable.LocalizedText.DqdLB1UjpI(0), 12.25f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
            this.labelTitle.Location = new Point(0x16, 0x16);
            this.labelTitle.Name = StringTable.LocalizedText.DqdLB1UjpI(0x2c);
            this.labelTitle.Size = new Size(0x9a, 0x10);
            this.labelTitle.TabIndex = 0;
            this.labelTitle.Text = StringTable.LocalizedText.DqdLB1UjpI(60);
            this.labelLine1.AutoSize = true;
            this.labelLine1.Font = new Font(StringTable.LocalizedText.DqdLB1UjpI(0), 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.labelLine1.Location = new Point(0x16, 0x35);
            this.labelLine1.Name = StringTable.LocalizedText.DqdLB1UjpI(106);
            this.labelLine1.Size = new Size(0x22d, 15);
            this.labelLine1.TabIndex = 1;
            this.labelLine1.Text = StringTable.LocalizedText.DqdLB1UjpI(0x7a);
            this.labelLine2.AutoSize = true;
            this.labelLine2.Font = new Font(StringTable.LocalizedText.DqdLB1UjpI(0), 12f, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            this.labelLine2.Location = new Point(0x16, 0x54);
            this.labelLine2.Name = StringTable.LocalizedText.DqdLB1UjpI(0x14c);
            this.labelLine2.Size = new Size(0x1ed, 15);
            this.labelLine2.TabIndex = 2;
            this.labelLine2.Text = StringTable.LocalizedText.DqdLB1UjpI(0x15c);
            this.labelNote.AutoSize = true;
            this.labelNote.Font = new Font(StringTable.LocalizedText.DqdLB1UjpI(0), 11f, FontStyle.Bold, GraphicsUnit.Pixel, 0);
            this.labelNote.Location = new Point(0x60, 0x76);
            this.labelNote.Name = StringTable.LocalizedText.DqdLB1UjpI(0x20a);
            this.labelNote.Size = new Size(0x144, 13);
            this.labelNote.TabIndex = 3;
            this.labelNote.Text = StringTable.LocalizedText.DqdLB1UjpI(0x21a);
            this.pictureLogo.Image = NormeVo.Properties.Resources.xdTReMBVyA();
            this.pictureLogo.Location = new Point(0x1fd, 0);
            this.pictureLogo.Name = StringTable.LocalizedText.DqdLB1UjpI(0x28e);
            this.pictureLogo.Size = new Size(0x46, 50);
            this.pictureLogo.TabIndex = 7;
            this.pictureLogo.TabStop = false;
            this.buttonExit.Image = NormeVo.Properties.Resources.V1yR7xxKcH();
            this.buttonExit.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonExit.Location = new Point(370, 0x97);
            this.buttonExit.Name = StringTable.LocalizedText.DqdLB1UjpI(680);
            this.buttonExit.Size = new Size(0x66, 0x27);
            this.buttonExit.TabIndex = 6;
            this.buttonExit.Text = StringTable.LocalizedText.DqdLB1UjpI(0x2ba);
            this.buttonExit.UseVisualStyleBackColor = true;
            this.buttonExit.Click += new EventHandler(this.buttonExit_Click);
            this.buttonBuy.Image = NormeVo.Properties.Resources.cbIR3Xrgx9();
            this.buttonBuy.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonBuy.Location = new Point(0xeb, 0x97);
            this.buttonBuy.Name = StringTable.LocalizedText.DqdLB1UjpI(0x2c6);
            this.buttonBuy.Size = new Size(0x81, 0x27);
            this.buttonBuy.TabIndex = 5;
            this.buttonBuy.Text = StringTable.LocalizedText.DqdLB1UjpI(0x2d8);
            this.buttonBuy.UseVisualStyleBackColor = true;
            this.buttonBuy.Click += new EventHandler(this.buttonBuy_Click);
            this.buttonContinue.Image = NormeVo.Properties.Resources.EUARGQ3Wma();
            this.buttonContinue.ImageAlign = ContentAlignment.MiddleLeft;
            this.buttonContinue.Location = new Point(50, 0x97);
            this.buttonContinue.Name = StringTable.LocalizedText.DqdLB1UjpI(0x2ea);
            this.buttonContinue.Size = new Size(0xb3, 0x27);
            this.buttonContinue.TabIndex = 4;
            this.buttonContinue.Text = StringTable.LocalizedText.DqdLB1UjpI(0x2fc);
            this.buttonContinue.UseVisualStyleBackColor = true;
            this.buttonContinue.Click += new EventHandler(this.buttonContinue_Click);
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x245, 0xca);
            base.Controls.Add(this.pictureLogo);
            base.Controls.Add(this.buttonExit);
            base.Controls.Add(this.buttonBuy);
            base.Controls.Add(this.buttonContinue);
            base.Controls.Add(this.labelNote);
            base.Controls.Add(this.labelLine2);
            base.Controls.Add(this.labelLine1);
            base.Controls.Add(this.labelTitle);
            base.FormBorderStyle = FormBorderStyle.FixedDialog;
            base.Icon = (Icon) manager.GetObject(StringTable.LocalizedText.DqdLB1UjpI(0x32e));
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = StringTable.LocalizedText.DqdLB1UjpI(0x346);
            this.Text = StringTable.LocalizedText.DqdLB1UjpI(870);
            base.Load += new EventHandler(this.EvaluationsDlg_Load);
            ((ISupportInitialize) this.pictureLogo).EndInit();
            base.ResumeLayout(false);
            base.PerformLayout();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public Product CurrentProduct
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.currentProduct;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.currentProduct = value;
            }
        }
    }
}
