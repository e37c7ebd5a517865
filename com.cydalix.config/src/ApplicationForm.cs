/*
 * A modal dialog that asks for a SharePoint application folder and a two-factor flag. Callers read
 * them through AppLocation and RequiresSwivel once OK closes it. The parameterless constructor is
 * for adding: the folder is typed or picked with a folder browser, and the box starts checked. The
 * two-argument constructor is for editing: it fills both fields, then locks the folder text and
 * disables Browse so that only the flag can change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.cydalix.config.Properties;

namespace com.cydalix.config
{
    /// <summary>
    /// Dialog that asks for a SharePoint application folder and whether it needs two-factor
    /// sign-in. When an application is edited its location stays as it was.
    /// </summary>
    public class ApplicationForm : Form
    {
        #region Constructor

        public ApplicationForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// this() builds the controls first, so they exist before being filled, and the given flag
        /// then replaces the designer's default check.
        /// </summary>
        public ApplicationForm(string location, bool requiresSwivel)
            : this()
        {
            txtLocation.Text = location;
            txtLocation.ReadOnly = true;
            btnBrowse.Enabled = false;
            chkRequiresSwivel.Checked = requiresSwivel;
        }

        #endregion

        public string AppLocation
        {
            get { return txtLocation.Text; }
        }

        public bool RequiresSwivel
        {
            get { return chkRequiresSwivel.Checked; }
        }

        #region Event Handlers

        private void BtnBrowseClick(object sender, EventArgs e)
        {
            // The browser opens at the current text, so a folder already typed is preselected; a
            // cancelled browse leaves the text as it was.
            FolderBrowserDialog fbd = new FolderBrowserDialog
            {
                Description = Resources.Select_Folder,
                SelectedPath = txtLocation.Text
            };
            if (fbd.ShowDialog() == DialogResult.OK)
            {
                txtLocation.Text = fbd.SelectedPath;
            }
        }

        #endregion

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
        private Label label1;
        private TextBox txtLocation;
        private Button btnBrowse;
        private CheckBox chkRequiresSwivel;
        private Button btnOK;
        private Button btnCancel;

        private void InitializeComponent()
        {
            label1 = new Label();
            txtLocation = new TextBox();
            btnBrowse = new Button();
            chkRequiresSwivel = new CheckBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 15);
            label1.Name = "label1";
            label1.Size = new Size(100, 13);
            label1.TabIndex = 0;
            label1.Text = "Application folder:";
            // 
            // txtLocation
            // 
            txtLocation.Location = new Point(15, 35);
            txtLocation.Name = "txtLocation";
            txtLocation.Size = new Size(300, 20);
            txtLocation.TabIndex = 1;
            // 
            // btnBrowse
            // 
            btnBrowse.Location = new Point(321, 33);
            btnBrowse.Name = "btnBrowse";
            btnBrowse.Size = new Size(75, 23);
            btnBrowse.TabIndex = 2;
            btnBrowse.Text = "Browse...";
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += new EventHandler(BtnBrowseClick);
            // 
            // chkRequiresSwivel
            // 
            chkRequiresSwivel.AutoSize = true;
            chkRequiresSwivel.Checked = true;
            chkRequiresSwivel.CheckState = CheckState.Checked;
            chkRequiresSwivel.Location = new Point(15, 66);
            chkRequiresSwivel.Name = "chkRequiresSwivel";
            chkRequiresSwivel.Size = new Size(160, 17);
            chkRequiresSwivel.TabIndex = 3;
            chkRequiresSwivel.Text = "Two factor authentication";
            chkRequiresSwivel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(240, 95);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 4;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(321, 95);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // ApplicationForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(410, 130);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(chkRequiresSwivel);
            Controls.Add(btnBrowse);
            Controls.Add(txtLocation);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ApplicationForm";
            Text = "SharePoint Application";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
