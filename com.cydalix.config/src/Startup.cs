/*
 * Shows a fixed dialog with four radio buttons, one per InstallType, and keeps InstallationType in
 * step with whichever button is checked through their CheckedChanged handlers. Next closes the
 * dialog with DialogResult.OK. Cancel or Escape first asks for confirmation and closes with
 * DialogResult.Cancel only when the user confirms.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.cydalix.config.Properties;

namespace com.cydalix.config
{
    /// <summary>
    /// Dialog that asks how the filter is being installed; the caller reads InstallationType after
    /// it closes with OK.
    /// </summary>
    public class Startup : Form
    {
        /// <summary>
        /// Each value matches one radio button; UpgradeNew is "1.2 or later" and UpgradeOld is "1.1
        /// or earlier".
        /// </summary>
        public enum InstallType
        {
            New,
            Copy,
            UpgradeNew,
            UpgradeOld
        }
        /// <summary>
        /// Only the constructor and the radio handlers set this. A cancelled dialog still holds the
        /// last checked choice, so check the dialog result before using it.
        /// </summary>
        public InstallType InstallationType { get; private set; }

        #region Constructor

        public Startup()
        {
            // This must run first, because btnCancel and the radio buttons do not exist until
            // InitializeComponent creates them.
            InitializeComponent();
            // Cancel (or Escape) closes the dialog only once the handler has asked; the preset
            // result, which CancelButton also gives, would close it before that.
            btnCancel.DialogResult = DialogResult.None;
            // Matches rbNewInstall being checked by default, since no CheckedChanged fires for the
            // initial state.
            InstallationType = InstallType.New;
        }

        #endregion

        #region Event Handlers

        private void BtnCancelClick(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show(Resources.Confirm_Cancel_Message, Resources.Confirm_Cancel_Title, MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            // Cancel on the confirmation box means the user confirms leaving; OK keeps the dialog
            // open.
            if(result == DialogResult.Cancel)
            {
                DialogResult = DialogResult.Cancel;
                Close();
            }
        }

        /// <summary>
        /// All four handlers follow one pattern. A new option needs a radio button, an enum value
        /// and a handler wired up in InitializeComponent.
        /// </summary>
        private void RbNewInstallCheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged also fires on the button being unchecked, so only the newly checked
            // button updates the value.
            if(rbNewInstall.Checked)
            {
                InstallationType = InstallType.New;
            }
        }

        private void RbCopyOtherCheckedChanged(object sender, EventArgs e)
        {
            if(rbCopyOther.Checked)
            {
                InstallationType = InstallType.Copy;
            }
        }

        private void RbUpgrade1CheckedChanged(object sender, EventArgs e)
        {
            if(rbUpgrade1.Checked)
            {
                InstallationType = InstallType.UpgradeNew;
            }
        }

        private void RbUpgrade2CheckedChanged(object sender, EventArgs e)
        {
            if(rbUpgrade2.Checked)
            {
                InstallationType = InstallType.UpgradeOld;
            }
        }
        
        private void BtnNextClick(object sender, EventArgs e)
        {
            // Setting DialogResult before Close lets the caller tell Next apart from Cancel.
            DialogResult = DialogResult.OK;
            Close();
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Form.Dispose in the base call also disposes the child controls added to Controls.
        /// </summary>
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
        /// <summary>
        /// All four radio buttons sit directly on the form, so they form one group, and checking
        /// one unchecks the others.
        /// </summary>
        private RadioButton rbNewInstall;
        private RadioButton rbCopyOther;
        /// <summary>
        /// rbUpgrade1 maps to UpgradeNew (1.2 or later) and rbUpgrade2 maps to UpgradeOld (1.1 or
        /// earlier), so the digits do not follow version age.
        /// </summary>
        private RadioButton rbUpgrade1;
        /// <summary>
        /// This is the AcceptButton, so pressing Enter closes the dialog with OK just as clicking
        /// it does.
        /// </summary>
        private Button btnNext;
        private Button btnCancel;
        private RadioButton rbUpgrade2;

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Startup));
            label1 = new Label();
            rbNewInstall = new RadioButton();
            rbCopyOther = new RadioButton();
            rbUpgrade1 = new RadioButton();
            btnNext = new Button();
            btnCancel = new Button();
            rbUpgrade2 = new RadioButton();
            SuspendLayout();
            // 
            // label1
            // 
            label1.Location = new Point(12, 19);
            label1.Name = "label1";
            label1.Size = new Size(314, 36);
            label1.TabIndex = 0;
            label1.Text = "To complete installation of the Swivel SharePoint Filter, select one of the following options:";
            // 
            // rbNewInstall
            // 
            rbNewInstall.AutoSize = true;
            rbNewInstall.Checked = true;
            rbNewInstall.Location = new Point(15, 59);
            rbNewInstall.Name = "rbNewInstall";
            rbNewInstall.Size = new Size(245, 17);
            rbNewInstall.TabIndex = 1;
            rbNewInstall.TabStop = true;
            rbNewInstall.Text = "This is a brand new installation or re-installation";
            rbNewInstall.UseVisualStyleBackColor = true;
            rbNewInstall.CheckedChanged += new EventHandler(RbNewInstallCheckedChanged);
            // 
            // rbCopyOther
            // 
            rbCopyOther.AutoSize = true;
            rbCopyOther.Location = new Point(15, 94);
            rbCopyOther.Name = "rbCopyOther";
            rbCopyOther.Size = new Size(182, 17);
            rbCopyOther.TabIndex = 2;
            rbCopyOther.TabStop = true;
            rbCopyOther.Text = "Copy settings from another server";
            rbCopyOther.UseVisualStyleBackColor = true;
            rbCopyOther.CheckedChanged += new EventHandler(RbCopyOtherCheckedChanged);
            
            // 
            // rbUpgrade1
            // 
            rbUpgrade1.AutoSize = true;
            rbUpgrade1.Location = new Point(15, 129);
            rbUpgrade1.Name = "rbUpgrade1";
            rbUpgrade1.Size = new Size(179, 17);
            rbUpgrade1.TabIndex = 3;
            rbUpgrade1.TabStop = true;
            rbUpgrade1.Text = "Upgrade from version 1.2 or later";
            rbUpgrade1.UseVisualStyleBackColor = true;
            rbUpgrade1.CheckedChanged += new EventHandler(RbUpgrade1CheckedChanged);
            
            // 
            // btnNext
            // 
            btnNext.Location = new Point(77, 202);
            btnNext.Name = "btnNext";
            btnNext.Size = new Size(75, 23);
            btnNext.TabIndex = 4;
            btnNext.Text = @"Next  >";
            btnNext.UseVisualStyleBackColor = true;
            btnNext.Click += new EventHandler(BtnNextClick);
            
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(200, 202);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = @"Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(BtnCancelClick);
            // 
            // rbUpgrade2
            // 
            rbUpgrade2.AutoSize = true;
            rbUpgrade2.Location = new Point(15, 164);
            rbUpgrade2.Name = "rbUpgrade2";
            rbUpgrade2.Size = new Size(150, 17);
            rbUpgrade2.TabIndex = 6;
            rbUpgrade2.TabStop = true;
            rbUpgrade2.Text = "Upgrade from 1.1 or earlier";
            rbUpgrade2.UseVisualStyleBackColor = true;
            rbUpgrade2.CheckedChanged += new EventHandler(RbUpgrade2CheckedChanged);
            // 
            // Startup
            // 
            AcceptButton = btnNext;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(351, 248);
            ControlBox = false;
            Controls.Add(rbUpgrade2);
            Controls.Add(btnCancel);
            Controls.Add(btnNext);
            Controls.Add(rbUpgrade1);
            Controls.Add(rbCopyOther);
            Controls.Add(rbNewInstall);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            Name = "Startup";
            Text = "Swivel SharePoint Filter Initialisation";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
