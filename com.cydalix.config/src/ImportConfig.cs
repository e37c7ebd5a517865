/*
 * Dialog that copies the configuration kept on another server onto this machine. The constructor
 * fills the server box from the locally stored SharePoint settings. Import loads three sets of
 * settings from the named server: SharePoint, Swivel and text settings. Only when all three load
 * does it stop IIS, write them to local storage and rewrite the affected web.config files. Cancel
 * and a successful import close the dialog with a matching DialogResult, while any failure leaves
 * it open for another attempt.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using com.cydalix.client;
using com.cydalix.config.Properties;

namespace com.cydalix.config {
    public class ImportConfig : Form {
        private IContainer components;
        private Label label1;
        private TextBox txtServer;
        private Button btnImport;
        private Button btnCancel;

        /// <summary>
        /// Pre-filling with the stored ConfigServer means a machine that already names a master
        /// server offers it as the default.
        /// </summary>
        public ImportConfig() {
            InitializeComponent();
            SharePointSettings current = new SharePointSettings();
            txtServer.Text = current.ConfigServer;
        }

        /// <summary>
        /// The button's own DialogResult is already Cancel; setting it again here and closing
        /// applies that result once the notice is dismissed.
        /// </summary>
        private void BtnCancelClick(object sender, EventArgs e) {
            MessageBox.Show(Resources.Import_Info, Resources.Import_Cancelled, MessageBoxButtons.OK, MessageBoxIcon.Information);
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Each check below returns early with an error box and leaves the dialog open, so nothing
        /// is written to storage or IIS unless every remote read has succeeded.
        /// </summary>
        private void BtnImportClick(object sender, EventArgs e) {
            string server = txtServer.Text;
            if (string.IsNullOrEmpty(server)) {
                MessageBox.Show(Resources.No_Server_Message, Resources.No_Server_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (!SwivelSettings.SharedConfigFileExists(server, "")) {
                MessageBox.Show(string.Format(Resources.Server_Not_Found_Message, server), Resources.Server_Not_Found_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            SharePointSettings spSettings = new SharePointSettings();
            spSettings.ConfigServer = server;
            if (!spSettings.ReadFromSharedConfig()) {
                MessageBox.Show(string.Format(Resources.Server_Read_Error_Message, server), Resources.Server_Read_Error_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // Grab the ConfigServer. This will be overwritten when we read the settings from the remote server, so we explicitly assign it to use the 
            // new server, in case this computer is getting its config from a different server
            spSettings.ConfigServer = server;

            SwivelSettings settings = SwivelSettings.SettingsFromShared(server);
            if (settings == null) {
                MessageBox.Show(string.Format(Resources.Server_Read_Error_Message, server), Resources.Server_Read_Error_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            TextSettings texts = new TextSettings();
            if (!texts.LoadFromCentralConfig(server)) {
                MessageBox.Show(string.Format(Resources.Server_Read_Error_Message, server), Resources.Server_Read_Error_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Storage and every web.config are written only while IIS is stopped; StartIIS runs
            // whether or not these steps finish, and a failed step is reported.
            ConfigUtil.StopIIS();
            // On an exception the message is shown and the dialog stays open with no DialogResult
            // set; steps that ran before the failing one are not rolled back.
            try {
                spSettings.WriteToStorage();
                texts.SaveToStorage();
                settings.WriteSettingsToStorage();
                // The Central Administration and security token sites get the provider registered
                // in their own web.config only when the stored flag says their directory exists.
                if (spSettings.CentralAdminExists) {
                    ConfigUtil.RegisterProvider(spSettings.CentralAdminPath + "\\web.config", spSettings);
                }
                if (spSettings.SecurityTokenExists) {
                    ConfigUtil.RegisterProvider(spSettings.SecurityTokenPath + "\\web.config", spSettings);
                }

                // Each listed location is updated with its own two-factor flag, using the
                // SharePoint and Swivel settings just imported.
                foreach (SharePointSettings.SharePointApplication location in spSettings.GetLocations()) {
                    ConfigUtil.UpdateLocation(location.Location, spSettings, settings, location.RequiresSwivel);
                }
            }
            catch (Exception ex) {
                MessageBox.Show(ex.Message, Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            finally {
                ConfigUtil.StartIIS();
            }

            MessageBox.Show(string.Format(Resources.Settings_Imported_Message, server), Resources.Settings_Imported_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);

            DialogResult = DialogResult.OK;
            Close();
        }

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton and CancelButton map Enter to Import and Escape to Cancel, and with
        /// ControlBox off there is no title-bar close box.
        /// </summary>
        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ImportConfig));
            label1 = new Label();
            txtServer = new TextBox();
            btnImport = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new Point(13, 13);
            label1.Name = "label1";
            label1.Size = new Size(240, 76);
            label1.TabIndex = 0;
            label1.Text = "Please enter the name of the server containing the master configuration.";
            // 
            // txtServer
            // 
            txtServer.Location = new Point(16, 57);
            txtServer.Name = "txtServer";
            txtServer.Size = new Size(237, 20);
            txtServer.TabIndex = 1;
            // 
            // btnImport
            // 
            btnImport.Location = new Point(38, 93);
            btnImport.Name = "btnImport";
            btnImport.Size = new Size(75, 23);
            btnImport.TabIndex = 2;
            btnImport.Text = "Import";
            btnImport.UseVisualStyleBackColor = true;
            btnImport.Click += new EventHandler(BtnImportClick);
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(143, 92);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(BtnCancelClick);
            // 
            // ImportConfig
            // 
            AcceptButton = btnImport;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(284, 138);
            ControlBox = false;
            Controls.Add(btnCancel);
            Controls.Add(btnImport);
            Controls.Add(txtServer);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            Name = "ImportConfig";
            Text = "Load Configuration";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
