/*
 * A modal dialog that asks for an error code and its message, which callers read through ErrorCode
 * and Message once OK closes it. The two-argument constructor fills both for editing and makes the
 * code read-only, so an edit can change only the message. The parameterless one leaves both empty
 * for adding.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.cydalix.config
{
    /// <summary>
    /// Dialog that asks for a server error code and the message shown for it. When a message is
    /// edited its code can't change.
    /// </summary>
    public class CustomStringForm : Form
    {
        #region Constructor

        public CustomStringForm()
        {
            InitializeComponent();
        }

        public CustomStringForm(string errorCode, string message)
            : this()
        {
            txtErrorCode.Text = errorCode;
            // A read-only box still shows and returns its text, so ErrorCode gives back the code
            // the dialog was opened with.
            txtErrorCode.ReadOnly = true;
            txtMessage.Text = message;
        }

        #endregion

        public string ErrorCode
        {
            get { return txtErrorCode.Text; }
        }

        public string Message
        {
            get { return txtMessage.Text; }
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
        private Label label1;
        private TextBox txtErrorCode;
        private Label label2;
        private TextBox txtMessage;
        private Button btnOK;
        private Button btnCancel;

        private void InitializeComponent()
        {
            label1 = new Label();
            txtErrorCode = new TextBox();
            label2 = new Label();
            txtMessage = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 15);
            label1.Name = "label1";
            label1.Size = new Size(60, 13);
            label1.TabIndex = 0;
            label1.Text = "Error code:";
            // 
            // txtErrorCode
            // 
            txtErrorCode.Location = new Point(90, 12);
            txtErrorCode.Name = "txtErrorCode";
            txtErrorCode.Size = new Size(300, 20);
            txtErrorCode.TabIndex = 1;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(12, 41);
            label2.Name = "label2";
            label2.Size = new Size(53, 13);
            label2.TabIndex = 2;
            label2.Text = "Message:";
            // 
            // txtMessage
            // 
            txtMessage.Location = new Point(90, 38);
            txtMessage.Multiline = true;
            txtMessage.Name = "txtMessage";
            txtMessage.Size = new Size(300, 60);
            txtMessage.TabIndex = 3;
            // 
            // btnOK
            // 
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(234, 108);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 4;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(315, 108);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // CustomStringForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new Size(404, 143);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(txtMessage);
            Controls.Add(label2);
            Controls.Add(txtErrorCode);
            Controls.Add(label1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "CustomStringForm";
            Text = "Custom Error Message";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
