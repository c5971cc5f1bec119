using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SmartContacts
{
    /// <summary>
    /// Shown instead of the search pane while there is no contact database, i.e. on first run.
    /// Its button builds the database through FirstStartForm.
    /// </summary>
    internal class BlankControl : XtraUserControl
    {
        private LabelControl infoLabel;
        private SimpleButton buildButton;

        public BlankControl()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            infoLabel = new LabelControl();
            buildButton = new SimpleButton();
            SuspendLayout();
            infoLabel.Appearance.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Pixel);
            infoLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
            infoLabel.Location = new Point(12, 20);
            infoLabel.Name = "infoLabel";
            infoLabel.Size = new Size(236, 100);
            infoLabel.Text = "Your contact list has not been built yet. Build it now from your address book " +
                             "and the e-mails you have sent.";
            buildButton.Appearance.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Pixel);
            buildButton.Appearance.Options.UseFont = true;
            buildButton.Location = new Point(12, 130);
            buildButton.Name = "buildButton";
            buildButton.Size = new Size(236, 31);
            buildButton.Text = "Build contact list";
            buildButton.Click += buildButton_Click;
            Controls.Add(infoLabel);
            Controls.Add(buildButton);
            Name = "BlankControl";
            Size = new Size(260, 400);
            ResumeLayout(false);
        }

        /// <summary>
        /// Once the database is built the pane state is set again, which shows the search view.
        /// </summary>
        private void buildButton_Click(object sender, EventArgs e)
        {
            using (var firstStartForm = new FirstStartForm())
            {
                firstStartForm.ShowDialog();
            }
            AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.FormState);
        }
    }
}
