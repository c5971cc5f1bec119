/*
 * Shows the about box for the add-in. The constructor builds the fixed layout, fills in the
 * version from Utils.GetAppVersion, and takes the licence line from an AdxThreadInfo that is
 * disposed straight after. The home, support and buy buttons each pass a page address or support
 * mail text to Process.Start, and OK closes the form.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using SmartContacts;

namespace ComAddIn
{
    /// <summary>
    /// The add-in's name, version and licence state, with links to the home page, the support mail
    /// and, while the copy is not activated, the purchase page.
    /// </summary>
    public class AboutForm : XtraForm
    {
        private LabelControl nameLabel;
        private LabelControl versionLabel;
        private LabelControl licenceLabel;
        private PictureButton homeButton;
        private PictureButton supportButton;
        private SimpleButton buyButton;
        private SimpleButton closeButton;

        public AboutForm()
        {
            InitializeComponent();
            versionLabel.Text = "Version " + Utils.GetAppVersion();
            using (var info = new AdxThreadInfo())
            {
                // Activation is checked before the trial count. A TrialDays of 0 or less reads as
                // an ended trial, and 5 gives "Trial version: 5 days left".
                if (info.ActivatedVersion)
                {
                    licenceLabel.Text = "Activated version";
                }
                else if (info.TrialDays > 0)
                {
                    licenceLabel.Text = string.Format("Trial version: {0} days left", info.TrialDays);
                }
                else
                {
                    licenceLabel.Text = "The trial period has ended";
                }
                // Buy now is hidden only for an activated copy, so it shows both during the trial
                // and after the trial has ended.
                buyButton.Visible = !info.ActivatedVersion;
            }
        }

        private void InitializeComponent()
        {
            nameLabel = new LabelControl();
            versionLabel = new LabelControl();
            licenceLabel = new LabelControl();
            homeButton = new PictureButton();
            supportButton = new PictureButton();
            buyButton = new SimpleButton();
            closeButton = new SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(homeButton.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(supportButton.Properties)).BeginInit();
            SuspendLayout();
            nameLabel.Appearance.Font = new Font("Segoe UI", 20F, FontStyle.Regular, GraphicsUnit.Pixel);
            nameLabel.Location = new Point(16, 14);
            nameLabel.Name = "nameLabel";
            nameLabel.Text = "Smart Contacts for Microsoft Outlook";
            versionLabel.Appearance.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Pixel);
            versionLabel.Location = new Point(16, 52);
            versionLabel.Name = "versionLabel";
            licenceLabel.Appearance.Font = new Font("Segoe UI", 15F, FontStyle.Regular, GraphicsUnit.Pixel);
            licenceLabel.Location = new Point(16, 76);
            licenceLabel.Name = "licenceLabel";
            homeButton.EditValue = SmartContacts.Properties.Resources.AboutHome;
            homeButton.Location = new Point(16, 110);
            homeButton.Name = "homeButton";
            homeButton.Properties.AllowFocused = false;
            homeButton.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            homeButton.Properties.ShowMenu = false;
            homeButton.Size = new Size(32, 32);
            homeButton.ToolTip = "Visit the home page";
            homeButton.Click += homeButton_Click;
            supportButton.EditValue = SmartContacts.Properties.Resources.AboutSupport;
            supportButton.Location = new Point(56, 110);
            supportButton.Name = "supportButton";
            supportButton.Properties.AllowFocused = false;
            supportButton.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            supportButton.Properties.ShowMenu = false;
            supportButton.Size = new Size(32, 32);
            supportButton.ToolTip = "Write to support";
            supportButton.Click += supportButton_Click;
            buyButton.Location = new Point(194, 156);
            buyButton.Name = "buyButton";
            buyButton.Size = new Size(90, 31);
            buyButton.TabIndex = 1;
            buyButton.Text = "Buy now";
            buyButton.Click += buyButton_Click;
            closeButton.Location = new Point(294, 156);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(90, 31);
            closeButton.TabIndex = 0;
            closeButton.Text = "OK";
            closeButton.Click += closeButton_Click;
            AcceptButton = closeButton;
            CancelButton = closeButton;
            ClientSize = new Size(400, 200);
            Controls.Add(nameLabel);
            Controls.Add(versionLabel);
            Controls.Add(licenceLabel);
            Controls.Add(homeButton);
            Controls.Add(supportButton);
            Controls.Add(buyButton);
            Controls.Add(closeButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "About Smart Contacts";
            ((System.ComponentModel.ISupportInitialize)(homeButton.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(supportButton.Properties)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        private void buyButton_Click(object sender, EventArgs e)
        {
            Process.Start(Consts.ProductBuyPage);
        }

        /// <summary>
        /// The form is shown modeless, so the button closes it itself.
        /// </summary>
        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void homeButton_Click(object sender, EventArgs e)
        {
            Process.Start(Consts.ProductHomePage);
        }

        private void supportButton_Click(object sender, EventArgs e)
        {
            Process.Start(Utils.GenerateSupportMail());
        }
    }
}
