using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

namespace SmartContacts
{
    partial class MainForm
    {
        #region Fields

        private IContainer components;
        private PanelControl panelControl1;
        private PanelControl bottomPanel;
        private PanelControl headPanel;
        private PanelControl centerPanel;
        private LabelControl nameLabel;
        private PictureButton settingsButton;
        private PictureButton helpButton;
        private PictureButton IxneNexButton;
        private PictureButton supportButton;
        private PictureButton minimizeButton;
        private PictureButton keyButton;

        #endregion

        #region Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            panelControl1 = new PanelControl();
            centerPanel = new PanelControl();
            bottomPanel = new PanelControl();
            keyButton = new PictureButton();
            IxneNexButton = new PictureButton();
            supportButton = new PictureButton();
            helpButton = new PictureButton();
            settingsButton = new PictureButton();
            headPanel = new PanelControl();
            minimizeButton = new PictureButton();
            nameLabel = new LabelControl();
            ((ISupportInitialize)(panelControl1)).BeginInit();
            panelControl1.SuspendLayout();
            ((ISupportInitialize)(centerPanel)).BeginInit();
            ((ISupportInitialize)(bottomPanel)).BeginInit();
            bottomPanel.SuspendLayout();
            ((ISupportInitialize)(keyButton.Properties)).BeginInit();
            ((ISupportInitialize)(IxneNexButton.Properties)).BeginInit();
            ((ISupportInitialize)(supportButton.Properties)).BeginInit();
            ((ISupportInitialize)(helpButton.Properties)).BeginInit();
            ((ISupportInitialize)(settingsButton.Properties)).BeginInit();
            ((ISupportInitialize)(headPanel)).BeginInit();
            headPanel.SuspendLayout();
            ((ISupportInitialize)(minimizeButton.Properties)).BeginInit();
            SuspendLayout();
            // 
            // panelControl1
            // 
            panelControl1.Appearance.BorderColor = Color.Black;
            panelControl1.Appearance.Options.UseBorderColor = true;
            panelControl1.BorderStyle = BorderStyles.NoBorder;
            panelControl1.Controls.Add(this.centerPanel);
            panelControl1.Controls.Add(this.bottomPanel);
            panelControl1.Controls.Add(this.headPanel);
            panelControl1.Dock = DockStyle.Fill;
            panelControl1.Location = new Point(0, 0);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new Size(260, 457);
            panelControl1.TabIndex = 3;
            // 
            // centerPanel
            // 
            centerPanel.BorderStyle = BorderStyles.NoBorder;
            centerPanel.Dock = DockStyle.Fill;
            centerPanel.Location = new Point(0, 50);
            centerPanel.Name = "centerPanel";
            centerPanel.Size = new Size(260, 371);
            centerPanel.TabIndex = 3;
            // 
            // bottomPanel
            // 
            bottomPanel.Appearance.BackColor = Color.FromArgb(((int)(((byte)(23)))), ((int)(((byte)(23)))), ((int)(((byte)(23)))));
            bottomPanel.Appearance.Options.UseBackColor = true;
            bottomPanel.BorderStyle = BorderStyles.NoBorder;
            bottomPanel.Controls.Add(this.keyButton);
            bottomPanel.Controls.Add(this.IxneNexButton);
            bottomPanel.Controls.Add(this.supportButton);
            bottomPanel.Controls.Add(this.helpButton);
            bottomPanel.Controls.Add(this.settingsButton);
            bottomPanel.Dock = DockStyle.Bottom;
            bottomPanel.Location = new Point(0, 421);
            bottomPanel.Name = "bottomPanel";
            bottomPanel.Size = new Size(260, 36);
            bottomPanel.TabIndex = 2;
            // 
            // keyButton
            // 
            keyButton.EditValue = Properties.Resources.Key;
            keyButton.HoverImage = null;
            keyButton.Location = new Point(99, 7);
            keyButton.Name = "keyButton";
            keyButton.NormalImage = null;
            keyButton.Properties.AllowFocused = false;
            keyButton.Properties.Appearance.BackColor = Color.Transparent;
            keyButton.Properties.Appearance.Options.UseBackColor = true;
            keyButton.Properties.BorderStyle = BorderStyles.NoBorder;
            keyButton.Properties.ShowMenu = false;
            keyButton.SelectedImage = null;
            keyButton.Size = new Size(28, 20);
            keyButton.TabIndex = 5;
            keyButton.ToolTip = "Enter key";
            keyButton.Visible = false;
            keyButton.Click += keyButton_Click;
            // 
            // IxneNexButton
            // 
            IxneNexButton.Cursor = Cursors.Hand;
            IxneNexButton.Dock = DockStyle.Right;
            IxneNexButton.EditValue = Properties.Resources.IxneNex;
            IxneNexButton.HoverImage = Properties.Resources.IxneNex_h;
            IxneNexButton.Location = new Point(160, 0);
            IxneNexButton.Name = "IxneNexButton";
            IxneNexButton.NormalImage = Properties.Resources.IxneNex;
            IxneNexButton.Properties.AllowFocused = false;
            IxneNexButton.Properties.Appearance.BackColor = Color.Transparent;
            IxneNexButton.Properties.Appearance.Options.UseBackColor = true;
            IxneNexButton.Properties.BorderStyle = BorderStyles.NoBorder;
            IxneNexButton.Properties.ShowMenu = false;
            IxneNexButton.SelectedImage = null;
            IxneNexButton.Size = new Size(100, 36);
            IxneNexButton.TabIndex = 4;
            IxneNexButton.Click += IxneNexButton_Click;
            // 
            // supportButton
            // 
            supportButton.EditValue = Properties.Resources.i;
            supportButton.HoverImage = Properties.Resources.i_h;
            supportButton.Location = new Point(66, 7);
            supportButton.Name = "supportButton";
            supportButton.NormalImage = Properties.Resources.i;
            supportButton.Properties.AllowFocused = false;
            supportButton.Properties.Appearance.BackColor = Color.Transparent;
            supportButton.Properties.Appearance.Options.UseBackColor = true;
            supportButton.Properties.BorderStyle = BorderStyles.NoBorder;
            supportButton.Properties.ShowMenu = false;
            supportButton.SelectedImage = null;
            supportButton.Size = new Size(23, 20);
            supportButton.TabIndex = 3;
            supportButton.ToolTip = "See the add-in version details";
            supportButton.ToolTipTitle = "About";
            supportButton.Click += supportButton_Click;
            // 
            // helpButton
            // 
            helpButton.EditValue = Properties.Resources.quest;
            helpButton.HoverImage = Properties.Resources.quest_h;
            helpButton.Location = new Point(40, 8);
            helpButton.Name = "helpButton";
            helpButton.NormalImage = Properties.Resources.quest;
            helpButton.Properties.AllowFocused = false;
            helpButton.Properties.Appearance.BackColor = Color.Transparent;
            helpButton.Properties.Appearance.Options.UseBackColor = true;
            helpButton.Properties.BorderStyle = BorderStyles.NoBorder;
            helpButton.Properties.ShowMenu = false;
            helpButton.SelectedImage = null;
            helpButton.Size = new Size(23, 20);
            helpButton.TabIndex = 2;
            helpButton.ToolTip = "Open help file";
            helpButton.ToolTipTitle = "Help";
            helpButton.Click += helpButton_Click;
            // 
            // settingsButton
            // 
            settingsButton.EditValue = global::SmartContacts.Properties.Resources.Settings;
            settingsButton.HoverImage = Properties.Resources.setings_h;
            settingsButton.Location = new Point(12, 8);
            settingsButton.Name = "settingsButton";
            settingsButton.NormalImage = global::SmartContacts.Properties.Resources.Settings;
            settingsButton.Properties.AllowFocused = false;
            settingsButton.Properties.Appearance.BackColor = Color.Transparent;
            settingsButton.Properties.Appearance.Options.UseBackColor = true;
            settingsButton.Properties.BorderStyle = BorderStyles.NoBorder;
            settingsButton.Properties.ShowMenu = false;
            settingsButton.SelectedImage = null;
            settingsButton.Size = new Size(20, 20);
            settingsButton.TabIndex = 1;
            settingsButton.ToolTip = "Change the add-in's settings";
            settingsButton.ToolTipTitle = "Settings";
            settingsButton.Click += settingsButton_Click;
            // 
            // headPanel
            // 
            headPanel.Appearance.BackColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(132)))), ((int)(((byte)(184)))));
            headPanel.Appearance.Options.UseBackColor = true;
            headPanel.BorderStyle = BorderStyles.NoBorder;
            headPanel.Controls.Add(this.minimizeButton);
            headPanel.Controls.Add(this.nameLabel);
            headPanel.Dock = DockStyle.Top;
            headPanel.Location = new Point(0, 0);
            headPanel.Name = "headPanel";
            headPanel.Size = new Size(260, 50);
            headPanel.TabIndex = 0;
            // 
            // minimizeButton
            // 
            minimizeButton.Dock = DockStyle.Right;
            minimizeButton.EditValue = global::SmartContacts.Properties.Resources.ArrowRight;
            minimizeButton.HoverImage = null;
            minimizeButton.Location = new Point(225, 0);
            minimizeButton.Name = "minimizeButton";
            minimizeButton.NormalImage = null;
            minimizeButton.Properties.AllowFocused = false;
            minimizeButton.Properties.Appearance.BackColor = Color.Transparent;
            minimizeButton.Properties.Appearance.Options.UseBackColor = true;
            minimizeButton.Properties.BorderStyle = BorderStyles.NoBorder;
            minimizeButton.Properties.ShowMenu = false;
            minimizeButton.SelectedImage = null;
            minimizeButton.Size = new Size(35, 50);
            minimizeButton.TabIndex = 1;
            minimizeButton.Click += minimizeButton_Click;
            // 
            // nameLabel
            // 
            nameLabel.Appearance.Font = new Font("Segoe UI Light", 26F, FontStyle.Regular, GraphicsUnit.Pixel, 0);
            nameLabel.Appearance.ForeColor = Color.White;
            nameLabel.Location = new Point(12, 7);
            nameLabel.Name = "nameLabel";
            nameLabel.ShowLineShadow = false;
            nameLabel.Size = new Size(160, 36);
            nameLabel.TabIndex = 0;
            nameLabel.Text = "SmartContacts";
            // 
            // MainForm
            // 
            AutoScaleMode = AutoScaleMode.None;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new Size(260, 457);
            Controls.Add(this.panelControl1);
            DoubleBuffered = true;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            KeyPreview = true;
            Location = new Point(0, 0);
            Name = "MainForm";
            Text = "SearchForm";
            ADXBeforeFormShow += MainForm_ADXBeforeFormShow;
            Load += MainForm_Load;
            KeyDown += MainForm_KeyDown;
            Resize += MainForm_Resize;
            ((ISupportInitialize)(panelControl1)).EndInit();
            panelControl1.ResumeLayout(false);
            ((ISupportInitialize)(centerPanel)).EndInit();
            ((ISupportInitialize)(bottomPanel)).EndInit();
            bottomPanel.ResumeLayout(false);
            ((ISupportInitialize)(keyButton.Properties)).EndInit();
            ((ISupportInitialize)(IxneNexButton.Properties)).EndInit();
            ((ISupportInitialize)(supportButton.Properties)).EndInit();
            ((ISupportInitialize)(helpButton.Properties)).EndInit();
            ((ISupportInitialize)(settingsButton.Properties)).EndInit();
            ((ISupportInitialize)(headPanel)).EndInit();
            headPanel.ResumeLayout(false);
            headPanel.PerformLayout();
            ((ISupportInitialize)(minimizeButton.Properties)).EndInit();
            ResumeLayout(false);

        }

        #endregion
    }
}
