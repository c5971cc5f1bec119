/*
 * Lets the user edit the settings kept in Config. The constructor copies each value into its
 * control, and OK writes them all back before asking the add-in to reload the search pane and then
 * the pane container. Cancel closes only through its DialogResult and saves nothing. The reload
 * button rebuilds the contact database whenever it is pressed, whether the dialog later ends with
 * OK or Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace SmartContacts
{
    /// <summary>
    /// Edits the user's settings. OK saves them all and reloads every pane; Cancel leaves them as
    /// they were. The contact list can also be rebuilt from here.
    /// </summary>
    public class SettingsForm : XtraForm
    {
        private LabelControl recentLabel;
        private LabelControl frequentLabel;
        private LabelControl favoritesLabel;
        private LabelControl defaultActionLabel;
        private LabelControl minimizedViewLabel;
        private NumericUpDown recentEdit;
        private NumericUpDown frequentEdit;
        private NumericUpDown favoritesEdit;
        private CheckBox pictureCheckBox;
        private ComboBox defaultActionComboBox;
        private ComboBox minimizedViewComboBox;
        private SimpleButton reloadButton;
        private SimpleButton okButton;
        private SimpleButton cancelButton;

        public SettingsForm()
        {
            InitializeComponent();
            // InitializeComponent has already set each editor's Maximum to 50. NumericUpDown.Value
            // throws ArgumentOutOfRangeException for a number outside 0 to 50, so the stored
            // counts must stay in that range.
            recentEdit.Value = Config.RecentContactsNumber;
            frequentEdit.Value = Config.FrequentContactsNumber;
            favoritesEdit.Value = Config.FavoritesContactsNumber;
            pictureCheckBox.Checked = Config.ContactPicture;
            // Index 0 is the new e-mail (DefaultAction true), 1 the contact card.
            defaultActionComboBox.SelectedIndex = Config.DefaultAction ? 0 : 1;
            // Items follow the order of Consts.ContactGroup.
            minimizedViewComboBox.SelectedIndex = (int)Config.MinimizedView;
        }

        private void InitializeComponent()
        {
            recentLabel = new LabelControl();
            frequentLabel = new LabelControl();
            favoritesLabel = new LabelControl();
            defaultActionLabel = new LabelControl();
            minimizedViewLabel = new LabelControl();
            recentEdit = new NumericUpDown();
            frequentEdit = new NumericUpDown();
            favoritesEdit = new NumericUpDown();
            pictureCheckBox = new CheckBox();
            defaultActionComboBox = new ComboBox();
            minimizedViewComboBox = new ComboBox();
            reloadButton = new SimpleButton();
            okButton = new SimpleButton();
            cancelButton = new SimpleButton();
            SuspendLayout();
            recentLabel.Location = new Point(16, 18);
            recentLabel.Text = "Recent contacts shown";
            recentEdit.Location = new Point(220, 14);
            recentEdit.Size = new Size(60, 22);
            recentEdit.Maximum = 50;
            frequentLabel.Location = new Point(16, 48);
            frequentLabel.Text = "Frequent contacts shown";
            frequentEdit.Location = new Point(220, 44);
            frequentEdit.Size = new Size(60, 22);
            frequentEdit.Maximum = 50;
            favoritesLabel.Location = new Point(16, 78);
            favoritesLabel.Text = "Favorite contacts shown";
            favoritesEdit.Location = new Point(220, 74);
            favoritesEdit.Size = new Size(60, 22);
            favoritesEdit.Maximum = 50;
            pictureCheckBox.Location = new Point(16, 104);
            pictureCheckBox.Size = new Size(264, 24);
            pictureCheckBox.Text = "Show contact pictures";
            defaultActionLabel.Location = new Point(16, 140);
            defaultActionLabel.Text = "Double-click a contact to";
            defaultActionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            defaultActionComboBox.Items.AddRange(new object[] { "Create a new e-mail", "Open the contact card" });
            defaultActionComboBox.Location = new Point(16, 160);
            defaultActionComboBox.Size = new Size(264, 24);
            minimizedViewLabel.Location = new Point(16, 196);
            minimizedViewLabel.Text = "The collapsed pane shows";
            minimizedViewComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            minimizedViewComboBox.Items.AddRange(new object[] { "Recent", "Frequent", "Favorites" });
            minimizedViewComboBox.Location = new Point(16, 216);
            minimizedViewComboBox.Size = new Size(264, 24);
            reloadButton.Location = new Point(16, 256);
            reloadButton.Size = new Size(264, 31);
            reloadButton.Text = "Reload contact list";
            reloadButton.Click += reloadButton_Click;
            okButton.DialogResult = DialogResult.OK;
            okButton.Location = new Point(94, 304);
            okButton.Size = new Size(90, 31);
            okButton.Text = "OK";
            okButton.Click += okButton_Click;
            cancelButton.DialogResult = DialogResult.Cancel;
            cancelButton.Location = new Point(190, 304);
            cancelButton.Size = new Size(90, 31);
            cancelButton.Text = "Cancel";
            AcceptButton = okButton;
            CancelButton = cancelButton;
            ClientSize = new Size(296, 350);
            Controls.AddRange(new Control[] { recentLabel, recentEdit, frequentLabel, frequentEdit, favoritesLabel, favoritesEdit,
                pictureCheckBox, defaultActionLabel, defaultActionComboBox, minimizedViewLabel, minimizedViewComboBox,
                reloadButton, okButton, cancelButton });
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SettingsForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Settings";
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The search pane is reloaded even when hidden, since showing it again does not reload
        /// it; Container then reloads whichever pane is showing, including the collapsed one.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            // The dialog closes after this handler through the button's DialogResult, so every
            // setting is written before ShowDialog returns OK. The 0 to 50 range of the editors
            // keeps each cast to short within bounds.
            Config.RecentContactsNumber = (short)recentEdit.Value;
            Config.FrequentContactsNumber = (short)frequentEdit.Value;
            Config.FavoritesContactsNumber = (short)favoritesEdit.Value;
            Config.ContactPicture = pictureCheckBox.Checked;
            // Index 0 maps back to true and index 1 to false, the inverse of the mapping the
            // constructor uses.
            Config.DefaultAction = defaultActionComboBox.SelectedIndex == 0;
            Config.MinimizedView = (Consts.ContactGroup)minimizedViewComboBox.SelectedIndex;
            AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.SearchControl);
            AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
        }

        /// <summary>
        /// FirstStartForm rebuilds the database and reloads the panes itself.
        /// </summary>
        private void reloadButton_Click(object sender, EventArgs e)
        {
            // The rebuild starts only after the user confirms with OK in the warning. The settings
            // form stays open either way, because this button has no DialogResult.
            if (MessageBox.Show(Consts.ReloadDialogText, Consts.ReloadDialogTitle, MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Warning) == DialogResult.OK)
            {
                using (var firstStartForm = new FirstStartForm())
                {
                    firstStartForm.ShowDialog();
                }
            }
        }
    }
}
