namespace com.cydalix.config
{
	partial class ConfigForm
	{
		private System.ComponentModel.IContainer components = null;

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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPINsafe = new System.Windows.Forms.TabPage();
			this.chkTls1 = new System.Windows.Forms.CheckBox();
			this.label40 = new System.Windows.Forms.Label();
			this.drpLogLevel = new System.Windows.Forms.ComboBox();
			this.grpUsername = new System.Windows.Forms.GroupBox();
			this.chkIgnoreSuffix = new System.Windows.Forms.CheckBox();
			this.chkIgnorePrefix = new System.Windows.Forms.CheckBox();
			this.grpSecString = new System.Windows.Forms.GroupBox();
			this.rbNoImage = new System.Windows.Forms.RadioButton();
			this.rbMessage = new System.Windows.Forms.RadioButton();
			this.rbTuring = new System.Windows.Forms.RadioButton();
			this.txtUnknownRedirectUrl = new System.Windows.Forms.TextBox();
			this.lblRedirectUrl = new System.Windows.Forms.Label();
			this.label5 = new System.Windows.Forms.Label();
			this.drpUnknownUsers = new System.Windows.Forms.ComboBox();
			this.txtSecret2 = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.chkSelfSigned = new System.Windows.Forms.CheckBox();
			this.txtSecret = new System.Windows.Forms.TextBox();
			this.lblSecret = new System.Windows.Forms.Label();
			this.txtContext = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txtPort = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.drpSecure = new System.Windows.Forms.ComboBox();
			this.lblUrl = new System.Windows.Forms.Label();
			this.tabAuth = new System.Windows.Forms.TabPage();
			this.txtRedirectUrl = new System.Windows.Forms.TextBox();
			this.label39 = new System.Windows.Forms.Label();
			this.txtChangePwdPath = new System.Windows.Forms.TextBox();
			this.lblChangePwd = new System.Windows.Forms.Label();
			this.txtChangePinPath = new System.Windows.Forms.TextBox();
			this.lblChangePinUrl = new System.Windows.Forms.Label();
			this.txtWebApp = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txtAuthDomain = new System.Windows.Forms.TextBox();
			this.lblAuthDomain = new System.Windows.Forms.Label();
			this.txtExcPaths = new System.Windows.Forms.TextBox();
			this.lblExcPaths = new System.Windows.Forms.Label();
			this.txtAuthPath = new System.Windows.Forms.TextBox();
			this.lblAuthPath = new System.Windows.Forms.Label();
			this.txtLogonPath = new System.Windows.Forms.TextBox();
			this.lblLogonPath = new System.Windows.Forms.Label();
			this.tabSharepoint = new System.Windows.Forms.TabPage();
			this.txtUsernameAttr = new System.Windows.Forms.TextBox();
			this.label18 = new System.Windows.Forms.Label();
			this.chkToken = new System.Windows.Forms.CheckBox();
			this.chkCentral = new System.Windows.Forms.CheckBox();
			this.txtConnectionString = new System.Windows.Forms.TextBox();
			this.lblConnString = new System.Windows.Forms.Label();
			this.txtConnectionStringName = new System.Windows.Forms.TextBox();
			this.lblConnStringName = new System.Windows.Forms.Label();
			this.txtProviderName = new System.Windows.Forms.TextBox();
			this.lblProviderName = new System.Windows.Forms.Label();
			this.btnSetToken = new System.Windows.Forms.Button();
			this.lblTokenPath = new System.Windows.Forms.Label();
			this.lblToken = new System.Windows.Forms.Label();
			this.btnSetCentral = new System.Windows.Forms.Button();
			this.lblCentralPath = new System.Windows.Forms.Label();
			this.lblCentral = new System.Windows.Forms.Label();
			this.tabApps = new System.Windows.Forms.TabPage();
			this.chkAll = new System.Windows.Forms.CheckBox();
			this.lstApps = new System.Windows.Forms.CheckedListBox();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnAdd = new System.Windows.Forms.Button();
			this.tabLogin = new System.Windows.Forms.TabPage();
			this.grpLogin = new System.Windows.Forms.GroupBox();
			this.txtForgottenPinPwd = new System.Windows.Forms.TextBox();
			this.label31 = new System.Windows.Forms.Label();
			this.txtLogoFile = new System.Windows.Forms.TextBox();
			this.label17 = new System.Windows.Forms.Label();
			this.txtSharePointError = new System.Windows.Forms.TextBox();
			this.label16 = new System.Windows.Forms.Label();
			this.txtPINsafeFailedText = new System.Windows.Forms.TextBox();
			this.label15 = new System.Windows.Forms.Label();
			this.txtLoginBtnText = new System.Windows.Forms.TextBox();
			this.label14 = new System.Windows.Forms.Label();
			this.txtImageBtnText = new System.Windows.Forms.TextBox();
			this.label13 = new System.Windows.Forms.Label();
			this.txtFooterText = new System.Windows.Forms.TextBox();
			this.label12 = new System.Windows.Forms.Label();
			this.txtHeaderText = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.txtTitleText = new System.Windows.Forms.TextBox();
			this.label10 = new System.Windows.Forms.Label();
			this.txtOTCText = new System.Windows.Forms.TextBox();
			this.label9 = new System.Windows.Forms.Label();
			this.txtPasswordText = new System.Windows.Forms.TextBox();
			this.label8 = new System.Windows.Forms.Label();
			this.txtUsernameText = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tabChangePin = new System.Windows.Forms.TabPage();
			this.grpChangePin = new System.Windows.Forms.GroupBox();
			this.txtForgottenPin = new System.Windows.Forms.TextBox();
			this.label32 = new System.Windows.Forms.Label();
			this.txtChangePinFailed = new System.Windows.Forms.TextBox();
			this.lblChangePinFailed = new System.Windows.Forms.Label();
			this.txtChangePinFooter = new System.Windows.Forms.TextBox();
			this.lblChangePinFooter = new System.Windows.Forms.Label();
			this.txtChangePinHeader = new System.Windows.Forms.TextBox();
			this.lblChangePinHeader = new System.Windows.Forms.Label();
			this.txtChangePinTitle = new System.Windows.Forms.TextBox();
			this.lblChangePinTitle = new System.Windows.Forms.Label();
			this.txtChangePinBtn = new System.Windows.Forms.TextBox();
			this.lblChangePinBtn = new System.Windows.Forms.Label();
			this.txtNewOtc2 = new System.Windows.Forms.TextBox();
			this.lblNewOtc2 = new System.Windows.Forms.Label();
			this.txtNewOtc1 = new System.Windows.Forms.TextBox();
			this.lblNewOtc1 = new System.Windows.Forms.Label();
			this.txtOldOtc = new System.Windows.Forms.TextBox();
			this.lblOldOtc = new System.Windows.Forms.Label();
			this.tabPasswordSettings = new System.Windows.Forms.TabPage();
			this.chkManagePasswords = new System.Windows.Forms.CheckBox();
			this.txtUserPassword2 = new System.Windows.Forms.TextBox();
			this.lblUserPassword2 = new System.Windows.Forms.Label();
			this.txtUserPassword1 = new System.Windows.Forms.TextBox();
			this.lblUserPassword1 = new System.Windows.Forms.Label();
			this.txtUserAccount = new System.Windows.Forms.TextBox();
			this.lblUserAccount = new System.Windows.Forms.Label();
			this.tabChangePassword = new System.Windows.Forms.TabPage();
			this.grpChangePW = new System.Windows.Forms.GroupBox();
			this.txtChangePasswordDisabled = new System.Windows.Forms.TextBox();
			this.label34 = new System.Windows.Forms.Label();
			this.txtForgottenPassword = new System.Windows.Forms.TextBox();
			this.label33 = new System.Windows.Forms.Label();
			this.txtUnknownUser = new System.Windows.Forms.TextBox();
			this.lblUserUnknown = new System.Windows.Forms.Label();
			this.txtPwdPolicyError = new System.Windows.Forms.TextBox();
			this.lblPolicyError = new System.Windows.Forms.Label();
			this.txtWrongPassword = new System.Windows.Forms.TextBox();
			this.lblWrongPassword = new System.Windows.Forms.Label();
			this.txtChangePasswordFailed = new System.Windows.Forms.TextBox();
			this.lblChangePasswordFailed = new System.Windows.Forms.Label();
			this.txtChangePasswordFooter = new System.Windows.Forms.TextBox();
			this.lblChangePasswordFooter = new System.Windows.Forms.Label();
			this.txtChangePasswordHeader = new System.Windows.Forms.TextBox();
			this.lblChangePasswordHeader = new System.Windows.Forms.Label();
			this.txtChangePasswordTitle = new System.Windows.Forms.TextBox();
			this.lblChangePasswordTitle = new System.Windows.Forms.Label();
			this.txtChangePasswordBtn = new System.Windows.Forms.TextBox();
			this.lblChangePasswordBtn = new System.Windows.Forms.Label();
			this.txtNewPassword2 = new System.Windows.Forms.TextBox();
			this.lblNewPassword2 = new System.Windows.Forms.Label();
			this.txtNewPassword1 = new System.Windows.Forms.TextBox();
			this.lblNewPassword1 = new System.Windows.Forms.Label();
			this.txtOldPassword = new System.Windows.Forms.TextBox();
			this.lblOldPassword = new System.Windows.Forms.Label();
			this.tabReset = new System.Windows.Forms.TabPage();
			this.txtForwardLink = new System.Windows.Forms.TextBox();
			this.label38 = new System.Windows.Forms.Label();
			this.txtPasswordSendFailed = new System.Windows.Forms.TextBox();
			this.label37 = new System.Windows.Forms.Label();
			this.txtCloseButton = new System.Windows.Forms.TextBox();
			this.label19 = new System.Windows.Forms.Label();
			this.txtCancelButton = new System.Windows.Forms.TextBox();
			this.label36 = new System.Windows.Forms.Label();
			this.txtResetAlert = new System.Windows.Forms.TextBox();
			this.label35 = new System.Windows.Forms.Label();
			this.txtResetDisabled = new System.Windows.Forms.TextBox();
			this.label30 = new System.Windows.Forms.Label();
			this.txtResetPwdFailed = new System.Windows.Forms.TextBox();
			this.label29 = new System.Windows.Forms.Label();
			this.txtResetPinFailed = new System.Windows.Forms.TextBox();
			this.label28 = new System.Windows.Forms.Label();
			this.txtResetPwdSuccess = new System.Windows.Forms.TextBox();
			this.label27 = new System.Windows.Forms.Label();
			this.txtResetPinSuccess = new System.Windows.Forms.TextBox();
			this.label26 = new System.Windows.Forms.Label();
			this.txtResetPageFooter = new System.Windows.Forms.TextBox();
			this.label23 = new System.Windows.Forms.Label();
			this.txtResetPageHeader = new System.Windows.Forms.TextBox();
			this.label24 = new System.Windows.Forms.Label();
			this.txtResetPageTitle = new System.Windows.Forms.TextBox();
			this.label25 = new System.Windows.Forms.Label();
			this.txtResetButton = new System.Windows.Forms.TextBox();
			this.label22 = new System.Windows.Forms.Label();
			this.txtResetCodeButton = new System.Windows.Forms.TextBox();
			this.label21 = new System.Windows.Forms.Label();
			this.txtResetCodeText = new System.Windows.Forms.TextBox();
			this.label20 = new System.Windows.Forms.Label();
			this.chkPwdReset = new System.Windows.Forms.CheckBox();
			this.chkPinReset = new System.Windows.Forms.CheckBox();
			this.tabMessages = new System.Windows.Forms.TabPage();
			this.btnDeleteString = new System.Windows.Forms.Button();
			this.btnEditString = new System.Windows.Forms.Button();
			this.btnAddString = new System.Windows.Forms.Button();
			this.lstErrors = new System.Windows.Forms.ListView();
			this.headerCode = new System.Windows.Forms.ColumnHeader();
			this.headerText = new System.Windows.Forms.ColumnHeader();
			this.mnuMain = new System.Windows.Forms.MenuStrip();
			this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuShare = new System.Windows.Forms.ToolStripMenuItem();
			this.mnuLoad = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.mnuExit = new System.Windows.Forms.ToolStripMenuItem();
			this.btnSave = new System.Windows.Forms.Button();
			this.btnClose = new System.Windows.Forms.Button();
			this.chkTls11 = new System.Windows.Forms.CheckBox();
			this.tabControl.SuspendLayout();
			this.tabPINsafe.SuspendLayout();
			this.grpUsername.SuspendLayout();
			this.grpSecString.SuspendLayout();
			this.tabAuth.SuspendLayout();
			this.tabSharepoint.SuspendLayout();
			this.tabApps.SuspendLayout();
			this.tabLogin.SuspendLayout();
			this.grpLogin.SuspendLayout();
			this.tabChangePin.SuspendLayout();
			this.grpChangePin.SuspendLayout();
			this.tabPasswordSettings.SuspendLayout();
			this.tabChangePassword.SuspendLayout();
			this.grpChangePW.SuspendLayout();
			this.tabReset.SuspendLayout();
			this.tabMessages.SuspendLayout();
			this.mnuMain.SuspendLayout();
			this.SuspendLayout();

			this.tabControl.Controls.Add(this.tabPINsafe);
			this.tabControl.Controls.Add(this.tabAuth);
			this.tabControl.Controls.Add(this.tabSharepoint);
			this.tabControl.Controls.Add(this.tabApps);
			this.tabControl.Controls.Add(this.tabLogin);
			this.tabControl.Controls.Add(this.tabChangePin);
			this.tabControl.Controls.Add(this.tabPasswordSettings);
			this.tabControl.Controls.Add(this.tabChangePassword);
			this.tabControl.Controls.Add(this.tabReset);
			this.tabControl.Controls.Add(this.tabMessages);
			this.tabControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.tabControl.Location = new System.Drawing.Point(0, 24);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(922, 480);
			this.tabControl.TabIndex = 0;

			this.tabPINsafe.Controls.Add(this.chkTls11);
			this.tabPINsafe.Controls.Add(this.chkTls1);
			this.tabPINsafe.Controls.Add(this.label40);
			this.tabPINsafe.Controls.Add(this.drpLogLevel);
			this.tabPINsafe.Controls.Add(this.grpUsername);
			this.tabPINsafe.Controls.Add(this.grpSecString);
			this.tabPINsafe.Controls.Add(this.txtUnknownRedirectUrl);
			this.tabPINsafe.Controls.Add(this.lblRedirectUrl);
			this.tabPINsafe.Controls.Add(this.label5);
			this.tabPINsafe.Controls.Add(this.drpUnknownUsers);
			this.tabPINsafe.Controls.Add(this.txtSecret2);
			this.tabPINsafe.Controls.Add(this.label4);
			this.tabPINsafe.Controls.Add(this.chkSelfSigned);
			this.tabPINsafe.Controls.Add(this.txtSecret);
			this.tabPINsafe.Controls.Add(this.lblSecret);
			this.tabPINsafe.Controls.Add(this.txtContext);
			this.tabPINsafe.Controls.Add(this.label3);
			this.tabPINsafe.Controls.Add(this.txtPort);
			this.tabPINsafe.Controls.Add(this.label2);
			this.tabPINsafe.Controls.Add(this.txtServer);
			this.tabPINsafe.Controls.Add(this.label1);
			this.tabPINsafe.Controls.Add(this.drpSecure);
			this.tabPINsafe.Controls.Add(this.lblUrl);
			this.tabPINsafe.Location = new System.Drawing.Point(4, 22);
			this.tabPINsafe.Name = "tabPINsafe";
			this.tabPINsafe.Padding = new System.Windows.Forms.Padding(3);
			this.tabPINsafe.Size = new System.Drawing.Size(914, 454);
			this.tabPINsafe.TabIndex = 0;
			this.tabPINsafe.Text = "Swivel";
			this.tabPINsafe.UseVisualStyleBackColor = true;

			this.chkTls1.AutoSize = true;
			this.chkTls1.Location = new System.Drawing.Point(306, 49);
			this.chkTls1.Name = "chkTls1";
			this.chkTls1.Size = new System.Drawing.Size(100, 17);
			this.chkTls1.TabIndex = 9;
			this.chkTls1.Text = "Enable TLS 1.0";
			this.chkTls1.UseVisualStyleBackColor = true;

			this.label40.AutoSize = true;
			this.label40.Location = new System.Drawing.Point(66, 288);
			this.label40.Name = "label40";
			this.label40.Size = new System.Drawing.Size(48, 13);
			this.label40.TabIndex = 20;
			this.label40.Text = "Logging:";

			this.drpLogLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.drpLogLevel.FormattingEnabled = true;
			this.drpLogLevel.Items.AddRange(new object[] { "Off", "Error", "Warning", "Info", "Debug" });
			this.drpLogLevel.Location = new System.Drawing.Point(127, 288);
			this.drpLogLevel.Name = "drpLogLevel";
			this.drpLogLevel.Size = new System.Drawing.Size(121, 21);
			this.drpLogLevel.TabIndex = 21;

			this.grpUsername.Controls.Add(this.chkIgnoreSuffix);
			this.grpUsername.Controls.Add(this.chkIgnorePrefix);
			this.grpUsername.Location = new System.Drawing.Point(348, 179);
			this.grpUsername.Name = "grpUsername";
			this.grpUsername.Size = new System.Drawing.Size(150, 75);
			this.grpUsername.TabIndex = 19;
			this.grpUsername.TabStop = false;
			this.grpUsername.Text = "Username settings:";

			this.chkIgnoreSuffix.AutoSize = true;
			this.chkIgnoreSuffix.Location = new System.Drawing.Point(7, 45);
			this.chkIgnoreSuffix.Name = "chkIgnoreSuffix";
			this.chkIgnoreSuffix.Size = new System.Drawing.Size(120, 17);
			this.chkIgnoreSuffix.TabIndex = 1;
			this.chkIgnoreSuffix.Text = "Ignore domain suffix";
			this.chkIgnoreSuffix.UseVisualStyleBackColor = true;

			this.chkIgnorePrefix.AutoSize = true;
			this.chkIgnorePrefix.Location = new System.Drawing.Point(7, 20);
			this.chkIgnorePrefix.Name = "chkIgnorePrefix";
			this.chkIgnorePrefix.Size = new System.Drawing.Size(121, 17);
			this.chkIgnorePrefix.TabIndex = 0;
			this.chkIgnorePrefix.Text = "Ignore domain prefix";
			this.chkIgnorePrefix.UseVisualStyleBackColor = true;

			this.grpSecString.Controls.Add(this.rbNoImage);
			this.grpSecString.Controls.Add(this.rbMessage);
			this.grpSecString.Controls.Add(this.rbTuring);
			this.grpSecString.Location = new System.Drawing.Point(127, 179);
			this.grpSecString.Name = "grpSecString";
			this.grpSecString.Size = new System.Drawing.Size(183, 91);
			this.grpSecString.TabIndex = 18;
			this.grpSecString.TabStop = false;
			this.grpSecString.Text = "Security String";

			this.rbNoImage.AutoSize = true;
			this.rbNoImage.Location = new System.Drawing.Point(7, 68);
			this.rbNoImage.Name = "rbNoImage";
			this.rbNoImage.Size = new System.Drawing.Size(124, 17);
			this.rbNoImage.TabIndex = 2;
			this.rbNoImage.TabStop = true;
			this.rbNoImage.Text = "Message in advance";
			this.rbNoImage.UseVisualStyleBackColor = true;

			this.rbMessage.AutoSize = true;
			this.rbMessage.Location = new System.Drawing.Point(7, 44);
			this.rbMessage.Name = "rbMessage";
			this.rbMessage.Size = new System.Drawing.Size(124, 17);
			this.rbMessage.TabIndex = 1;
			this.rbMessage.TabStop = true;
			this.rbMessage.Text = "Message on demand";
			this.rbMessage.UseVisualStyleBackColor = true;

			this.rbTuring.AutoSize = true;
			this.rbTuring.Location = new System.Drawing.Point(7, 20);
			this.rbTuring.Name = "rbTuring";
			this.rbTuring.Size = new System.Drawing.Size(84, 17);
			this.rbTuring.TabIndex = 0;
			this.rbTuring.TabStop = true;
			this.rbTuring.Text = "Show Image";
			this.rbTuring.UseVisualStyleBackColor = true;

			this.txtUnknownRedirectUrl.Enabled = false;
			this.txtUnknownRedirectUrl.Location = new System.Drawing.Point(127, 153);
			this.txtUnknownRedirectUrl.Name = "txtUnknownRedirectUrl";
			this.txtUnknownRedirectUrl.Size = new System.Drawing.Size(234, 20);
			this.txtUnknownRedirectUrl.TabIndex = 17;

			this.lblRedirectUrl.AutoSize = true;
			this.lblRedirectUrl.Enabled = false;
			this.lblRedirectUrl.Location = new System.Drawing.Point(49, 157);
			this.lblRedirectUrl.Name = "lblRedirectUrl";
			this.lblRedirectUrl.Size = new System.Drawing.Size(72, 13);
			this.lblRedirectUrl.TabIndex = 16;
			this.lblRedirectUrl.Text = "RedirectURL:";

			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(20, 130);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(94, 13);
			this.label5.TabIndex = 14;
			this.label5.Text = "Non-Swivel Users:";

			this.drpUnknownUsers.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.drpUnknownUsers.FormattingEnabled = true;
			this.drpUnknownUsers.Items.AddRange(new object[] { "Do not allow", "Allow with password only", "Redirect to URL" });
			this.drpUnknownUsers.Location = new System.Drawing.Point(127, 126);
			this.drpUnknownUsers.Name = "drpUnknownUsers";
			this.drpUnknownUsers.Size = new System.Drawing.Size(234, 21);
			this.drpUnknownUsers.TabIndex = 15;
			this.drpUnknownUsers.SelectedIndexChanged += new System.EventHandler(this.DrpUnknownUsersSelectedIndexChanged);

			this.txtSecret2.Location = new System.Drawing.Point(127, 100);
			this.txtSecret2.Name = "txtSecret2";
			this.txtSecret2.PasswordChar = '*';
			this.txtSecret2.Size = new System.Drawing.Size(234, 20);
			this.txtSecret2.TabIndex = 13;

			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(42, 104);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(79, 13);
			this.label4.TabIndex = 12;
			this.label4.Text = "Confirm Secret:";

			this.chkSelfSigned.AutoSize = true;
			this.chkSelfSigned.Location = new System.Drawing.Point(127, 48);
			this.chkSelfSigned.Name = "chkSelfSigned";
			this.chkSelfSigned.Size = new System.Drawing.Size(158, 17);
			this.chkSelfSigned.TabIndex = 8;
			this.chkSelfSigned.Text = "Allow self-signed certificates";
			this.chkSelfSigned.UseVisualStyleBackColor = true;

			this.txtSecret.Location = new System.Drawing.Point(127, 71);
			this.txtSecret.Name = "txtSecret";
			this.txtSecret.PasswordChar = '*';
			this.txtSecret.Size = new System.Drawing.Size(234, 20);
			this.txtSecret.TabIndex = 11;

			this.lblSecret.AutoSize = true;
			this.lblSecret.Location = new System.Drawing.Point(49, 75);
			this.lblSecret.Name = "lblSecret";
			this.lblSecret.Size = new System.Drawing.Size(72, 13);
			this.lblSecret.TabIndex = 10;
			this.lblSecret.Text = "Agent Secret:";

			this.txtContext.Location = new System.Drawing.Point(399, 22);
			this.txtContext.Name = "txtContext";
			this.txtContext.Size = new System.Drawing.Size(84, 20);
			this.txtContext.TabIndex = 7;

			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(387, 26);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(12, 13);
			this.label3.TabIndex = 6;
			this.label3.Text = "/";

			this.txtPort.Location = new System.Drawing.Point(338, 22);
			this.txtPort.Name = "txtPort";
			this.txtPort.Size = new System.Drawing.Size(49, 20);
			this.txtPort.TabIndex = 5;

			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(328, 26);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(10, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = ":";

			this.txtServer.Location = new System.Drawing.Point(202, 21);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(120, 20);
			this.txtServer.TabIndex = 3;

			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(182, 25);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(20, 13);
			this.label1.TabIndex = 2;
			this.label1.Text = "://";

			this.drpSecure.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.drpSecure.FormattingEnabled = true;
			this.drpSecure.Items.AddRange(new object[] { "http", "https" });
			this.drpSecure.Location = new System.Drawing.Point(127, 21);
			this.drpSecure.Name = "drpSecure";
			this.drpSecure.Size = new System.Drawing.Size(55, 21);
			this.drpSecure.TabIndex = 1;

			this.lblUrl.AutoSize = true;
			this.lblUrl.Location = new System.Drawing.Point(48, 25);
			this.lblUrl.Name = "lblUrl";
			this.lblUrl.Size = new System.Drawing.Size(66, 13);
			this.lblUrl.TabIndex = 0;
			this.lblUrl.Text = "Swivel URL:";

			this.tabAuth.Controls.Add(this.txtRedirectUrl);
			this.tabAuth.Controls.Add(this.label39);
			this.tabAuth.Controls.Add(this.txtChangePwdPath);
			this.tabAuth.Controls.Add(this.lblChangePwd);
			this.tabAuth.Controls.Add(this.txtChangePinPath);
			this.tabAuth.Controls.Add(this.lblChangePinUrl);
			this.tabAuth.Controls.Add(this.txtWebApp);
			this.tabAuth.Controls.Add(this.label6);
			this.tabAuth.Controls.Add(this.txtAuthDomain);
			this.tabAuth.Controls.Add(this.lblAuthDomain);
			this.tabAuth.Controls.Add(this.txtExcPaths);
			this.tabAuth.Controls.Add(this.lblExcPaths);
			this.tabAuth.Controls.Add(this.txtAuthPath);
			this.tabAuth.Controls.Add(this.lblAuthPath);
			this.tabAuth.Controls.Add(this.txtLogonPath);
			this.tabAuth.Controls.Add(this.lblLogonPath);
			this.tabAuth.Location = new System.Drawing.Point(4, 22);
			this.tabAuth.Name = "tabAuth";
			this.tabAuth.Size = new System.Drawing.Size(914, 454);
			this.tabAuth.TabIndex = 3;
			this.tabAuth.Text = "Authentication";
			this.tabAuth.UseVisualStyleBackColor = true;

			this.txtRedirectUrl.Location = new System.Drawing.Point(181, 121);
			this.txtRedirectUrl.Name = "txtRedirectUrl";
			this.txtRedirectUrl.Size = new System.Drawing.Size(234, 20);
			this.txtRedirectUrl.TabIndex = 15;

			this.label39.AutoSize = true;
			this.label39.Location = new System.Drawing.Point(68, 124);
			this.label39.Name = "label39";
			this.label39.Size = new System.Drawing.Size(107, 13);
			this.label39.TabIndex = 14;
			this.label39.Text = "Default redirect URL:";

			this.txtChangePwdPath.Location = new System.Drawing.Point(181, 70);
			this.txtChangePwdPath.Name = "txtChangePwdPath";
			this.txtChangePwdPath.Size = new System.Drawing.Size(234, 20);
			this.txtChangePwdPath.TabIndex = 5;

			this.lblChangePwd.AutoSize = true;
			this.lblChangePwd.Location = new System.Drawing.Point(54, 73);
			this.lblChangePwd.Name = "lblChangePwd";
			this.lblChangePwd.Size = new System.Drawing.Size(121, 13);
			this.lblChangePwd.TabIndex = 4;
			this.lblChangePwd.Text = "Change Password URL:";

			this.txtChangePinPath.Location = new System.Drawing.Point(181, 44);
			this.txtChangePinPath.Name = "txtChangePinPath";
			this.txtChangePinPath.Size = new System.Drawing.Size(234, 20);
			this.txtChangePinPath.TabIndex = 3;

			this.lblChangePinUrl.AutoSize = true;
			this.lblChangePinUrl.Location = new System.Drawing.Point(82, 47);
			this.lblChangePinUrl.Name = "lblChangePinUrl";
			this.lblChangePinUrl.Size = new System.Drawing.Size(93, 13);
			this.lblChangePinUrl.TabIndex = 2;
			this.lblChangePinUrl.Text = "Change PIN URL:";

			this.txtWebApp.Location = new System.Drawing.Point(181, 296);
			this.txtWebApp.Name = "txtWebApp";
			this.txtWebApp.Size = new System.Drawing.Size(234, 20);
			this.txtWebApp.TabIndex = 11;

			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(66, 299);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(109, 13);
			this.label6.TabIndex = 10;
			this.label6.Text = "Sharepoint Web App:";

			this.txtAuthDomain.Location = new System.Drawing.Point(181, 322);
			this.txtAuthDomain.Name = "txtAuthDomain";
			this.txtAuthDomain.Size = new System.Drawing.Size(234, 20);
			this.txtAuthDomain.TabIndex = 13;

			this.lblAuthDomain.AutoSize = true;
			this.lblAuthDomain.Location = new System.Drawing.Point(58, 325);
			this.lblAuthDomain.Name = "lblAuthDomain";
			this.lblAuthDomain.Size = new System.Drawing.Size(117, 13);
			this.lblAuthDomain.TabIndex = 12;
			this.lblAuthDomain.Text = "Authentication Domain:";

			this.txtExcPaths.Location = new System.Drawing.Point(181, 153);
			this.txtExcPaths.Multiline = true;
			this.txtExcPaths.Name = "txtExcPaths";
			this.txtExcPaths.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.txtExcPaths.Size = new System.Drawing.Size(234, 137);
			this.txtExcPaths.TabIndex = 9;

			this.lblExcPaths.AutoSize = true;
			this.lblExcPaths.Location = new System.Drawing.Point(91, 153);
			this.lblExcPaths.Name = "lblExcPaths";
			this.lblExcPaths.Size = new System.Drawing.Size(84, 13);
			this.lblExcPaths.TabIndex = 8;
			this.lblExcPaths.Text = "Excluded URLs:";

			this.txtAuthPath.Location = new System.Drawing.Point(181, 95);
			this.txtAuthPath.Name = "txtAuthPath";
			this.txtAuthPath.Size = new System.Drawing.Size(234, 20);
			this.txtAuthPath.TabIndex = 7;

			this.lblAuthPath.AutoSize = true;
			this.lblAuthPath.Location = new System.Drawing.Point(18, 99);
			this.lblAuthPath.Name = "lblAuthPath";
			this.lblAuthPath.Size = new System.Drawing.Size(157, 13);
			this.lblAuthPath.TabIndex = 6;
			this.lblAuthPath.Text = "Sharepoint Authentication URL:";

			this.txtLogonPath.Location = new System.Drawing.Point(181, 17);
			this.txtLogonPath.Name = "txtLogonPath";
			this.txtLogonPath.Size = new System.Drawing.Size(234, 20);
			this.txtLogonPath.TabIndex = 1;

			this.lblLogonPath.AutoSize = true;
			this.lblLogonPath.Location = new System.Drawing.Point(110, 21);
			this.lblLogonPath.Name = "lblLogonPath";
			this.lblLogonPath.Size = new System.Drawing.Size(65, 13);
			this.lblLogonPath.TabIndex = 0;
			this.lblLogonPath.Text = "Logon URL:";

			this.tabSharepoint.Controls.Add(this.txtUsernameAttr);
			this.tabSharepoint.Controls.Add(this.label18);
			this.tabSharepoint.Controls.Add(this.chkToken);
			this.tabSharepoint.Controls.Add(this.chkCentral);
			this.tabSharepoint.Controls.Add(this.txtConnectionString);
			this.tabSharepoint.Controls.Add(this.lblConnString);
			this.tabSharepoint.Controls.Add(this.txtConnectionStringName);
			this.tabSharepoint.Controls.Add(this.lblConnStringName);
			this.tabSharepoint.Controls.Add(this.txtProviderName);
			this.tabSharepoint.Controls.Add(this.lblProviderName);
			this.tabSharepoint.Controls.Add(this.btnSetToken);
			this.tabSharepoint.Controls.Add(this.lblTokenPath);
			this.tabSharepoint.Controls.Add(this.lblToken);
			this.tabSharepoint.Controls.Add(this.btnSetCentral);
			this.tabSharepoint.Controls.Add(this.lblCentralPath);
			this.tabSharepoint.Controls.Add(this.lblCentral);
			this.tabSharepoint.Location = new System.Drawing.Point(4, 22);
			this.tabSharepoint.Name = "tabSharepoint";
			this.tabSharepoint.Padding = new System.Windows.Forms.Padding(3);
			this.tabSharepoint.Size = new System.Drawing.Size(914, 454);
			this.tabSharepoint.TabIndex = 1;
			this.tabSharepoint.Text = "Sharepoint";
			this.tabSharepoint.UseVisualStyleBackColor = true;

			this.txtUsernameAttr.Location = new System.Drawing.Point(152, 256);
			this.txtUsernameAttr.Name = "txtUsernameAttr";
			this.txtUsernameAttr.Size = new System.Drawing.Size(155, 20);
			this.txtUsernameAttr.TabIndex = 15;

			this.label18.AutoSize = true;
			this.label18.Location = new System.Drawing.Point(45, 259);
			this.label18.Name = "label18";
			this.label18.Size = new System.Drawing.Size(95, 13);
			this.label18.TabIndex = 14;
			this.label18.Text = "AD Username Attr:";

			this.chkToken.AutoSize = true;
			this.chkToken.Checked = true;
			this.chkToken.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkToken.Location = new System.Drawing.Point(11, 109);
			this.chkToken.Name = "chkToken";
			this.chkToken.Size = new System.Drawing.Size(15, 14);
			this.chkToken.TabIndex = 5;
			this.chkToken.UseVisualStyleBackColor = true;
			this.chkToken.CheckedChanged += new System.EventHandler(this.ChkTokenCheckedChanged);

			this.chkCentral.AutoSize = true;
			this.chkCentral.Checked = true;
			this.chkCentral.CheckState = System.Windows.Forms.CheckState.Checked;
			this.chkCentral.Location = new System.Drawing.Point(11, 42);
			this.chkCentral.Name = "chkCentral";
			this.chkCentral.Size = new System.Drawing.Size(15, 14);
			this.chkCentral.TabIndex = 1;
			this.chkCentral.UseVisualStyleBackColor = true;
			this.chkCentral.CheckedChanged += new System.EventHandler(this.ChkCentralCheckedChanged);

			this.txtConnectionString.Location = new System.Drawing.Point(152, 219);
			this.txtConnectionString.Name = "txtConnectionString";
			this.txtConnectionString.Size = new System.Drawing.Size(473, 20);
			this.txtConnectionString.TabIndex = 13;
			this.txtConnectionString.Text = "LDAP://server/dc=domain,dc=local";

			this.lblConnString.AutoSize = true;
			this.lblConnString.Location = new System.Drawing.Point(46, 222);
			this.lblConnString.Name = "lblConnString";
			this.lblConnString.Size = new System.Drawing.Size(94, 13);
			this.lblConnString.TabIndex = 12;
			this.lblConnString.Text = "Connection String:";

			this.txtConnectionStringName.Location = new System.Drawing.Point(152, 182);
			this.txtConnectionStringName.Name = "txtConnectionStringName";
			this.txtConnectionStringName.Size = new System.Drawing.Size(155, 20);
			this.txtConnectionStringName.TabIndex = 11;

			this.lblConnStringName.AutoSize = true;
			this.lblConnStringName.Location = new System.Drawing.Point(15, 185);
			this.lblConnStringName.Name = "lblConnStringName";
			this.lblConnStringName.Size = new System.Drawing.Size(125, 13);
			this.lblConnStringName.TabIndex = 10;
			this.lblConnStringName.Text = "Connection String Name:";

			this.txtProviderName.Location = new System.Drawing.Point(152, 145);
			this.txtProviderName.Name = "txtProviderName";
			this.txtProviderName.Size = new System.Drawing.Size(155, 20);
			this.txtProviderName.TabIndex = 9;

			this.lblProviderName.AutoSize = true;
			this.lblProviderName.Location = new System.Drawing.Point(60, 148);
			this.lblProviderName.Name = "lblProviderName";
			this.lblProviderName.Size = new System.Drawing.Size(80, 13);
			this.lblProviderName.TabIndex = 8;
			this.lblProviderName.Text = "Provider Name:";

			this.btnSetToken.Location = new System.Drawing.Point(32, 104);
			this.btnSetToken.Name = "btnSetToken";
			this.btnSetToken.Size = new System.Drawing.Size(75, 23);
			this.btnSetToken.TabIndex = 6;
			this.btnSetToken.Text = "Change...";
			this.btnSetToken.UseVisualStyleBackColor = true;
			this.btnSetToken.Click += new System.EventHandler(this.BtnSetTokenClick);

			this.lblTokenPath.AutoSize = true;
			this.lblTokenPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblTokenPath.Location = new System.Drawing.Point(113, 104);
			this.lblTokenPath.Name = "lblTokenPath";
			this.lblTokenPath.Size = new System.Drawing.Size(775, 17);
			this.lblTokenPath.TabIndex = 7;
			this.lblTokenPath.Text = "C:\\Program Files\\Common Files\\Microsoft Shared\\Web Server Extensions\\V15\\WebServices\\SecurityToken";

			this.lblToken.AutoSize = true;
			this.lblToken.Location = new System.Drawing.Point(8, 80);
			this.lblToken.Name = "lblToken";
			this.lblToken.Size = new System.Drawing.Size(165, 13);
			this.lblToken.TabIndex = 4;
			this.lblToken.Text = "Security Token Service Location:";

			this.btnSetCentral.Location = new System.Drawing.Point(32, 37);
			this.btnSetCentral.Name = "btnSetCentral";
			this.btnSetCentral.Size = new System.Drawing.Size(75, 23);
			this.btnSetCentral.TabIndex = 2;
			this.btnSetCentral.Text = "Change...";
			this.btnSetCentral.UseVisualStyleBackColor = true;
			this.btnSetCentral.Click += new System.EventHandler(this.BtnSetCentralClick);

			this.lblCentralPath.AutoSize = true;
			this.lblCentralPath.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lblCentralPath.Location = new System.Drawing.Point(113, 37);
			this.lblCentralPath.Name = "lblCentralPath";
			this.lblCentralPath.Size = new System.Drawing.Size(308, 17);
			this.lblCentralPath.TabIndex = 3;
			this.lblCentralPath.Text = "C:\\inetpub\\wwwroot\\wss\\VirtualDirectories";

			this.lblCentral.AutoSize = true;
			this.lblCentral.Location = new System.Drawing.Point(8, 15);
			this.lblCentral.Name = "lblCentral";
			this.lblCentral.Size = new System.Drawing.Size(132, 13);
			this.lblCentral.TabIndex = 0;
			this.lblCentral.Text = "Central Administration Site:";

			this.tabApps.Controls.Add(this.chkAll);
			this.tabApps.Controls.Add(this.lstApps);
			this.tabApps.Controls.Add(this.btnRemove);
			this.tabApps.Controls.Add(this.btnUpdate);
			this.tabApps.Controls.Add(this.btnAdd);
			this.tabApps.Location = new System.Drawing.Point(4, 22);
			this.tabApps.Name = "tabApps";
			this.tabApps.Size = new System.Drawing.Size(914, 454);
			this.tabApps.TabIndex = 2;
			this.tabApps.Text = "Applications";
			this.tabApps.UseVisualStyleBackColor = true;

			this.chkAll.AutoSize = true;
			this.chkAll.Location = new System.Drawing.Point(8, 205);
			this.chkAll.Name = "chkAll";
			this.chkAll.Size = new System.Drawing.Size(70, 17);
			this.chkAll.TabIndex = 6;
			this.chkAll.Text = "Select All";
			this.chkAll.ThreeState = true;
			this.chkAll.UseVisualStyleBackColor = true;
			this.chkAll.CheckedChanged += new System.EventHandler(this.ChkAllCheckedChanged);

			this.lstApps.CheckOnClick = true;
			this.lstApps.Dock = System.Windows.Forms.DockStyle.Top;
			this.lstApps.FormattingEnabled = true;
			this.lstApps.Location = new System.Drawing.Point(0, 0);
			this.lstApps.Name = "lstApps";
			this.lstApps.Size = new System.Drawing.Size(914, 199);
			this.lstApps.TabIndex = 5;
			this.lstApps.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.LstAppsItemCheck);

			this.btnRemove.Location = new System.Drawing.Point(491, 205);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 3;
			this.btnRemove.Text = "Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.BtnRemoveClick);

			this.btnUpdate.Location = new System.Drawing.Point(344, 206);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(75, 23);
			this.btnUpdate.TabIndex = 2;
			this.btnUpdate.Text = "Edit";
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Click += new System.EventHandler(this.BtnUpdateClick);

			this.btnAdd.Location = new System.Drawing.Point(197, 206);
			this.btnAdd.Name = "btnAdd";
			this.btnAdd.Size = new System.Drawing.Size(75, 23);
			this.btnAdd.TabIndex = 1;
			this.btnAdd.Text = "Add...";
			this.btnAdd.UseVisualStyleBackColor = true;
			this.btnAdd.Click += new System.EventHandler(this.BtnAddClick);

			this.tabLogin.Controls.Add(this.grpLogin);
			this.tabLogin.Location = new System.Drawing.Point(4, 22);
			this.tabLogin.Name = "tabLogin";
			this.tabLogin.Size = new System.Drawing.Size(914, 454);
			this.tabLogin.TabIndex = 4;
			this.tabLogin.Text = "Login Page Text";
			this.tabLogin.UseVisualStyleBackColor = true;

			this.grpLogin.Controls.Add(this.txtForgottenPinPwd);
			this.grpLogin.Controls.Add(this.label31);
			this.grpLogin.Controls.Add(this.txtLogoFile);
			this.grpLogin.Controls.Add(this.label17);
			this.grpLogin.Controls.Add(this.txtSharePointError);
			this.grpLogin.Controls.Add(this.label16);
			this.grpLogin.Controls.Add(this.txtPINsafeFailedText);
			this.grpLogin.Controls.Add(this.label15);
			this.grpLogin.Controls.Add(this.txtLoginBtnText);
			this.grpLogin.Controls.Add(this.label14);
			this.grpLogin.Controls.Add(this.txtImageBtnText);
			this.grpLogin.Controls.Add(this.label13);
			this.grpLogin.Controls.Add(this.txtFooterText);
			this.grpLogin.Controls.Add(this.label12);
			this.grpLogin.Controls.Add(this.txtHeaderText);
			this.grpLogin.Controls.Add(this.label11);
			this.grpLogin.Controls.Add(this.txtTitleText);
			this.grpLogin.Controls.Add(this.label10);
			this.grpLogin.Controls.Add(this.txtOTCText);
			this.grpLogin.Controls.Add(this.label9);
			this.grpLogin.Controls.Add(this.txtPasswordText);
			this.grpLogin.Controls.Add(this.label8);
			this.grpLogin.Controls.Add(this.txtUsernameText);
			this.grpLogin.Controls.Add(this.label7);
			this.grpLogin.Dock = System.Windows.Forms.DockStyle.Top;
			this.grpLogin.Location = new System.Drawing.Point(0, 0);
			this.grpLogin.Name = "grpLogin";
			this.grpLogin.Size = new System.Drawing.Size(914, 373);
			this.grpLogin.TabIndex = 0;
			this.grpLogin.TabStop = false;
			this.grpLogin.Text = "Login Page";

			this.txtForgottenPinPwd.Location = new System.Drawing.Point(163, 233);
			this.txtForgottenPinPwd.Name = "txtForgottenPinPwd";
			this.txtForgottenPinPwd.Size = new System.Drawing.Size(436, 20);
			this.txtForgottenPinPwd.TabIndex = 19;

			this.label31.AutoSize = true;
			this.label31.Location = new System.Drawing.Point(63, 236);
			this.label31.Name = "label31";
			this.label31.Size = new System.Drawing.Size(76, 13);
			this.label31.TabIndex = 18;
			this.label31.Text = "Forgotten PIN:";

			this.txtLogoFile.Location = new System.Drawing.Point(472, 75);
			this.txtLogoFile.Name = "txtLogoFile";
			this.txtLogoFile.Size = new System.Drawing.Size(127, 20);
			this.txtLogoFile.TabIndex = 11;
			this.txtLogoFile.Text = "./SwivelLogo.png";

			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(393, 78);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(53, 13);
			this.label17.TabIndex = 10;
			this.label17.Text = "Logo File:";

			this.txtSharePointError.Location = new System.Drawing.Point(163, 294);
			this.txtSharePointError.Name = "txtSharePointError";
			this.txtSharePointError.Size = new System.Drawing.Size(436, 20);
			this.txtSharePointError.TabIndex = 23;
			this.txtSharePointError.Text = "Sharepoint authentication failed";

			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(17, 297);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(122, 13);
			this.label16.TabIndex = 22;
			this.label16.Text = "SharePoint Login Failed:";

			this.txtPINsafeFailedText.Location = new System.Drawing.Point(163, 264);
			this.txtPINsafeFailedText.Name = "txtPINsafeFailedText";
			this.txtPINsafeFailedText.Size = new System.Drawing.Size(436, 20);
			this.txtPINsafeFailedText.TabIndex = 21;
			this.txtPINsafeFailedText.Text = "Swivel authentication failed";

			this.label15.AutoSize = true;
			this.label15.Location = new System.Drawing.Point(33, 267);
			this.label15.Name = "label15";
			this.label15.Size = new System.Drawing.Size(101, 13);
			this.label15.TabIndex = 20;
			this.label15.Text = "Swivel Login Failed:";

			this.txtLoginBtnText.Location = new System.Drawing.Point(472, 47);
			this.txtLoginBtnText.Name = "txtLoginBtnText";
			this.txtLoginBtnText.Size = new System.Drawing.Size(127, 20);
			this.txtLoginBtnText.TabIndex = 9;
			this.txtLoginBtnText.Text = "Log In";

			this.label14.AutoSize = true;
			this.label14.Location = new System.Drawing.Point(376, 51);
			this.label14.Name = "label14";
			this.label14.Size = new System.Drawing.Size(70, 13);
			this.label14.TabIndex = 8;
			this.label14.Text = "Login Button:";

			this.txtImageBtnText.Location = new System.Drawing.Point(472, 21);
			this.txtImageBtnText.Name = "txtImageBtnText";
			this.txtImageBtnText.Size = new System.Drawing.Size(127, 20);
			this.txtImageBtnText.TabIndex = 7;
			this.txtImageBtnText.Text = "Show Image";

			this.label13.AutoSize = true;
			this.label13.Location = new System.Drawing.Point(373, 24);
			this.label13.Name = "label13";
			this.label13.Size = new System.Drawing.Size(73, 13);
			this.label13.TabIndex = 6;
			this.label13.Text = "Image Button:";

			this.txtFooterText.Location = new System.Drawing.Point(163, 166);
			this.txtFooterText.Multiline = true;
			this.txtFooterText.Name = "txtFooterText";
			this.txtFooterText.Size = new System.Drawing.Size(436, 58);
			this.txtFooterText.TabIndex = 17;

			this.label12.AutoSize = true;
			this.label12.Location = new System.Drawing.Point(71, 169);
			this.label12.Name = "label12";
			this.label12.Size = new System.Drawing.Size(68, 13);
			this.label12.TabIndex = 16;
			this.label12.Text = "Page Footer:";

			this.txtHeaderText.Location = new System.Drawing.Point(163, 134);
			this.txtHeaderText.Name = "txtHeaderText";
			this.txtHeaderText.Size = new System.Drawing.Size(436, 20);
			this.txtHeaderText.TabIndex = 15;
			this.txtHeaderText.Text = "Please Log In";

			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(66, 137);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(73, 13);
			this.label11.TabIndex = 14;
			this.label11.Text = "Page Header:";

			this.txtTitleText.Location = new System.Drawing.Point(163, 105);
			this.txtTitleText.Name = "txtTitleText";
			this.txtTitleText.Size = new System.Drawing.Size(436, 20);
			this.txtTitleText.TabIndex = 13;
			this.txtTitleText.Text = "Login Page";

			this.label10.AutoSize = true;
			this.label10.Location = new System.Drawing.Point(81, 108);
			this.label10.Name = "label10";
			this.label10.Size = new System.Drawing.Size(58, 13);
			this.label10.TabIndex = 12;
			this.label10.Text = "Page Title:";

			this.txtOTCText.Location = new System.Drawing.Point(163, 75);
			this.txtOTCText.Name = "txtOTCText";
			this.txtOTCText.Size = new System.Drawing.Size(127, 20);
			this.txtOTCText.TabIndex = 5;
			this.txtOTCText.Text = "OTC";

			this.label9.AutoSize = true;
			this.label9.Location = new System.Drawing.Point(55, 78);
			this.label9.Name = "label9";
			this.label9.Size = new System.Drawing.Size(84, 13);
			this.label9.TabIndex = 4;
			this.label9.Text = "One-Time Code:";

			this.txtPasswordText.Location = new System.Drawing.Point(163, 48);
			this.txtPasswordText.Name = "txtPasswordText";
			this.txtPasswordText.Size = new System.Drawing.Size(127, 20);
			this.txtPasswordText.TabIndex = 3;
			this.txtPasswordText.Text = "Password";

			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(83, 51);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(56, 13);
			this.label8.TabIndex = 2;
			this.label8.Text = "Password:";

			this.txtUsernameText.Location = new System.Drawing.Point(163, 21);
			this.txtUsernameText.Name = "txtUsernameText";
			this.txtUsernameText.Size = new System.Drawing.Size(127, 20);
			this.txtUsernameText.TabIndex = 1;
			this.txtUsernameText.Text = "Username";

			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(83, 24);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(58, 13);
			this.label7.TabIndex = 0;
			this.label7.Text = "Username:";

			this.tabChangePin.Controls.Add(this.grpChangePin);
			this.tabChangePin.Location = new System.Drawing.Point(4, 22);
			this.tabChangePin.Name = "tabChangePin";
			this.tabChangePin.Size = new System.Drawing.Size(914, 454);
			this.tabChangePin.TabIndex = 5;
			this.tabChangePin.Text = "Change PIN Text";
			this.tabChangePin.UseVisualStyleBackColor = true;

			this.grpChangePin.Controls.Add(this.txtForgottenPin);
			this.grpChangePin.Controls.Add(this.label32);
			this.grpChangePin.Controls.Add(this.txtChangePinFailed);
			this.grpChangePin.Controls.Add(this.lblChangePinFailed);
			this.grpChangePin.Controls.Add(this.txtChangePinFooter);
			this.grpChangePin.Controls.Add(this.lblChangePinFooter);
			this.grpChangePin.Controls.Add(this.txtChangePinHeader);
			this.grpChangePin.Controls.Add(this.lblChangePinHeader);
			this.grpChangePin.Controls.Add(this.txtChangePinTitle);
			this.grpChangePin.Controls.Add(this.lblChangePinTitle);
			this.grpChangePin.Controls.Add(this.txtChangePinBtn);
			this.grpChangePin.Controls.Add(this.lblChangePinBtn);
			this.grpChangePin.Controls.Add(this.txtNewOtc2);
			this.grpChangePin.Controls.Add(this.lblNewOtc2);
			this.grpChangePin.Controls.Add(this.txtNewOtc1);
			this.grpChangePin.Controls.Add(this.lblNewOtc1);
			this.grpChangePin.Controls.Add(this.txtOldOtc);
			this.grpChangePin.Controls.Add(this.lblOldOtc);
			this.grpChangePin.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpChangePin.Location = new System.Drawing.Point(0, 0);
			this.grpChangePin.Name = "grpChangePin";
			this.grpChangePin.Size = new System.Drawing.Size(914, 454);
			this.grpChangePin.TabIndex = 0;
			this.grpChangePin.TabStop = false;
			this.grpChangePin.Text = "Change PIN Page";

			this.txtForgottenPin.Location = new System.Drawing.Point(141, 253);
			this.txtForgottenPin.Name = "txtForgottenPin";
			this.txtForgottenPin.Size = new System.Drawing.Size(436, 20);
			this.txtForgottenPin.TabIndex = 15;

			this.label32.AutoSize = true;
			this.label32.Location = new System.Drawing.Point(51, 256);
			this.label32.Name = "label32";
			this.label32.Size = new System.Drawing.Size(76, 13);
			this.label32.TabIndex = 14;
			this.label32.Text = "Forgotten PIN:";

			this.txtChangePinFailed.Location = new System.Drawing.Point(141, 285);
			this.txtChangePinFailed.Name = "txtChangePinFailed";
			this.txtChangePinFailed.Size = new System.Drawing.Size(436, 20);
			this.txtChangePinFailed.TabIndex = 17;
			this.txtChangePinFailed.Text = "Change PIN failed";

			this.lblChangePinFailed.AutoSize = true;
			this.lblChangePinFailed.Location = new System.Drawing.Point(28, 288);
			this.lblChangePinFailed.Name = "lblChangePinFailed";
			this.lblChangePinFailed.Size = new System.Drawing.Size(99, 13);
			this.lblChangePinFailed.TabIndex = 16;
			this.lblChangePinFailed.Text = "Change PIN Failed:";

			this.txtChangePinFooter.Location = new System.Drawing.Point(141, 185);
			this.txtChangePinFooter.Multiline = true;
			this.txtChangePinFooter.Name = "txtChangePinFooter";
			this.txtChangePinFooter.Size = new System.Drawing.Size(436, 58);
			this.txtChangePinFooter.TabIndex = 13;

			this.lblChangePinFooter.AutoSize = true;
			this.lblChangePinFooter.Location = new System.Drawing.Point(59, 188);
			this.lblChangePinFooter.Name = "lblChangePinFooter";
			this.lblChangePinFooter.Size = new System.Drawing.Size(68, 13);
			this.lblChangePinFooter.TabIndex = 12;
			this.lblChangePinFooter.Text = "Page Footer:";

			this.txtChangePinHeader.Location = new System.Drawing.Point(141, 153);
			this.txtChangePinHeader.Name = "txtChangePinHeader";
			this.txtChangePinHeader.Size = new System.Drawing.Size(436, 20);
			this.txtChangePinHeader.TabIndex = 11;
			this.txtChangePinHeader.Text = "Change PIN";

			this.lblChangePinHeader.AutoSize = true;
			this.lblChangePinHeader.Location = new System.Drawing.Point(54, 156);
			this.lblChangePinHeader.Name = "lblChangePinHeader";
			this.lblChangePinHeader.Size = new System.Drawing.Size(73, 13);
			this.lblChangePinHeader.TabIndex = 10;
			this.lblChangePinHeader.Text = "Page Header:";

			this.txtChangePinTitle.Location = new System.Drawing.Point(141, 124);
			this.txtChangePinTitle.Name = "txtChangePinTitle";
			this.txtChangePinTitle.Size = new System.Drawing.Size(436, 20);
			this.txtChangePinTitle.TabIndex = 9;
			this.txtChangePinTitle.Text = "Change PIN";

			this.lblChangePinTitle.AutoSize = true;
			this.lblChangePinTitle.Location = new System.Drawing.Point(69, 127);
			this.lblChangePinTitle.Name = "lblChangePinTitle";
			this.lblChangePinTitle.Size = new System.Drawing.Size(58, 13);
			this.lblChangePinTitle.TabIndex = 8;
			this.lblChangePinTitle.Text = "Page Title:";

			this.txtChangePinBtn.Location = new System.Drawing.Point(141, 98);
			this.txtChangePinBtn.Name = "txtChangePinBtn";
			this.txtChangePinBtn.Size = new System.Drawing.Size(164, 20);
			this.txtChangePinBtn.TabIndex = 7;
			this.txtChangePinBtn.Text = "Change PIN";

			this.lblChangePinBtn.AutoSize = true;
			this.lblChangePinBtn.Location = new System.Drawing.Point(25, 101);
			this.lblChangePinBtn.Name = "lblChangePinBtn";
			this.lblChangePinBtn.Size = new System.Drawing.Size(102, 13);
			this.lblChangePinBtn.TabIndex = 6;
			this.lblChangePinBtn.Text = "Change PIN Button:";

			this.txtNewOtc2.Location = new System.Drawing.Point(141, 72);
			this.txtNewOtc2.Name = "txtNewOtc2";
			this.txtNewOtc2.Size = new System.Drawing.Size(164, 20);
			this.txtNewOtc2.TabIndex = 5;
			this.txtNewOtc2.Text = "Confirm OTC";

			this.lblNewOtc2.AutoSize = true;
			this.lblNewOtc2.Location = new System.Drawing.Point(57, 75);
			this.lblNewOtc2.Name = "lblNewOtc2";
			this.lblNewOtc2.Size = new System.Drawing.Size(70, 13);
			this.lblNewOtc2.TabIndex = 4;
			this.lblNewOtc2.Text = "Confirm OTC:";

			this.txtNewOtc1.Location = new System.Drawing.Point(141, 46);
			this.txtNewOtc1.Name = "txtNewOtc1";
			this.txtNewOtc1.Size = new System.Drawing.Size(164, 20);
			this.txtNewOtc1.TabIndex = 3;
			this.txtNewOtc1.Text = "New OTC";

			this.lblNewOtc1.AutoSize = true;
			this.lblNewOtc1.Location = new System.Drawing.Point(70, 49);
			this.lblNewOtc1.Name = "lblNewOtc1";
			this.lblNewOtc1.Size = new System.Drawing.Size(57, 13);
			this.lblNewOtc1.TabIndex = 2;
			this.lblNewOtc1.Text = "New OTC:";

			this.txtOldOtc.Location = new System.Drawing.Point(141, 20);
			this.txtOldOtc.Name = "txtOldOtc";
			this.txtOldOtc.Size = new System.Drawing.Size(164, 20);
			this.txtOldOtc.TabIndex = 1;
			this.txtOldOtc.Text = "Old OTC";

			this.lblOldOtc.AutoSize = true;
			this.lblOldOtc.Location = new System.Drawing.Point(76, 23);
			this.lblOldOtc.Name = "lblOldOtc";
			this.lblOldOtc.Size = new System.Drawing.Size(51, 13);
			this.lblOldOtc.TabIndex = 0;
			this.lblOldOtc.Text = "Old OTC:";

			this.tabPasswordSettings.Controls.Add(this.chkManagePasswords);
			this.tabPasswordSettings.Controls.Add(this.txtUserPassword2);
			this.tabPasswordSettings.Controls.Add(this.lblUserPassword2);
			this.tabPasswordSettings.Controls.Add(this.txtUserPassword1);
			this.tabPasswordSettings.Controls.Add(this.lblUserPassword1);
			this.tabPasswordSettings.Controls.Add(this.txtUserAccount);
			this.tabPasswordSettings.Controls.Add(this.lblUserAccount);
			this.tabPasswordSettings.Location = new System.Drawing.Point(4, 22);
			this.tabPasswordSettings.Name = "tabPasswordSettings";
			this.tabPasswordSettings.Size = new System.Drawing.Size(914, 454);
			this.tabPasswordSettings.TabIndex = 7;
			this.tabPasswordSettings.Text = "Change Password Settings";
			this.tabPasswordSettings.UseVisualStyleBackColor = true;

			this.chkManagePasswords.AutoSize = true;
			this.chkManagePasswords.Location = new System.Drawing.Point(31, 18);
			this.chkManagePasswords.Name = "chkManagePasswords";
			this.chkManagePasswords.Size = new System.Drawing.Size(197, 17);
			this.chkManagePasswords.TabIndex = 8;
			this.chkManagePasswords.Text = "AD Password Management Enabled";
			this.chkManagePasswords.UseVisualStyleBackColor = true;
			this.chkManagePasswords.CheckedChanged += new System.EventHandler(this.ChkManagePasswordsCheckedChanged);

			this.txtUserPassword2.Location = new System.Drawing.Point(122, 131);
			this.txtUserPassword2.Name = "txtUserPassword2";
			this.txtUserPassword2.PasswordChar = '*';
			this.txtUserPassword2.Size = new System.Drawing.Size(164, 20);
			this.txtUserPassword2.TabIndex = 7;

			this.lblUserPassword2.AutoSize = true;
			this.lblUserPassword2.Location = new System.Drawing.Point(15, 134);
			this.lblUserPassword2.Name = "lblUserPassword2";
			this.lblUserPassword2.Size = new System.Drawing.Size(94, 13);
			this.lblUserPassword2.TabIndex = 6;
			this.lblUserPassword2.Text = "Confirm Password:";

			this.txtUserPassword1.Location = new System.Drawing.Point(122, 104);
			this.txtUserPassword1.Name = "txtUserPassword1";
			this.txtUserPassword1.PasswordChar = '*';
			this.txtUserPassword1.Size = new System.Drawing.Size(164, 20);
			this.txtUserPassword1.TabIndex = 5;

			this.lblUserPassword1.AutoSize = true;
			this.lblUserPassword1.Location = new System.Drawing.Point(35, 107);
			this.lblUserPassword1.Name = "lblUserPassword1";
			this.lblUserPassword1.Size = new System.Drawing.Size(74, 13);
			this.lblUserPassword1.TabIndex = 4;
			this.lblUserPassword1.Text = "AD Password:";

			this.txtUserAccount.Location = new System.Drawing.Point(122, 78);
			this.txtUserAccount.Name = "txtUserAccount";
			this.txtUserAccount.Size = new System.Drawing.Size(164, 20);
			this.txtUserAccount.TabIndex = 3;

			this.lblUserAccount.AutoSize = true;
			this.lblUserAccount.Location = new System.Drawing.Point(41, 81);
			this.lblUserAccount.Name = "lblUserAccount";
			this.lblUserAccount.Size = new System.Drawing.Size(68, 13);
			this.lblUserAccount.TabIndex = 2;
			this.lblUserAccount.Text = "AD Account:";

			this.tabChangePassword.Controls.Add(this.grpChangePW);
			this.tabChangePassword.Location = new System.Drawing.Point(4, 22);
			this.tabChangePassword.Name = "tabChangePassword";
			this.tabChangePassword.Size = new System.Drawing.Size(914, 454);
			this.tabChangePassword.TabIndex = 6;
			this.tabChangePassword.Text = "Change Password Text";
			this.tabChangePassword.UseVisualStyleBackColor = true;

			this.grpChangePW.Controls.Add(this.txtChangePasswordDisabled);
			this.grpChangePW.Controls.Add(this.label34);
			this.grpChangePW.Controls.Add(this.txtForgottenPassword);
			this.grpChangePW.Controls.Add(this.label33);
			this.grpChangePW.Controls.Add(this.txtUnknownUser);
			this.grpChangePW.Controls.Add(this.lblUserUnknown);
			this.grpChangePW.Controls.Add(this.txtPwdPolicyError);
			this.grpChangePW.Controls.Add(this.lblPolicyError);
			this.grpChangePW.Controls.Add(this.txtWrongPassword);
			this.grpChangePW.Controls.Add(this.lblWrongPassword);
			this.grpChangePW.Controls.Add(this.txtChangePasswordFailed);
			this.grpChangePW.Controls.Add(this.lblChangePasswordFailed);
			this.grpChangePW.Controls.Add(this.txtChangePasswordFooter);
			this.grpChangePW.Controls.Add(this.lblChangePasswordFooter);
			this.grpChangePW.Controls.Add(this.txtChangePasswordHeader);
			this.grpChangePW.Controls.Add(this.lblChangePasswordHeader);
			this.grpChangePW.Controls.Add(this.txtChangePasswordTitle);
			this.grpChangePW.Controls.Add(this.lblChangePasswordTitle);
			this.grpChangePW.Controls.Add(this.txtChangePasswordBtn);
			this.grpChangePW.Controls.Add(this.lblChangePasswordBtn);
			this.grpChangePW.Controls.Add(this.txtNewPassword2);
			this.grpChangePW.Controls.Add(this.lblNewPassword2);
			this.grpChangePW.Controls.Add(this.txtNewPassword1);
			this.grpChangePW.Controls.Add(this.lblNewPassword1);
			this.grpChangePW.Controls.Add(this.txtOldPassword);
			this.grpChangePW.Controls.Add(this.lblOldPassword);
			this.grpChangePW.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grpChangePW.Location = new System.Drawing.Point(0, 0);
			this.grpChangePW.Name = "grpChangePW";
			this.grpChangePW.Size = new System.Drawing.Size(914, 454);
			this.grpChangePW.TabIndex = 1;
			this.grpChangePW.TabStop = false;
			this.grpChangePW.Text = "Change Password Page";

			this.txtChangePasswordDisabled.Location = new System.Drawing.Point(156, 367);
			this.txtChangePasswordDisabled.Name = "txtChangePasswordDisabled";
			this.txtChangePasswordDisabled.Size = new System.Drawing.Size(436, 20);
			this.txtChangePasswordDisabled.TabIndex = 25;
			this.txtChangePasswordDisabled.Text = "Password change is disabled";

			this.label34.AutoSize = true;
			this.label34.Location = new System.Drawing.Point(10, 370);
			this.label34.Name = "label34";
			this.label34.Size = new System.Drawing.Size(140, 13);
			this.label34.TabIndex = 24;
			this.label34.Text = "Change Password Disabled:";

			this.txtForgottenPassword.Location = new System.Drawing.Point(156, 234);
			this.txtForgottenPassword.Name = "txtForgottenPassword";
			this.txtForgottenPassword.Size = new System.Drawing.Size(436, 20);
			this.txtForgottenPassword.TabIndex = 23;

			this.label33.AutoSize = true;
			this.label33.Location = new System.Drawing.Point(46, 237);
			this.label33.Name = "label33";
			this.label33.Size = new System.Drawing.Size(104, 13);
			this.label33.TabIndex = 22;
			this.label33.Text = "Forgotten Password:";

			this.txtUnknownUser.Location = new System.Drawing.Point(156, 341);
			this.txtUnknownUser.Name = "txtUnknownUser";
			this.txtUnknownUser.Size = new System.Drawing.Size(436, 20);
			this.txtUnknownUser.TabIndex = 21;
			this.txtUnknownUser.Text = "The user \"{0}\" was not found";

			this.lblUserUnknown.AutoSize = true;
			this.lblUserUnknown.Location = new System.Drawing.Point(69, 344);
			this.lblUserUnknown.Name = "lblUserUnknown";
			this.lblUserUnknown.Size = new System.Drawing.Size(81, 13);
			this.lblUserUnknown.TabIndex = 20;
			this.lblUserUnknown.Text = "Unknown User:";

			this.txtPwdPolicyError.Location = new System.Drawing.Point(156, 315);
			this.txtPwdPolicyError.Name = "txtPwdPolicyError";
			this.txtPwdPolicyError.Size = new System.Drawing.Size(436, 20);
			this.txtPwdPolicyError.TabIndex = 19;
			this.txtPwdPolicyError.Text = "The new password does not meet the policy requirements";

			this.lblPolicyError.AutoSize = true;
			this.lblPolicyError.Location = new System.Drawing.Point(38, 318);
			this.lblPolicyError.Name = "lblPolicyError";
			this.lblPolicyError.Size = new System.Drawing.Size(112, 13);
			this.lblPolicyError.TabIndex = 18;
			this.lblPolicyError.Text = "Password Policy Error:";

			this.txtWrongPassword.Location = new System.Drawing.Point(156, 289);
			this.txtWrongPassword.Name = "txtWrongPassword";
			this.txtWrongPassword.Size = new System.Drawing.Size(436, 20);
			this.txtWrongPassword.TabIndex = 17;
			this.txtWrongPassword.Text = "The old password is incorrect";

			this.lblWrongPassword.AutoSize = true;
			this.lblWrongPassword.Location = new System.Drawing.Point(30, 292);
			this.lblWrongPassword.Name = "lblWrongPassword";
			this.lblWrongPassword.Size = new System.Drawing.Size(120, 13);
			this.lblWrongPassword.TabIndex = 16;
			this.lblWrongPassword.Text = "Incorrect Old Password:";

			this.txtChangePasswordFailed.Location = new System.Drawing.Point(156, 263);
			this.txtChangePasswordFailed.Name = "txtChangePasswordFailed";
			this.txtChangePasswordFailed.Size = new System.Drawing.Size(436, 20);
			this.txtChangePasswordFailed.TabIndex = 15;
			this.txtChangePasswordFailed.Text = "Change Password failed";

			this.lblChangePasswordFailed.AutoSize = true;
			this.lblChangePasswordFailed.Location = new System.Drawing.Point(23, 266);
			this.lblChangePasswordFailed.Name = "lblChangePasswordFailed";
			this.lblChangePasswordFailed.Size = new System.Drawing.Size(127, 13);
			this.lblChangePasswordFailed.TabIndex = 14;
			this.lblChangePasswordFailed.Text = "Change Password Failed:";

			this.txtChangePasswordFooter.Location = new System.Drawing.Point(156, 169);
			this.txtChangePasswordFooter.Multiline = true;
			this.txtChangePasswordFooter.Name = "txtChangePasswordFooter";
			this.txtChangePasswordFooter.Size = new System.Drawing.Size(436, 58);
			this.txtChangePasswordFooter.TabIndex = 13;

			this.lblChangePasswordFooter.AutoSize = true;
			this.lblChangePasswordFooter.Location = new System.Drawing.Point(82, 172);
			this.lblChangePasswordFooter.Name = "lblChangePasswordFooter";
			this.lblChangePasswordFooter.Size = new System.Drawing.Size(68, 13);
			this.lblChangePasswordFooter.TabIndex = 12;
			this.lblChangePasswordFooter.Text = "Page Footer:";

			this.txtChangePasswordHeader.Location = new System.Drawing.Point(156, 143);
			this.txtChangePasswordHeader.Name = "txtChangePasswordHeader";
			this.txtChangePasswordHeader.Size = new System.Drawing.Size(436, 20);
			this.txtChangePasswordHeader.TabIndex = 11;
			this.txtChangePasswordHeader.Text = "Change Password";

			this.lblChangePasswordHeader.AutoSize = true;
			this.lblChangePasswordHeader.Location = new System.Drawing.Point(77, 146);
			this.lblChangePasswordHeader.Name = "lblChangePasswordHeader";
			this.lblChangePasswordHeader.Size = new System.Drawing.Size(73, 13);
			this.lblChangePasswordHeader.TabIndex = 10;
			this.lblChangePasswordHeader.Text = "Page Header:";

			this.txtChangePasswordTitle.Location = new System.Drawing.Point(156, 117);
			this.txtChangePasswordTitle.Name = "txtChangePasswordTitle";
			this.txtChangePasswordTitle.Size = new System.Drawing.Size(436, 20);
			this.txtChangePasswordTitle.TabIndex = 9;
			this.txtChangePasswordTitle.Text = "Change Password";

			this.lblChangePasswordTitle.AutoSize = true;
			this.lblChangePasswordTitle.Location = new System.Drawing.Point(92, 120);
			this.lblChangePasswordTitle.Name = "lblChangePasswordTitle";
			this.lblChangePasswordTitle.Size = new System.Drawing.Size(58, 13);
			this.lblChangePasswordTitle.TabIndex = 8;
			this.lblChangePasswordTitle.Text = "Page Title:";

			this.txtChangePasswordBtn.Location = new System.Drawing.Point(156, 91);
			this.txtChangePasswordBtn.Name = "txtChangePasswordBtn";
			this.txtChangePasswordBtn.Size = new System.Drawing.Size(164, 20);
			this.txtChangePasswordBtn.TabIndex = 7;
			this.txtChangePasswordBtn.Text = "Change Password";

			this.lblChangePasswordBtn.AutoSize = true;
			this.lblChangePasswordBtn.Location = new System.Drawing.Point(20, 94);
			this.lblChangePasswordBtn.Name = "lblChangePasswordBtn";
			this.lblChangePasswordBtn.Size = new System.Drawing.Size(130, 13);
			this.lblChangePasswordBtn.TabIndex = 6;
			this.lblChangePasswordBtn.Text = "Change Password Button:";

			this.txtNewPassword2.Location = new System.Drawing.Point(156, 67);
			this.txtNewPassword2.Name = "txtNewPassword2";
			this.txtNewPassword2.Size = new System.Drawing.Size(164, 20);
			this.txtNewPassword2.TabIndex = 5;
			this.txtNewPassword2.Text = "Confirm Password";

			this.lblNewPassword2.AutoSize = true;
			this.lblNewPassword2.Location = new System.Drawing.Point(56, 70);
			this.lblNewPassword2.Name = "lblNewPassword2";
			this.lblNewPassword2.Size = new System.Drawing.Size(94, 13);
			this.lblNewPassword2.TabIndex = 4;
			this.lblNewPassword2.Text = "Confirm Password:";

			this.txtNewPassword1.Location = new System.Drawing.Point(156, 43);
			this.txtNewPassword1.Name = "txtNewPassword1";
			this.txtNewPassword1.Size = new System.Drawing.Size(164, 20);
			this.txtNewPassword1.TabIndex = 3;
			this.txtNewPassword1.Text = "New Password";

			this.lblNewPassword1.AutoSize = true;
			this.lblNewPassword1.Location = new System.Drawing.Point(69, 46);
			this.lblNewPassword1.Name = "lblNewPassword1";
			this.lblNewPassword1.Size = new System.Drawing.Size(81, 13);
			this.lblNewPassword1.TabIndex = 2;
			this.lblNewPassword1.Text = "New Password:";

			this.txtOldPassword.Location = new System.Drawing.Point(156, 19);
			this.txtOldPassword.Name = "txtOldPassword";
			this.txtOldPassword.Size = new System.Drawing.Size(164, 20);
			this.txtOldPassword.TabIndex = 1;
			this.txtOldPassword.Text = "Old Password";

			this.lblOldPassword.AutoSize = true;
			this.lblOldPassword.Location = new System.Drawing.Point(75, 22);
			this.lblOldPassword.Name = "lblOldPassword";
			this.lblOldPassword.Size = new System.Drawing.Size(75, 13);
			this.lblOldPassword.TabIndex = 0;
			this.lblOldPassword.Text = "Old Password:";

			this.tabReset.Controls.Add(this.txtForwardLink);
			this.tabReset.Controls.Add(this.label38);
			this.tabReset.Controls.Add(this.txtPasswordSendFailed);
			this.tabReset.Controls.Add(this.label37);
			this.tabReset.Controls.Add(this.txtCloseButton);
			this.tabReset.Controls.Add(this.label19);
			this.tabReset.Controls.Add(this.txtCancelButton);
			this.tabReset.Controls.Add(this.label36);
			this.tabReset.Controls.Add(this.txtResetAlert);
			this.tabReset.Controls.Add(this.label35);
			this.tabReset.Controls.Add(this.txtResetDisabled);
			this.tabReset.Controls.Add(this.label30);
			this.tabReset.Controls.Add(this.txtResetPwdFailed);
			this.tabReset.Controls.Add(this.label29);
			this.tabReset.Controls.Add(this.txtResetPinFailed);
			this.tabReset.Controls.Add(this.label28);
			this.tabReset.Controls.Add(this.txtResetPwdSuccess);
			this.tabReset.Controls.Add(this.label27);
			this.tabReset.Controls.Add(this.txtResetPinSuccess);
			this.tabReset.Controls.Add(this.label26);
			this.tabReset.Controls.Add(this.txtResetPageFooter);
			this.tabReset.Controls.Add(this.label23);
			this.tabReset.Controls.Add(this.txtResetPageHeader);
			this.tabReset.Controls.Add(this.label24);
			this.tabReset.Controls.Add(this.txtResetPageTitle);
			this.tabReset.Controls.Add(this.label25);
			this.tabReset.Controls.Add(this.txtResetButton);
			this.tabReset.Controls.Add(this.label22);
			this.tabReset.Controls.Add(this.txtResetCodeButton);
			this.tabReset.Controls.Add(this.label21);
			this.tabReset.Controls.Add(this.txtResetCodeText);
			this.tabReset.Controls.Add(this.label20);
			this.tabReset.Controls.Add(this.chkPwdReset);
			this.tabReset.Controls.Add(this.chkPinReset);
			this.tabReset.Location = new System.Drawing.Point(4, 22);
			this.tabReset.Name = "tabReset";
			this.tabReset.Size = new System.Drawing.Size(914, 454);
			this.tabReset.TabIndex = 9;
			this.tabReset.Text = "Reset Page";
			this.tabReset.UseVisualStyleBackColor = true;

			this.txtForwardLink.Location = new System.Drawing.Point(184, 413);
			this.txtForwardLink.Name = "txtForwardLink";
			this.txtForwardLink.Size = new System.Drawing.Size(436, 20);
			this.txtForwardLink.TabIndex = 33;

			this.label38.AutoSize = true;
			this.label38.Location = new System.Drawing.Point(61, 416);
			this.label38.Name = "label38";
			this.label38.Size = new System.Drawing.Size(117, 13);
			this.label38.TabIndex = 32;
			this.label38.Text = "Forward Link Message:";

			this.txtPasswordSendFailed.Location = new System.Drawing.Point(184, 385);
			this.txtPasswordSendFailed.Name = "txtPasswordSendFailed";
			this.txtPasswordSendFailed.Size = new System.Drawing.Size(436, 20);
			this.txtPasswordSendFailed.TabIndex = 31;

			this.label37.AutoSize = true;
			this.label37.Location = new System.Drawing.Point(63, 388);
			this.label37.Name = "label37";
			this.label37.Size = new System.Drawing.Size(115, 13);
			this.label37.TabIndex = 30;
			this.label37.Text = "Password Send Failed:";

			this.txtCloseButton.Location = new System.Drawing.Point(495, 91);
			this.txtCloseButton.Name = "txtCloseButton";
			this.txtCloseButton.Size = new System.Drawing.Size(125, 20);
			this.txtCloseButton.TabIndex = 11;

			this.label19.AutoSize = true;
			this.label19.Location = new System.Drawing.Point(386, 94);
			this.label19.Name = "label19";
			this.label19.Size = new System.Drawing.Size(94, 13);
			this.label19.TabIndex = 10;
			this.label19.Text = "Close Button Text:";

			this.txtCancelButton.Location = new System.Drawing.Point(184, 91);
			this.txtCancelButton.Name = "txtCancelButton";
			this.txtCancelButton.Size = new System.Drawing.Size(125, 20);
			this.txtCancelButton.TabIndex = 9;

			this.label36.AutoSize = true;
			this.label36.Location = new System.Drawing.Point(77, 94);
			this.label36.Name = "label36";
			this.label36.Size = new System.Drawing.Size(101, 13);
			this.label36.TabIndex = 8;
			this.label36.Text = "Cancel Button Text:";

			this.txtResetAlert.Location = new System.Drawing.Point(184, 334);
			this.txtResetAlert.Name = "txtResetAlert";
			this.txtResetAlert.Size = new System.Drawing.Size(436, 20);
			this.txtResetAlert.TabIndex = 27;

			this.label35.AutoSize = true;
			this.label35.Location = new System.Drawing.Point(24, 337);
			this.label35.Name = "label35";
			this.label35.Size = new System.Drawing.Size(154, 13);
			this.label35.TabIndex = 26;
			this.label35.Text = "Reset password alert message:";

			this.txtResetDisabled.Location = new System.Drawing.Point(184, 359);
			this.txtResetDisabled.Name = "txtResetDisabled";
			this.txtResetDisabled.Size = new System.Drawing.Size(436, 20);
			this.txtResetDisabled.TabIndex = 29;

			this.label30.AutoSize = true;
			this.label30.Location = new System.Drawing.Point(50, 362);
			this.label30.Name = "label30";
			this.label30.Size = new System.Drawing.Size(128, 13);
			this.label30.TabIndex = 28;
			this.label30.Text = "Reset Disabled Message:";

			this.txtResetPwdFailed.Location = new System.Drawing.Point(184, 311);
			this.txtResetPwdFailed.Name = "txtResetPwdFailed";
			this.txtResetPwdFailed.Size = new System.Drawing.Size(436, 20);
			this.txtResetPwdFailed.TabIndex = 25;

			this.label29.AutoSize = true;
			this.label29.Location = new System.Drawing.Point(36, 314);
			this.label29.Name = "label29";
			this.label29.Size = new System.Drawing.Size(142, 13);
			this.label29.TabIndex = 24;
			this.label29.Text = "Reset Password Failed Text:";

			this.txtResetPinFailed.Location = new System.Drawing.Point(184, 285);
			this.txtResetPinFailed.Name = "txtResetPinFailed";
			this.txtResetPinFailed.Size = new System.Drawing.Size(436, 20);
			this.txtResetPinFailed.TabIndex = 23;

			this.label28.AutoSize = true;
			this.label28.Location = new System.Drawing.Point(64, 288);
			this.label28.Name = "label28";
			this.label28.Size = new System.Drawing.Size(114, 13);
			this.label28.TabIndex = 22;
			this.label28.Text = "Reset PIN Failed Text:";

			this.txtResetPwdSuccess.Location = new System.Drawing.Point(184, 259);
			this.txtResetPwdSuccess.Name = "txtResetPwdSuccess";
			this.txtResetPwdSuccess.Size = new System.Drawing.Size(436, 20);
			this.txtResetPwdSuccess.TabIndex = 21;

			this.label27.AutoSize = true;
			this.label27.Location = new System.Drawing.Point(9, 262);
			this.label27.Name = "label27";
			this.label27.Size = new System.Drawing.Size(169, 13);
			this.label27.TabIndex = 20;
			this.label27.Text = "Reset Password Succeeded Text:";

			this.txtResetPinSuccess.Location = new System.Drawing.Point(184, 233);
			this.txtResetPinSuccess.Name = "txtResetPinSuccess";
			this.txtResetPinSuccess.Size = new System.Drawing.Size(436, 20);
			this.txtResetPinSuccess.TabIndex = 19;

			this.label26.AutoSize = true;
			this.label26.Location = new System.Drawing.Point(37, 236);
			this.label26.Name = "label26";
			this.label26.Size = new System.Drawing.Size(141, 13);
			this.label26.TabIndex = 18;
			this.label26.Text = "Reset PIN Succeeded Text:";

			this.txtResetPageFooter.Location = new System.Drawing.Point(184, 169);
			this.txtResetPageFooter.Multiline = true;
			this.txtResetPageFooter.Name = "txtResetPageFooter";
			this.txtResetPageFooter.Size = new System.Drawing.Size(436, 58);
			this.txtResetPageFooter.TabIndex = 17;

			this.label23.AutoSize = true;
			this.label23.Location = new System.Drawing.Point(110, 172);
			this.label23.Name = "label23";
			this.label23.Size = new System.Drawing.Size(68, 13);
			this.label23.TabIndex = 16;
			this.label23.Text = "Page Footer:";

			this.txtResetPageHeader.Location = new System.Drawing.Point(184, 143);
			this.txtResetPageHeader.Name = "txtResetPageHeader";
			this.txtResetPageHeader.Size = new System.Drawing.Size(436, 20);
			this.txtResetPageHeader.TabIndex = 15;
			this.txtResetPageHeader.Text = "Change Password";

			this.label24.AutoSize = true;
			this.label24.Location = new System.Drawing.Point(105, 146);
			this.label24.Name = "label24";
			this.label24.Size = new System.Drawing.Size(73, 13);
			this.label24.TabIndex = 14;
			this.label24.Text = "Page Header:";

			this.txtResetPageTitle.Location = new System.Drawing.Point(184, 117);
			this.txtResetPageTitle.Name = "txtResetPageTitle";
			this.txtResetPageTitle.Size = new System.Drawing.Size(436, 20);
			this.txtResetPageTitle.TabIndex = 13;

			this.label25.AutoSize = true;
			this.label25.Location = new System.Drawing.Point(120, 120);
			this.label25.Name = "label25";
			this.label25.Size = new System.Drawing.Size(58, 13);
			this.label25.TabIndex = 12;
			this.label25.Text = "Page Title:";

			this.txtResetButton.Location = new System.Drawing.Point(495, 65);
			this.txtResetButton.Name = "txtResetButton";
			this.txtResetButton.Size = new System.Drawing.Size(125, 20);
			this.txtResetButton.TabIndex = 7;

			this.label22.AutoSize = true;
			this.label22.Location = new System.Drawing.Point(386, 68);
			this.label22.Name = "label22";
			this.label22.Size = new System.Drawing.Size(96, 13);
			this.label22.TabIndex = 6;
			this.label22.Text = "Reset Button Text:";

			this.txtResetCodeButton.Location = new System.Drawing.Point(184, 65);
			this.txtResetCodeButton.Name = "txtResetCodeButton";
			this.txtResetCodeButton.Size = new System.Drawing.Size(125, 20);
			this.txtResetCodeButton.TabIndex = 5;

			this.label21.AutoSize = true;
			this.label21.Location = new System.Drawing.Point(54, 68);
			this.label21.Name = "label21";
			this.label21.Size = new System.Drawing.Size(124, 13);
			this.label21.TabIndex = 4;
			this.label21.Text = "Reset Code Button Text:";

			this.txtResetCodeText.Location = new System.Drawing.Point(184, 39);
			this.txtResetCodeText.Name = "txtResetCodeText";
			this.txtResetCodeText.Size = new System.Drawing.Size(276, 20);
			this.txtResetCodeText.TabIndex = 3;

			this.label20.AutoSize = true;
			this.label20.Location = new System.Drawing.Point(83, 42);
			this.label20.Name = "label20";
			this.label20.Size = new System.Drawing.Size(95, 13);
			this.label20.TabIndex = 2;
			this.label20.Text = "Reset Code Label:";

			this.chkPwdReset.AutoSize = true;
			this.chkPwdReset.Location = new System.Drawing.Point(144, 16);
			this.chkPwdReset.Name = "chkPwdReset";
			this.chkPwdReset.Size = new System.Drawing.Size(131, 17);
			this.chkPwdReset.TabIndex = 1;
			this.chkPwdReset.Text = "Allow Password Reset";
			this.chkPwdReset.UseVisualStyleBackColor = true;

			this.chkPinReset.AutoSize = true;
			this.chkPinReset.Location = new System.Drawing.Point(23, 16);
			this.chkPinReset.Name = "chkPinReset";
			this.chkPinReset.Size = new System.Drawing.Size(103, 17);
			this.chkPinReset.TabIndex = 0;
			this.chkPinReset.Text = "Allow PIN Reset";
			this.chkPinReset.UseVisualStyleBackColor = true;
			this.chkPinReset.CheckedChanged += new System.EventHandler(this.PinResetCheckedChanged);

			this.tabMessages.Controls.Add(this.btnDeleteString);
			this.tabMessages.Controls.Add(this.btnEditString);
			this.tabMessages.Controls.Add(this.btnAddString);
			this.tabMessages.Controls.Add(this.lstErrors);
			this.tabMessages.Location = new System.Drawing.Point(4, 22);
			this.tabMessages.Name = "tabMessages";
			this.tabMessages.Size = new System.Drawing.Size(914, 454);
			this.tabMessages.TabIndex = 8;
			this.tabMessages.Text = "Swivel Error Messages";
			this.tabMessages.UseVisualStyleBackColor = true;

			this.btnDeleteString.Location = new System.Drawing.Point(735, 202);
			this.btnDeleteString.Name = "btnDeleteString";
			this.btnDeleteString.Size = new System.Drawing.Size(75, 23);
			this.btnDeleteString.TabIndex = 3;
			this.btnDeleteString.Text = "Delete";
			this.btnDeleteString.UseVisualStyleBackColor = true;
			this.btnDeleteString.Click += new System.EventHandler(this.BtnDeleteStringClick);

			this.btnEditString.Location = new System.Drawing.Point(735, 128);
			this.btnEditString.Name = "btnEditString";
			this.btnEditString.Size = new System.Drawing.Size(75, 23);
			this.btnEditString.TabIndex = 2;
			this.btnEditString.Text = "Edit";
			this.btnEditString.UseVisualStyleBackColor = true;
			this.btnEditString.Click += new System.EventHandler(this.BtnEditStringClick);

			this.btnAddString.Location = new System.Drawing.Point(735, 54);
			this.btnAddString.Name = "btnAddString";
			this.btnAddString.Size = new System.Drawing.Size(75, 23);
			this.btnAddString.TabIndex = 1;
			this.btnAddString.Text = "Add";
			this.btnAddString.UseVisualStyleBackColor = true;
			this.btnAddString.Click += new System.EventHandler(this.BtnAddStringClick);

			this.lstErrors.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.headerCode, this.headerText });
			this.lstErrors.FullRowSelect = true;
			this.lstErrors.HideSelection = false;
			this.lstErrors.Location = new System.Drawing.Point(18, 15);
			this.lstErrors.Name = "lstErrors";
			this.lstErrors.Size = new System.Drawing.Size(655, 319);
			this.lstErrors.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.lstErrors.TabIndex = 0;
			this.lstErrors.UseCompatibleStateImageBehavior = false;
			this.lstErrors.View = System.Windows.Forms.View.Details;

			this.headerCode.Text = "Error Code";
			this.headerCode.Width = 250;

			this.headerText.Text = "Error Text";
			this.headerText.Width = 400;

			this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.optionsToolStripMenuItem });
			this.mnuMain.Location = new System.Drawing.Point(0, 0);
			this.mnuMain.Name = "mnuMain";
			this.mnuMain.Size = new System.Drawing.Size(922, 24);
			this.mnuMain.TabIndex = 1;
			this.mnuMain.Text = "Menu";

			this.optionsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] { this.mnuShare, this.mnuLoad, this.toolStripMenuItem1, this.aboutToolStripMenuItem, this.toolStripMenuItem2, this.mnuExit });
			this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
			this.optionsToolStripMenuItem.Size = new System.Drawing.Size(61, 20);
			this.optionsToolStripMenuItem.Text = "&Options";

			this.mnuShare.Name = "mnuShare";
			this.mnuShare.Size = new System.Drawing.Size(210, 22);
			this.mnuShare.Text = "&Share Configuration";
			this.mnuShare.Click += new System.EventHandler(this.MnuShareClick);

			this.mnuLoad.Name = "mnuLoad";
			this.mnuLoad.Size = new System.Drawing.Size(210, 22);
			this.mnuLoad.Text = "&Load from Shared Config.";
			this.mnuLoad.Click += new System.EventHandler(this.MnuLoadClick);

			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(207, 6);

			this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
			this.aboutToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
			this.aboutToolStripMenuItem.Text = "&About...";
			this.aboutToolStripMenuItem.Click += new System.EventHandler(this.AboutToolStripMenuItemClick);

			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(207, 6);

			this.mnuExit.Name = "mnuExit";
			this.mnuExit.ShortcutKeys = System.Windows.Forms.Keys.Alt | System.Windows.Forms.Keys.F4;
			this.mnuExit.Size = new System.Drawing.Size(210, 22);
			this.mnuExit.Text = "E&xit";
			this.mnuExit.Click += new System.EventHandler(this.CloseClick);

			this.btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnSave.Location = new System.Drawing.Point(696, 510);
			this.btnSave.Name = "btnSave";
			this.btnSave.Size = new System.Drawing.Size(75, 23);
			this.btnSave.TabIndex = 2;
			this.btnSave.Text = "&Save";
			this.btnSave.UseVisualStyleBackColor = true;
			this.btnSave.Click += new System.EventHandler(this.BtnSaveClick);

			this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnClose.Location = new System.Drawing.Point(807, 510);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(75, 23);
			this.btnClose.TabIndex = 3;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.CloseClick);

			this.chkTls11.AutoSize = true;
			this.chkTls11.Location = new System.Drawing.Point(412, 49);
			this.chkTls11.Name = "chkTls11";
			this.chkTls11.Size = new System.Drawing.Size(100, 17);
			this.chkTls11.TabIndex = 22;
			this.chkTls11.Text = "Enable TLS 1.1";
			this.chkTls11.UseVisualStyleBackColor = true;

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(922, 544);
			this.ControlBox = false;
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.btnSave);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.mnuMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "ConfigForm";
			this.Text = "Swivel Sharepoint Filter Configuration";
			this.tabControl.ResumeLayout(false);
			this.tabPINsafe.ResumeLayout(false);
			this.tabPINsafe.PerformLayout();
			this.grpUsername.ResumeLayout(false);
			this.grpUsername.PerformLayout();
			this.grpSecString.ResumeLayout(false);
			this.grpSecString.PerformLayout();
			this.tabAuth.ResumeLayout(false);
			this.tabAuth.PerformLayout();
			this.tabSharepoint.ResumeLayout(false);
			this.tabSharepoint.PerformLayout();
			this.tabApps.ResumeLayout(false);
			this.tabApps.PerformLayout();
			this.tabLogin.ResumeLayout(false);
			this.grpLogin.ResumeLayout(false);
			this.grpLogin.PerformLayout();
			this.tabChangePin.ResumeLayout(false);
			this.grpChangePin.ResumeLayout(false);
			this.grpChangePin.PerformLayout();
			this.tabPasswordSettings.ResumeLayout(false);
			this.tabPasswordSettings.PerformLayout();
			this.tabChangePassword.ResumeLayout(false);
			this.grpChangePW.ResumeLayout(false);
			this.grpChangePW.PerformLayout();
			this.tabReset.ResumeLayout(false);
			this.tabReset.PerformLayout();
			this.tabMessages.ResumeLayout(false);
			this.mnuMain.ResumeLayout(false);
			this.mnuMain.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPINsafe;
		private System.Windows.Forms.TabPage tabSharepoint;
		private System.Windows.Forms.TabPage tabApps;
		private System.Windows.Forms.TabPage tabAuth;
		private System.Windows.Forms.TextBox txtUnknownRedirectUrl;
		private System.Windows.Forms.Label lblRedirectUrl;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.ComboBox drpUnknownUsers;
		private System.Windows.Forms.TextBox txtSecret2;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox chkSelfSigned;
		private System.Windows.Forms.TextBox txtSecret;
		private System.Windows.Forms.Label lblSecret;
		private System.Windows.Forms.TextBox txtContext;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txtPort;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txtServer;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox drpSecure;
		private System.Windows.Forms.Label lblUrl;
		private System.Windows.Forms.TextBox txtWebApp;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txtAuthDomain;
		private System.Windows.Forms.Label lblAuthDomain;
		private System.Windows.Forms.TextBox txtExcPaths;
		private System.Windows.Forms.Label lblExcPaths;
		private System.Windows.Forms.TextBox txtAuthPath;
		private System.Windows.Forms.Label lblAuthPath;
		private System.Windows.Forms.TextBox txtLogonPath;
		private System.Windows.Forms.Label lblLogonPath;
		private System.Windows.Forms.CheckBox chkToken;
		private System.Windows.Forms.CheckBox chkCentral;
		private System.Windows.Forms.TextBox txtConnectionString;
		private System.Windows.Forms.Label lblConnString;
		private System.Windows.Forms.TextBox txtConnectionStringName;
		private System.Windows.Forms.Label lblConnStringName;
		private System.Windows.Forms.TextBox txtProviderName;
		private System.Windows.Forms.Label lblProviderName;
		private System.Windows.Forms.Button btnSetToken;
		private System.Windows.Forms.Label lblTokenPath;
		private System.Windows.Forms.Label lblToken;
		private System.Windows.Forms.Button btnSetCentral;
		private System.Windows.Forms.Label lblCentralPath;
		private System.Windows.Forms.Label lblCentral;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.Button btnAdd;
		private System.Windows.Forms.MenuStrip mnuMain;
		private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem mnuLoad;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem mnuExit;
		private System.Windows.Forms.TabPage tabLogin;
		private System.Windows.Forms.GroupBox grpLogin;
		private System.Windows.Forms.TextBox txtOTCText;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.TextBox txtPasswordText;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox txtUsernameText;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.TextBox txtHeaderText;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.TextBox txtTitleText;
		private System.Windows.Forms.Label label10;
		private System.Windows.Forms.TextBox txtFooterText;
		private System.Windows.Forms.TextBox txtImageBtnText;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.TextBox txtLoginBtnText;
		private System.Windows.Forms.Label label14;
		private System.Windows.Forms.TextBox txtPINsafeFailedText;
		private System.Windows.Forms.Label label15;
		private System.Windows.Forms.TextBox txtSharePointError;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.TextBox txtLogoFile;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.ToolStripMenuItem mnuShare;
		private System.Windows.Forms.CheckedListBox lstApps;
		private System.Windows.Forms.TextBox txtUsernameAttr;
		private System.Windows.Forms.Label label18;
		private System.Windows.Forms.CheckBox chkAll;
		private System.Windows.Forms.Button btnSave;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.TextBox txtChangePinPath;
		private System.Windows.Forms.Label lblChangePinUrl;
		private System.Windows.Forms.TabPage tabChangePin;
		private System.Windows.Forms.GroupBox grpChangePin;
		private System.Windows.Forms.TextBox txtNewOtc2;
		private System.Windows.Forms.Label lblNewOtc2;
		private System.Windows.Forms.TextBox txtNewOtc1;
		private System.Windows.Forms.Label lblNewOtc1;
		private System.Windows.Forms.TextBox txtOldOtc;
		private System.Windows.Forms.Label lblOldOtc;
		private System.Windows.Forms.TextBox txtChangePinFailed;
		private System.Windows.Forms.Label lblChangePinFailed;
		private System.Windows.Forms.TextBox txtChangePinFooter;
		private System.Windows.Forms.Label lblChangePinFooter;
		private System.Windows.Forms.TextBox txtChangePinHeader;
		private System.Windows.Forms.Label lblChangePinHeader;
		private System.Windows.Forms.TextBox txtChangePinTitle;
		private System.Windows.Forms.Label lblChangePinTitle;
		private System.Windows.Forms.TextBox txtChangePinBtn;
		private System.Windows.Forms.Label lblChangePinBtn;
		private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.GroupBox grpSecString;
		private System.Windows.Forms.RadioButton rbNoImage;
		private System.Windows.Forms.RadioButton rbMessage;
		private System.Windows.Forms.RadioButton rbTuring;
		private System.Windows.Forms.TabPage tabChangePassword;
		private System.Windows.Forms.GroupBox grpChangePW;
		private System.Windows.Forms.TextBox txtChangePasswordFailed;
		private System.Windows.Forms.Label lblChangePasswordFailed;
		private System.Windows.Forms.TextBox txtChangePasswordFooter;
		private System.Windows.Forms.Label lblChangePasswordFooter;
		private System.Windows.Forms.TextBox txtChangePasswordHeader;
		private System.Windows.Forms.Label lblChangePasswordHeader;
		private System.Windows.Forms.TextBox txtChangePasswordTitle;
		private System.Windows.Forms.Label lblChangePasswordTitle;
		private System.Windows.Forms.TextBox txtChangePasswordBtn;
		private System.Windows.Forms.Label lblChangePasswordBtn;
		private System.Windows.Forms.TextBox txtNewPassword2;
		private System.Windows.Forms.Label lblNewPassword2;
		private System.Windows.Forms.TextBox txtNewPassword1;
		private System.Windows.Forms.Label lblNewPassword1;
		private System.Windows.Forms.TextBox txtOldPassword;
		private System.Windows.Forms.Label lblOldPassword;
		private System.Windows.Forms.TextBox txtChangePwdPath;
		private System.Windows.Forms.Label lblChangePwd;
		private System.Windows.Forms.TextBox txtPwdPolicyError;
		private System.Windows.Forms.Label lblPolicyError;
		private System.Windows.Forms.TextBox txtWrongPassword;
		private System.Windows.Forms.Label lblWrongPassword;
		private System.Windows.Forms.TabPage tabPasswordSettings;
		private System.Windows.Forms.TextBox txtUserPassword2;
		private System.Windows.Forms.Label lblUserPassword2;
		private System.Windows.Forms.TextBox txtUserPassword1;
		private System.Windows.Forms.Label lblUserPassword1;
		private System.Windows.Forms.TextBox txtUserAccount;
		private System.Windows.Forms.Label lblUserAccount;
		private System.Windows.Forms.TextBox txtUnknownUser;
		private System.Windows.Forms.Label lblUserUnknown;
		private System.Windows.Forms.TabPage tabMessages;
		private System.Windows.Forms.ListView lstErrors;
		private System.Windows.Forms.ColumnHeader headerCode;
		private System.Windows.Forms.ColumnHeader headerText;
		private System.Windows.Forms.Button btnDeleteString;
		private System.Windows.Forms.Button btnEditString;
		private System.Windows.Forms.Button btnAddString;
		private System.Windows.Forms.TabPage tabReset;
		private System.Windows.Forms.CheckBox chkPwdReset;
		private System.Windows.Forms.CheckBox chkPinReset;
		private System.Windows.Forms.TextBox txtResetCodeText;
		private System.Windows.Forms.Label label20;
		private System.Windows.Forms.TextBox txtResetButton;
		private System.Windows.Forms.Label label22;
		private System.Windows.Forms.TextBox txtResetCodeButton;
		private System.Windows.Forms.Label label21;
		private System.Windows.Forms.TextBox txtResetPwdFailed;
		private System.Windows.Forms.Label label29;
		private System.Windows.Forms.TextBox txtResetPinFailed;
		private System.Windows.Forms.Label label28;
		private System.Windows.Forms.TextBox txtResetPwdSuccess;
		private System.Windows.Forms.Label label27;
		private System.Windows.Forms.TextBox txtResetPinSuccess;
		private System.Windows.Forms.Label label26;
		private System.Windows.Forms.TextBox txtResetPageFooter;
		private System.Windows.Forms.Label label23;
		private System.Windows.Forms.TextBox txtResetPageHeader;
		private System.Windows.Forms.Label label24;
		private System.Windows.Forms.TextBox txtResetPageTitle;
		private System.Windows.Forms.Label label25;
		private System.Windows.Forms.TextBox txtResetDisabled;
		private System.Windows.Forms.Label label30;
		private System.Windows.Forms.TextBox txtForgottenPinPwd;
		private System.Windows.Forms.Label label31;
		private System.Windows.Forms.TextBox txtForgottenPin;
		private System.Windows.Forms.Label label32;
		private System.Windows.Forms.TextBox txtForgottenPassword;
		private System.Windows.Forms.Label label33;
		private System.Windows.Forms.CheckBox chkManagePasswords;
		private System.Windows.Forms.TextBox txtChangePasswordDisabled;
		private System.Windows.Forms.Label label34;
		private System.Windows.Forms.TextBox txtResetAlert;
		private System.Windows.Forms.Label label35;
		private System.Windows.Forms.TextBox txtCloseButton;
		private System.Windows.Forms.Label label19;
		private System.Windows.Forms.TextBox txtCancelButton;
		private System.Windows.Forms.Label label36;
		private System.Windows.Forms.TextBox txtForwardLink;
		private System.Windows.Forms.Label label38;
		private System.Windows.Forms.TextBox txtPasswordSendFailed;
		private System.Windows.Forms.Label label37;
		private System.Windows.Forms.TextBox txtRedirectUrl;
		private System.Windows.Forms.Label label39;
		private System.Windows.Forms.GroupBox grpUsername;
		private System.Windows.Forms.CheckBox chkIgnoreSuffix;
		private System.Windows.Forms.CheckBox chkIgnorePrefix;
		private System.Windows.Forms.CheckBox chkTls1;
		private System.Windows.Forms.Label label40;
		private System.Windows.Forms.ComboBox drpLogLevel;
		private System.Windows.Forms.CheckBox chkTls11;
	}
}
