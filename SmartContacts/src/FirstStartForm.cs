/*
 * Runs the first-start data import as a modal progress dialog: once the form is shown, a worker
 * thread walks five steps (create the database, read contact folders, count sent mail, read sent
 * mail, save) and pushes every label and progress-bar change back to the UI thread through Invoke.
 * Config.FirstStart is set on load and cleared only after a save succeeds, so every close path
 * goes through CancelProcess. That method stops the worker if it is still running, saves partial
 * data while the flag is still set, and then reloads the panes.
 */
#region

using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;

#endregion

namespace SmartContacts {
    public class FirstStartForm : XtraForm {
        private IContainer components;
        private PanelControl panelControl1;
        private ProgressBarControl progressBarControl;
        private SimpleButton cancelButton;
        private LabelControl progressLabel;
        /// <summary>
        /// Percentage last seen by ProgressBarValueIncChange, kept in step with ProgressPercentage
        /// after each increment.
        /// </summary>
        private short currentPercentage;
        /// <summary>
        /// Worker running ProcessData; set in the Shown handler and checked, aborted and joined by
        /// CancelProcess.
        /// </summary>
        private Thread thread;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region delegates

        private delegate void ProgressBarHandler(int value);

        private delegate void ProgressBarMaxValueHandler(int value);

        private delegate void ProgressBarIncHandler();

        private delegate void ProgressLabelHandler(String value);

        private delegate void CloseHandler();

        #endregion delegates

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.progressLabel = new DevExpress.XtraEditors.LabelControl();
            this.progressBarControl = new DevExpress.XtraEditors.ProgressBarControl();
            this.cancelButton = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl.Properties)).BeginInit();
            this.SuspendLayout();
            this.panelControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.panelControl1.Controls.Add(this.progressLabel);
            this.panelControl1.Controls.Add(this.progressBarControl);
            this.panelControl1.Controls.Add(this.cancelButton);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelControl1.Location = new System.Drawing.Point(0, 0);
            this.panelControl1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(382, 140);
            this.panelControl1.TabIndex = 0;
            this.progressLabel.Appearance.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.progressLabel.Location = new System.Drawing.Point(18, 15);
            this.progressLabel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.progressLabel.Name = "progressLabel";
            this.progressLabel.Size = new System.Drawing.Size(93, 20);
            this.progressLabel.TabIndex = 4;
            this.progressLabel.Text = "Progress label";
            this.progressBarControl.EditValue = "0";
            this.progressBarControl.Location = new System.Drawing.Point(18, 50);
            this.progressBarControl.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.progressBarControl.Name = "progressBarControl";
            this.progressBarControl.Properties.Appearance.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.progressBarControl.Properties.ShowTitle = true;
            this.progressBarControl.Size = new System.Drawing.Size(346, 20);
            this.progressBarControl.TabIndex = 3;
            this.cancelButton.AllowFocus = true;
            this.cancelButton.Appearance.Font = new System.Drawing.Font("Segoe UI", 15F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
            this.cancelButton.Appearance.Options.UseFont = true;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Location = new System.Drawing.Point(274, 90);
            this.cancelButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(90, 31);
            this.cancelButton.TabIndex = 1;
            this.cancelButton.Text = "Stop";
            this.cancelButton.Click += new System.EventHandler(this.cancelButton_Click);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(382, 140);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FirstStartForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FirstStartForm";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FirstStartForm_FormClosing);
            this.Load += new System.EventHandler(this.FirstStartForm_Load);
            this.Shown += new System.EventHandler(this.FirstStartForm_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl.Properties)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        public FirstStartForm() {
            InitializeComponent();
        }

        private short ProgressPercentage {
            // The bar value is stored as text, so it is parsed and divided by 100 with integer
            // division: "250" gives 2 and "99" gives 0.
            get { return Convert.ToInt16(Convert.ToInt32(progressBarControl.Text)/100); }
        }

        private void CloseChange() {
            Close();
        }

        #region form operations

        private void FirstStartForm_Load(object sender, EventArgs e) {
            Text = Consts.ProductName;
            // Set before the worker starts, so a close at any point before step 5 finishes leads
            // CancelProcess to attempt a save.
            Config.FirstStart = true;
        }

        private void FirstStartForm_Shown(object sender, EventArgs e) {
            // Started once the form is shown: under Mono the form records its UI thread only then,
            // and before that its Invoke runs the call on the worker itself.
            thread = new Thread(ProcessData);
            thread.Start();
        }

        /// <summary>
        /// Runs on the worker thread. Each UI change goes through Invoke, which blocks until the UI
        /// thread has applied it, so the label, value and maximum stay in step order.
        /// </summary>
        private void ProcessData() {
            Utils.Log("ProcessData");
            try {
                ProgressBarHandler setProgressBarValue = ProgressBarChange;
                ProgressLabelHandler setProgressLabel = ProgressLabelChange;
                ProgressBarMaxValueHandler setProgressBarMaxValue = ProgressBarMaxValueChange;
                ContactController.ProgressInc progressInc = ProgressBarValueInc;

                /* Step 1: Creating a database */
                Utils.Log("Step " + Consts.ReloadStep1);
                Invoke(setProgressLabel, Consts.ReloadStep1);
                Invoke(setProgressBarValue, new object[]{0});
                // On the UI thread, so no paint of an open pane reads the tables while they are
                // dropped and created again.
                Invoke((MethodInvoker)AddinModule.CurrentInstance.ContactController.CreateDB);
                Invoke(setProgressBarValue, new object[]{100});
                // Short pauses let the finished 100 value stay visible before the next step resets
                // the bar.
                Thread.Sleep(500);

                /* Step 2: Reading contacts folders */
                Utils.Log("Step " + Consts.ReloadStep2);
                Invoke(setProgressLabel, Consts.ReloadStep2);
                Invoke(setProgressBarValue, new object[]{0});
                var contactsItemCount = AddinModule.CurrentInstance.ContactController.CountContacts();
                // The maximum becomes the contact count, and ProcessContactFolders advances the
                // bar by one per call to progressInc. With 40 contacts, the bar fills at 40.
                Invoke(setProgressBarMaxValue, new object[]{contactsItemCount});
                AddinModule.CurrentInstance.ContactController.ProcessContactFolders(progressInc);
                // The value is not reset here; the maximum goes back to 100 so that step 3 can set
                // values on a 0 to 100 scale.
                Invoke(setProgressBarMaxValue, new object[]{100});
                Thread.Sleep(500);

                /* Step 3: Preparing sent mail email addresses */
                Utils.Log("Step " + Consts.ReloadStep3);
                Invoke(setProgressLabel, Consts.ReloadStep3);
                Invoke(setProgressBarValue, new object[]{0});
                var sentMailItemCount = AddinModule.CurrentInstance.ContactController.CountSentMails();
                Invoke(setProgressBarValue, new object[]{100});
                // The maximum is set to the sent-mail count only after the value reaches 100; step
                // 4 then restarts the value at 0 on that scale.
                Invoke(setProgressBarMaxValue, new object[]{sentMailItemCount});

                /* Step 4: Reading sent mail folders */
                Utils.Log("Step " + Consts.ReloadStep4);
                Invoke(setProgressLabel, Consts.ReloadStep4);
                Invoke(setProgressBarValue, new object[]{0});
                AddinModule.CurrentInstance.ContactController.ReadSentMails(progressInc);
                Invoke(setProgressBarMaxValue, new object[]{100});
                Thread.Sleep(500);

                /* Step 5: Saving data */
                Utils.Log("Step " + Consts.ReloadStep5);
                Invoke(setProgressLabel, Consts.ReloadStep5);
                Invoke(setProgressBarValue, new object[]{0});
                AddinModule.CurrentInstance.ContactController.DataTableToDB();
                Invoke(setProgressBarValue, new object[]{100});
                Thread.Sleep(500);

                // Cleared only after the step 5 save returns, so the CancelProcess run by the
                // following close skips a second save.
                Config.FirstStart = false;

                // The panes are reloaded on the UI thread, by CancelProcess when the form closes.
                var close = new CloseHandler(CloseChange);
                Invoke(close);
            } catch (ThreadAbortException ex) {
                Utils.Log("Thread abort: " + ex.Message);
            } catch (Exception ex) {
                Utils.Log(@"ProcessData exception: " + ex.Message);
                // The form stays open and shows the error; Stop saves what was gathered.
                Invoke(new ProgressLabelHandler(ProgressLabelChange), "Error: " + ex.Message);
            }
        }

        private void ProgressBarChange(int value) {
            progressBarControl.Text = value.ToString(CultureInfo.InvariantCulture);
        }

        private void ProgressBarMaxValueChange(int value) {
            progressBarControl.Properties.Maximum = value;
        }

        /// <summary>
        /// Passed to ContactController as progressInc and called from the worker, so it marshals
        /// each increment to the UI thread and waits for it.
        /// </summary>
        private void ProgressBarValueInc() {
            var done = new ProgressBarIncHandler(ProgressBarValueIncChange);
            Invoke(done);
        }

        private void ProgressBarValueIncChange() {
            // Reads the current text value and writes back value plus one, using the invariant
            // culture as ProgressBarChange does.
            progressBarControl.Text = (Convert.ToInt32(progressBarControl.Text) + 1).ToString(CultureInfo.InvariantCulture);

            if (currentPercentage != ProgressPercentage) {
                currentPercentage = ProgressPercentage;
            }
        }

        private void ProgressLabelChange(String value) {
            progressLabel.Text = value;
        }

        /// <summary>
        /// Aborts the worker and waits for it to end, then saves whatever was gathered so far,
        /// unless the worker has finished its own save and cleared FirstStart. FirstStart stays
        /// true if this save fails.
        /// </summary>
        private void CancelProcess() {
            progressLabel.Text = Consts.ReloadStopping;
            if (thread != null && thread.IsAlive) {
                thread.Abort();
                // Join waits for the worker to end before any save, so the worker and the save do
                // not use the data at the same time.
                thread.Join();
            }

            try {
                if (Config.FirstStart) {
                    Utils.Log("Trying to save collected data.");
                    AddinModule.CurrentInstance.ContactController.DataTableToDB();
                }
                // Also cleared when the worker had already saved, so the panes reload in both
                // cases.
                Config.FirstStart = false;
                AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.SearchControl);
                AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.FormState);
                AddinModule.CurrentInstance.InstanceReload(MainForm.ReloadType.Container);
                Utils.Log("Saving data successful");
            } catch (Exception ex) {
                Config.FirstStart = true;
                Utils.Log("Saving data after abort unsuccesful: " + ex.Message);
            }
        }

        /// <summary>
        /// Stop closes the form, and closing runs CancelProcess.
        /// </summary>
        private void cancelButton_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Runs on every close. That includes the close the worker requests after step 5, when
        /// CancelProcess only reloads the panes, and the Close after a Stop click.
        /// </summary>
        private void FirstStartForm_FormClosing(object sender, FormClosingEventArgs e) {
            CancelProcess();
        }

        #endregion form operations
    }
}
