/*
 * A fixed-size About box showing the product name and a version label filled from the running
 * assembly's version. Its one OK button is both the accept and the cancel button, and it closes
 * the box.
 */
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace com.cydalix.config
{
    /// <summary>
    /// Shows the tool's name and version.
    /// </summary>
    public class AboutDialog : Form
    {
        public AboutDialog()
        {
            InitializeComponent();
            // The executing assembly is this tool's own, so the label follows the build's assembly
            // version rather than fixed text.
            lblVersion.Text = "Version " + Assembly.GetExecutingAssembly().GetName().Version;
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code

        private IContainer components;
        private Label lblName;
        private Label lblVersion;
        private Button btnOK;

        private void InitializeComponent()
        {
            lblName = new Label();
            lblVersion = new Label();
            btnOK = new Button();
            SuspendLayout();
            // 
            // lblName
            // 
            lblName.AutoSize = true;
            lblName.Location = new Point(12, 15);
            lblName.Name = "lblName";
            lblName.Size = new Size(200, 13);
            lblName.TabIndex = 0;
            lblName.Text = "AuthControl SharePoint Filter Configuration";
            // 
            // lblVersion
            // 
            lblVersion.AutoSize = true;
            lblVersion.Location = new Point(12, 38);
            lblVersion.Name = "lblVersion";
            lblVersion.Size = new Size(100, 13);
            lblVersion.TabIndex = 1;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(172, 65);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += (sender, e) => Close();
            // 
            // AboutDialog
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnOK;
            ClientSize = new Size(260, 100);
            Controls.Add(btnOK);
            Controls.Add(lblVersion);
            Controls.Add(lblName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutDialog";
            Text = "About";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
