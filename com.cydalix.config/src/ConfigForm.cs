/*
 * Backs a tabbed dialog that edits three settings objects: Swivel connection and behaviour
 * settings, SharePoint provider settings with a list of application locations, and page text with
 * a table of custom error strings. RefreshSettings reads all three from storage, and
 * SettingsToDisplay copies them into the controls. On Save or Close, SaveChanges validates the
 * secret and password pairs and copies each control back through the DisplayTo methods, which
 * report whether anything differed. It then writes only the blocks that changed. Adding, editing
 * or removing an application acts on that location and writes the SharePoint block at once,
 * without waiting for Save.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using com.cydalix.client;
using com.cydalix.config.Properties;
using Settings = com.cydalix.config.Properties.Settings;

namespace com.cydalix.config
{
	public partial class ConfigForm : Form
	{
		/// <summary>
		/// Readonly references that are edited in place. Every DisplayTo method mutates this object
		/// and RefreshSettings reloads it, so the form never swaps in a new instance.
		/// </summary>
		private readonly SwivelSettings swivelSettings = SwivelSettings.EmptySettings;

		/// <summary>
		/// Holds provider names, the Central Administration and Security Token paths, and the
		/// application locations shown in lstApps.
		/// </summary>
		private readonly SharePointSettings sharePointSettings = new SharePointSettings();

		/// <summary>
		/// Holds every page string and the custom error dictionary behind lstErrors.
		/// </summary>
		private readonly TextSettings textSettings = new TextSettings();

		/// <summary>
		/// A logger fixed at Info level, used here only to trace how the logging-level setting is
		/// read and written.
		/// </summary>
		private Logger configLogger = new Logger(LogLevel.Info);

		public ConfigForm()
		{
			// The controls must exist before RefreshSettings fills them, so this call comes first.
			InitializeComponent();
			RefreshSettings();
		}

		/// <summary>
		/// Copy the settings from the config files to the dialog
		/// </summary>
		private void SettingsToDisplay()
		{
			configLogger.LogInfo($"Initialized set to {swivelSettings.Initialized}");
			txtServer.Text = swivelSettings.Server;
			txtPort.Text = swivelSettings.Port.ToString(CultureInfo.InvariantCulture);
			txtContext.Text = swivelSettings.Context;
			txtSecret.Text = swivelSettings.Secret;
			txtSecret2.Text = swivelSettings.Secret;
			// Index 0 is http and index 1 is https, matching the order of drpSecure's items.
			// DisplayToSwivelSettings reads the same mapping back.
			drpSecure.SelectedIndex = swivelSettings.Ssl ? 1 : 0;
			chkSelfSigned.Checked = swivelSettings.AcceptSelfSigned;
			chkTls1.Checked = swivelSettings.EnableTls1;
			chkTls11.Checked = swivelSettings.EnableTls11;

			// The three radio buttons encode two flags. ShowTURing wins if both are set,
			// ShowMessage alone selects the second button, and neither flag selects the third.
			// DisplayToSwivelSettings stores the third choice as both flags false.
			if (swivelSettings.ShowTURing)
			{
				rbTuring.Checked = true;
			}
			else if (swivelSettings.ShowMessage)
			{
				rbMessage.Checked = true;
			}
			else
			{
				rbNoImage.Checked = true;
			}
			chkIgnorePrefix.Checked = swivelSettings.IgnoreDomainPrefix;
			chkIgnoreSuffix.Checked = swivelSettings.IgnoreDomainSuffix;
			// The drop-down index comes from two settings: not allowed gives 0, allowed with no
			// redirect URL gives 1, and allowed with a URL gives 2. The redirect label and box are
			// enabled only for 2.
			if (swivelSettings.AllowNonSwivelUsers)
			{
				if (string.IsNullOrEmpty(swivelSettings.UnknownRedirectUrl))
				{
					drpUnknownUsers.SelectedIndex = 1;
					lblRedirectUrl.Enabled = false;
					txtUnknownRedirectUrl.Enabled = false;
				}
				else
				{
					drpUnknownUsers.SelectedIndex = 2;
					lblRedirectUrl.Enabled = true;
					txtUnknownRedirectUrl.Enabled = true;
					txtUnknownRedirectUrl.Text = swivelSettings.UnknownRedirectUrl;
				}
			}
			else
			{
				drpUnknownUsers.SelectedIndex = 0;
				lblRedirectUrl.Enabled = false;
				txtUnknownRedirectUrl.Enabled = false;
			}
			configLogger.LogInfo($"Logging level on entry is {swivelSettings.LoggingLevel}");
			// The selection is made by the enum value's name, so it depends on that name matching
			// one of the strings added to drpLogLevel.
			drpLogLevel.SelectedItem = swivelSettings.LoggingLevel.ToString();
			configLogger.LogInfo($"drpLogLevel.SelectedItem = {drpLogLevel.SelectedItem}");

			txtAuthDomain.Text = swivelSettings.AuthenticationDomain;
			txtLogonPath.Text = swivelSettings.LogonUrl;
			txtChangePinPath.Text = swivelSettings.ChangePinUrl;
			txtChangePwdPath.Text = swivelSettings.ChangePasswordUrl;
			txtAuthPath.Text = swivelSettings.AuthUrl;
			txtWebApp.Text = swivelSettings.WebApplication;
			txtRedirectUrl.Text = swivelSettings.RedirectUrl;
			// Each line of the multiline box is one excluded path.
			txtExcPaths.Lines = swivelSettings.ExcludedPaths;

			txtProviderName.Text = sharePointSettings.ProviderName;
			txtConnectionStringName.Text = sharePointSettings.ConnectionStringName;
			txtConnectionString.Text = sharePointSettings.ConnectionString;
			txtUsernameAttr.Text = sharePointSettings.UsernameAttr;
			lblCentralPath.Text = sharePointSettings.CentralAdminPath;
			chkCentral.Checked = sharePointSettings.CentralAdminExists;
			lblTokenPath.Text = sharePointSettings.SecurityTokenPath;
			chkToken.Checked = sharePointSettings.SecurityTokenExists;
			lstApps.Items.Clear();
			// The list items are the application objects themselves. DisplayMember shows their
			// Display property, and the Cast calls elsewhere rely on every item being a
			// SharePointApplication.
			lstApps.DisplayMember = "Display";
			foreach (SharePointSettings.SharePointApplication app in sharePointSettings.GetLocations())
			{
				lstApps.Items.Add(app);
			}
			txtUsernameText.Text = textSettings.Username;
			txtPasswordText.Text = textSettings.Password;
			txtOTCText.Text = textSettings.Otc;
			txtImageBtnText.Text = textSettings.ShowImageButton;
			txtLoginBtnText.Text = textSettings.LoginButton;
			txtLogoFile.Text = textSettings.LogoFile;
			txtTitleText.Text = textSettings.PageTitle;
			txtHeaderText.Text = textSettings.PageHeader;
			txtFooterText.Text = textSettings.PageFooter;
			txtForgottenPinPwd.Text = textSettings.ForgottenPinOrPassword;
			txtPINsafeFailedText.Text = textSettings.PINsafeLoginError;
			txtSharePointError.Text = textSettings.SharePointLoginError;
			txtOldOtc.Text = textSettings.OldOtc;
			txtNewOtc1.Text = textSettings.NewOtc1;
			txtNewOtc2.Text = textSettings.NewOtc2;
			txtChangePinBtn.Text = textSettings.ChangePinButton;
			txtChangePinTitle.Text = textSettings.ChangePinPageTitle;
			txtChangePinHeader.Text = textSettings.ChangePinPageHeader;
			txtChangePinFooter.Text = textSettings.ChangePinPageFooter;
			txtForgottenPin.Text = textSettings.ForgottenPin;
			txtChangePinFailed.Text = textSettings.ChangePinError;
			txtOldPassword.Text = textSettings.OldPassword;
			txtNewPassword1.Text = textSettings.NewPassword1;
			txtNewPassword2.Text = textSettings.NewPassword2;
			txtChangePasswordBtn.Text = textSettings.ChangePasswordButton;
			txtChangePasswordTitle.Text = textSettings.ChangePasswordPageTitle;
			txtChangePasswordHeader.Text = textSettings.ChangePasswordPageHeader;
			txtChangePasswordFooter.Text = textSettings.ChangePasswordPageFooter;
			txtForgottenPassword.Text = textSettings.ForgottenPassword;
			txtChangePasswordFailed.Text = textSettings.ChangePasswordError;
			txtChangePasswordDisabled.Text = textSettings.ChangePasswordDisabled;
			txtWrongPassword.Text = textSettings.IncorrectOldPassword;
			txtPwdPolicyError.Text = textSettings.PasswordPolicyError;
			txtUnknownUser.Text = textSettings.UserNotFound;

			// AD password management enables the account fields. Together with PIN reset, it also
			// gates the password-reset checkbox, the same rule the two CheckedChanged handlers
			// enforce later.
			var manage = swivelSettings.ManageADPasswords;
			chkManagePasswords.Checked = manage;
			txtUserAccount.Enabled = manage;
			txtUserPassword1.Enabled = manage;
			txtUserPassword2.Enabled = manage;
			// Only the account name is loaded. The password boxes stay empty, and
			// DisplayToSwivelSettings stores a password only when one is typed.
			txtUserAccount.Text = swivelSettings.UserAccount;

			chkPinReset.Checked = swivelSettings.ResetPinEnabled;
			chkPwdReset.Enabled = manage & swivelSettings.ResetPinEnabled;
			// Password reset shows as checked only if it is enabled. Example: manage true and PIN
			// reset false give a disabled, unchecked box, even when ResetPasswordEnabled is stored
			// as true.
			chkPwdReset.Checked = chkPwdReset.Enabled & swivelSettings.ResetPasswordEnabled;
			txtResetCodeText.Text = textSettings.ResetCode;
			txtResetCodeButton.Text = textSettings.GetResetCodeButton;
			txtResetButton.Text = textSettings.ResetButton;
			txtResetPageTitle.Text = textSettings.ResetPageTitle;
			txtResetPageHeader.Text = textSettings.ResetPageHeader;
			txtResetPageFooter.Text = textSettings.ResetPageFooter;
			txtResetPinSuccess.Text = textSettings.ResetPinSuccess;
			txtResetPwdSuccess.Text = textSettings.ResetPasswordSuccess;
			txtResetPinFailed.Text = textSettings.ResetPinFailed;
			txtResetPwdFailed.Text = textSettings.ResetPasswordFailed;
			txtResetAlert.Text = textSettings.ResetPasswordAlert;
			txtResetDisabled.Text = textSettings.ResetDisabled;
			txtPasswordSendFailed.Text = textSettings.ResetPasswordSendFailed;
			txtForwardLink.Text = textSettings.ForwardLink;

			// Each custom string becomes a row with the code as the item text and the message as
			// sub-item 1. DisplayToTextSettings and BtnEditStringClick read it from there.
			var errorMessages = textSettings.CustomStrings;
			lstErrors.Items.Clear();
			foreach (var key in errorMessages)
			{
				var newItem = new ListViewItem(key.Key);
				newItem.SubItems.Add(key.Value);
				lstErrors.Items.Add(newItem);
			}
		}

		/// <summary>
		/// Copy the settings from the dialog back to the config files
		/// </summary>
		/// <returns></returns>
		private bool DisplayToSwivelSettings()
		{
			// Every block below follows one pattern: compare the control with the setting, then
			// assign and set changed only on a difference. This lets SaveChanges skip writing
			// blocks that did not change.
			var changed = false;

			// Mark the swivel settings as initialized (so if we read them back, we know they were once 
			// set up).
			if (!swivelSettings.Initialized)
			{
				swivelSettings.Initialized = true;
				changed = true;
			}

			// The installer does not write a value for InstallFolder, so if still empty, we will set 
			// it to the exe folder.
			if (string.IsNullOrEmpty(swivelSettings.InstallFolder))
			{
				var folder = Application.ExecutablePath;
				// A result above 0 excludes paths with no separator or only a leading one. The
				// kept substring ends with the separator, so C:\Tools\config.exe gives C:\Tools\.
				if (folder.LastIndexOf(Path.DirectorySeparatorChar) > 0)
				{
					folder = folder.Substring(0, folder.LastIndexOf(Path.DirectorySeparatorChar) + 1);
					swivelSettings.InstallFolder = folder;
					changed = true;
				}
			}

			// PINsafe server settings
			if (String.CompareOrdinal(txtServer.Text, swivelSettings.Server) != 0)
			{
				swivelSettings.Server = txtServer.Text;
				changed = true;
			}
			int port;
			// Non-numeric port text is ignored and the stored port is kept, with no error shown.
			if (int.TryParse(txtPort.Text, out port) && port != swivelSettings.Port)
			{
				swivelSettings.Port = port;
				changed = true;
			}
			if (String.CompareOrdinal(txtContext.Text, swivelSettings.Context) != 0)
			{
				swivelSettings.Context = txtContext.Text;
				changed = true;
			}

			// CheckSecret has already run, so a secret that differs here has matched its
			// confirmation box.
			if (String.CompareOrdinal(txtSecret.Text, swivelSettings.Secret) != 0)
			{
				swivelSettings.Secret = txtSecret.Text;
				changed = true;
			}

			// Ssl changes only when the selection disagrees with it. With no selection (index -1),
			// neither branch matches and Ssl stays as stored.
			if ((drpSecure.SelectedIndex == 0 && swivelSettings.Ssl)
				|| (drpSecure.SelectedIndex == 1 && !swivelSettings.Ssl))
			{
				swivelSettings.Ssl = drpSecure.SelectedIndex == 1;
				changed = true;
			}

			if (chkSelfSigned.Checked != swivelSettings.AcceptSelfSigned)
			{
				swivelSettings.AcceptSelfSigned = chkSelfSigned.Checked;
				changed = true;
			}

			if (chkTls1.Checked != swivelSettings.EnableTls1)
			{
				swivelSettings.EnableTls1 = chkTls1.Checked;
				changed = true;
			}

			if (chkTls11.Checked != swivelSettings.EnableTls11)
			{
				swivelSettings.EnableTls11 = chkTls11.Checked;
				changed = true;
			}

			// The two flags are compared separately, so choosing the third radio button clears
			// both.
			if (rbTuring.Checked != swivelSettings.ShowTURing)
			{
				swivelSettings.ShowTURing = rbTuring.Checked;
				changed = true;
			}
			if (rbMessage.Checked != swivelSettings.ShowMessage)
			{
				swivelSettings.ShowMessage = rbMessage.Checked;
				changed = true;
			}

			if (swivelSettings.IgnoreDomainPrefix != chkIgnorePrefix.Checked)
			{
				swivelSettings.IgnoreDomainPrefix = chkIgnorePrefix.Checked;
				changed = true;
			}

			if (swivelSettings.IgnoreDomainSuffix != chkIgnoreSuffix.Checked)
			{
				swivelSettings.IgnoreDomainSuffix = chkIgnoreSuffix.Checked;
				changed = true;
			}
			configLogger.LogInfo($"Selected logging level is {drpLogLevel.SelectedItem}");
			// A null selection maps to Off. When TryParse fails it leaves newLevel at the enum's
			// default value, which is then compared and stored like any other level.
			LogLevel newLevel;
			if (drpLogLevel.SelectedItem == null)
			{
				newLevel = LogLevel.Off;
			}
			else
			{
				var levelName = drpLogLevel.SelectedItem.ToString();
				configLogger.LogInfo($"Selected logging level to parse is {drpLogLevel.SelectedItem}");
				if (!Enum.TryParse(levelName, true, out newLevel))
				{
					configLogger.LogInfo("Unable to parse logging level");
				}
			}
			configLogger.LogInfo($"Setting logging level to {newLevel}");
			if (swivelSettings.LoggingLevel != newLevel)
			{
				swivelSettings.LoggingLevel = newLevel;
				configLogger.LogInfo($"Logging level set to {swivelSettings.LoggingLevel}");
				changed = true;
			}
			// Index 0 and any other unmatched index, such as -1, fall to default. That path
			// disallows non-Swivel users and clears the redirect URL.
			switch (drpUnknownUsers.SelectedIndex)
			{
				default:
					if (swivelSettings.AllowNonSwivelUsers)
					{
						swivelSettings.AllowNonSwivelUsers = false;
						swivelSettings.UnknownRedirectUrl = "";
						changed = true;
					}
					break;
				// Allow with password only: the redirect URL is cleared so that SettingsToDisplay
				// shows index 1 next time rather than 2.
				case 1:
					if (!swivelSettings.AllowNonSwivelUsers)
					{
						swivelSettings.AllowNonSwivelUsers = true;
						changed = true;
					}
					if (!String.IsNullOrEmpty(swivelSettings.UnknownRedirectUrl))
					{
						swivelSettings.UnknownRedirectUrl = "";
						changed = true;
					}
					break;
				// This URL comparison ignores case, unlike the ordinal comparisons elsewhere, so a
				// change only in letter case is not stored. A null stored URL always counts as a
				// change.
				case 2:
					if (!swivelSettings.AllowNonSwivelUsers)
					{
						swivelSettings.AllowNonSwivelUsers = true;
						swivelSettings.UnknownRedirectUrl = txtUnknownRedirectUrl.Text;
						changed = true;
					}
					else if ((swivelSettings.UnknownRedirectUrl == null || String.Compare(swivelSettings.UnknownRedirectUrl, txtUnknownRedirectUrl.Text, StringComparison.OrdinalIgnoreCase) != 0))
					{
						swivelSettings.UnknownRedirectUrl = txtUnknownRedirectUrl.Text;
						changed = true;
					}
					break;
			}

			if (String.CompareOrdinal(txtAuthDomain.Text, swivelSettings.AuthenticationDomain) != 0)
			{
				swivelSettings.AuthenticationDomain = txtAuthDomain.Text;
				changed = true;
			}

			if (String.CompareOrdinal(txtLogonPath.Text, swivelSettings.LogonUrl) != 0)
			{
				swivelSettings.LogonUrl = txtLogonPath.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePinPath.Text, swivelSettings.ChangePinUrl) != 0)
			{
				swivelSettings.ChangePinUrl = txtChangePinPath.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePwdPath.Text, swivelSettings.ChangePasswordUrl) != 0)
			{
				swivelSettings.ChangePasswordUrl = txtChangePwdPath.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtAuthPath.Text, swivelSettings.AuthUrl) != 0)
			{
				swivelSettings.AuthUrl = txtAuthPath.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtWebApp.Text, swivelSettings.WebApplication) != 0)
			{
				swivelSettings.WebApplication = txtWebApp.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtRedirectUrl.Text, swivelSettings.RedirectUrl) != 0)
			{
				swivelSettings.RedirectUrl = txtRedirectUrl.Text;
				changed = true;
			}
			// Lines are compared by count first, then pairwise in order with an ordinal
			// comparison, so reordering counts as a change. Example: "/a","/b" against "/b","/a"
			// differs at index 0.
			var excPaths = txtExcPaths.Lines;
			var oldExcPaths = swivelSettings.ExcludedPaths;
			if (excPaths.Length != oldExcPaths.Length)
			{
				swivelSettings.ExcludedPaths = excPaths;
				changed = true;
			}
			else if (excPaths.Where((t, idx) => string.CompareOrdinal(t, oldExcPaths[idx]) != 0).Any())
			{
				swivelSettings.ExcludedPaths = excPaths;
				changed = true;
			}

			// The username type is forced to Standard on every save, since the dialog has no
			// control for it.
			if (swivelSettings.UsernameType != SwivelSettings.UsernameTypes.Standard)
			{
				swivelSettings.UsernameType = SwivelSettings.UsernameTypes.Standard;
				changed = true;
			}

			if (String.CompareOrdinal(txtUserAccount.Text, swivelSettings.UserAccount) != 0)
			{
				swivelSettings.UserAccount = txtUserAccount.Text;
				changed = true;
			}
			// A typed password is stored and both boxes are cleared, so a later save in the same
			// session does not store it again. Leaving the box empty keeps the stored password.
			if (!String.IsNullOrEmpty(txtUserPassword1.Text))
			{
				swivelSettings.UserPassword = txtUserPassword1.Text;
				changed = true;
				txtUserPassword1.Text = "";
				txtUserPassword2.Text = "";
			}
			if (chkPinReset.Checked != swivelSettings.ResetPinEnabled)
			{
				swivelSettings.ResetPinEnabled = chkPinReset.Checked;
				changed = true;
			}
			if (chkPwdReset.Checked != swivelSettings.ResetPasswordEnabled)
			{
				swivelSettings.ResetPasswordEnabled = chkPwdReset.Checked;
				changed = true;
			}

			if (chkManagePasswords.Checked != swivelSettings.ManageADPasswords)
			{
				swivelSettings.ManageADPasswords = chkManagePasswords.Checked;
				changed = true;
			}
			return changed;
		}

		/// <summary>
		/// Take the settings from the dialog and copy them to the sharepoint settings block.
		/// </summary>
		/// <returns>True if the block was changed</returns>
		private bool DisplayToSharePointSettings()
		{
			var changed = false;
			// Before a rename, the previous provider name is copied into OldProviderName, so the
			// block carries both the old and the new value.
			if (String.CompareOrdinal(sharePointSettings.ProviderName, txtProviderName.Text) != 0)
			{
				sharePointSettings.OldProviderName = sharePointSettings.ProviderName;
				sharePointSettings.ProviderName = txtProviderName.Text;
				changed = true;
			}
			if (String.CompareOrdinal(sharePointSettings.ConnectionStringName, txtConnectionStringName.Text) != 0)
			{
				// The connection string name keeps its previous value the same way; the connection
				// string itself does not.
				sharePointSettings.OldConnectionStringName = sharePointSettings.ConnectionStringName;
				sharePointSettings.ConnectionStringName = txtConnectionStringName.Text;
				changed = true;
			}
			if (String.CompareOrdinal(sharePointSettings.ConnectionString, txtConnectionString.Text) != 0)
			{
				sharePointSettings.ConnectionString = txtConnectionString.Text;
				changed = true;
			}
			if (String.CompareOrdinal(sharePointSettings.UsernameAttr, txtUsernameAttr.Text) != 0)
			{
				sharePointSettings.UsernameAttr = txtUsernameAttr.Text;
				changed = true;
			}
			// The paths live in the labels that BtnSetCentralClick and BtnSetTokenClick update, so
			// the label text is the source here, even while a label is disabled.
			if (String.CompareOrdinal(sharePointSettings.CentralAdminPath, lblCentralPath.Text) != 0)
			{
				sharePointSettings.CentralAdminPath = lblCentralPath.Text;
				changed = true;
			}
			if (chkCentral.Checked != sharePointSettings.CentralAdminExists)
			{
				sharePointSettings.CentralAdminExists = chkCentral.Checked;
				changed = true;
			}
			if (String.CompareOrdinal(sharePointSettings.SecurityTokenPath, lblTokenPath.Text) != 0)
			{
				sharePointSettings.SecurityTokenPath = lblTokenPath.Text;
				changed = true;
			}
			if (chkToken.Checked != sharePointSettings.SecurityTokenExists)
			{
				sharePointSettings.SecurityTokenExists = chkToken.Checked;
				changed = true;
			}
			return changed;
		}
		
		/// <summary>
		/// Take the application list from the display and copy it to the SharePoint settings block
		/// </summary>
		/// <returns></returns>
		private bool DisplayToApplicationList()
		{
			var oldApps = new List<SharePointSettings.SharePointApplication>(lstApps.Items.Count);
			oldApps.AddRange(sharePointSettings.GetLocations());
			// Locations are matched ignoring case. removeItems holds stored locations missing from
			// the list, and addItems holds list entries missing from storage. A location present
			// in both is left alone even if its RequiresSwivel differs, because edits already went
			// through CheckLocation.
			var removeItems = oldApps.Select((app) => new { app, found = lstApps.Items.Cast<SharePointSettings.SharePointApplication>().Any((item) => String.Compare(app.Location, item.Location, StringComparison.OrdinalIgnoreCase) == 0) }).Where((e) => !e.found).Select((e) => e.app).ToList();
			var addItems = lstApps.Items.Cast<SharePointSettings.SharePointApplication>().Select((item) => new { item, found = oldApps.Any((app) => String.Compare(app.Location, item.Location, StringComparison.OrdinalIgnoreCase) == 0) }).Where((e) => !e.found).Select((e) => e.item).ToList();
			// Both lists empty means there is nothing to add or remove.
			if (removeItems.Count == 0 && addItems.Count == 0)
			{
				return false;
			}
			foreach (var item in removeItems)
			{
				// Removals run before additions, each by location.
				sharePointSettings.RemoveLocation(item.Location);
			}
			foreach (var item in addItems)
			{
				sharePointSettings.AddLocation(item.Location, item.RequiresSwivel);
			}
			return true;
		}

		/// <summary>
		/// Take the text from the form and copy it to the text settings object
		/// </summary>
		private bool DisplayToTextSettings()
		{
			var changed = false;
			if (String.CompareOrdinal(txtUsernameText.Text, textSettings.Username) != 0)
			{
				textSettings.Username = txtUsernameText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtPasswordText.Text, textSettings.Password) != 0)
			{
				textSettings.Password = txtPasswordText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtOTCText.Text, textSettings.Otc) != 0)
			{
				textSettings.Otc = txtOTCText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtLoginBtnText.Text, textSettings.LoginButton) != 0)
			{
				textSettings.LoginButton = txtLoginBtnText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtImageBtnText.Text, textSettings.ShowImageButton) != 0)
			{
				textSettings.ShowImageButton = txtImageBtnText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtLogoFile.Text, textSettings.LogoFile) != 0)
			{
				textSettings.LogoFile = txtLogoFile.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtTitleText.Text, textSettings.PageTitle) != 0)
			{
				textSettings.PageTitle = txtTitleText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtHeaderText.Text, textSettings.PageHeader) != 0)
			{
				textSettings.PageHeader = txtHeaderText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtFooterText.Text, textSettings.PageFooter) != 0)
			{
				textSettings.PageFooter = txtFooterText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtForgottenPinPwd.Text, textSettings.ForgottenPinOrPassword) != 0)
			{
				textSettings.ForgottenPinOrPassword = txtForgottenPinPwd.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtPINsafeFailedText.Text, textSettings.PINsafeLoginError) != 0)
			{
				textSettings.PINsafeLoginError = txtPINsafeFailedText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtSharePointError.Text, textSettings.SharePointLoginError) != 0)
			{
				textSettings.SharePointLoginError = txtSharePointError.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtOldOtc.Text, textSettings.OldOtc) != 0)
			{
				textSettings.OldOtc = txtOldOtc.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtNewOtc1.Text, textSettings.NewOtc1) != 0)
			{
				textSettings.NewOtc1 = txtNewOtc1.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtNewOtc2.Text, textSettings.NewOtc2) != 0)
			{
				textSettings.NewOtc2 = txtNewOtc2.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePinBtn.Text, textSettings.ChangePinButton) != 0)
			{
				textSettings.ChangePinButton = txtChangePinBtn.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePinTitle.Text, textSettings.ChangePinPageTitle) != 0)
			{
				textSettings.ChangePinPageTitle = txtChangePinTitle.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePinHeader.Text, textSettings.ChangePinPageHeader) != 0)
			{
				textSettings.ChangePinPageHeader = txtChangePinHeader.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePinFooter.Text, textSettings.ChangePinPageFooter) != 0)
			{
				textSettings.ChangePinPageFooter = txtChangePinFooter.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtForgottenPin.Text, textSettings.ForgottenPin) != 0)
			{
				textSettings.ForgottenPin = txtForgottenPin.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePinFailed.Text, textSettings.ChangePinError) != 0)
			{
				textSettings.ChangePinError = txtChangePinFailed.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtOldPassword.Text, textSettings.OldPassword) != 0)
			{
				textSettings.OldPassword = txtOldPassword.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtNewPassword1.Text, textSettings.NewPassword1) != 0)
			{
				textSettings.NewPassword1 = txtNewPassword1.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtNewPassword2.Text, textSettings.NewPassword2) != 0)
			{
				textSettings.NewPassword2 = txtNewPassword2.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePasswordBtn.Text, textSettings.ChangePasswordButton) != 0)
			{
				textSettings.ChangePasswordButton = txtChangePasswordBtn.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePasswordTitle.Text, textSettings.ChangePasswordPageTitle) != 0)
			{
				textSettings.ChangePasswordPageTitle = txtChangePasswordTitle.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePasswordHeader.Text, textSettings.ChangePasswordPageHeader) != 0)
			{
				textSettings.ChangePasswordPageHeader = txtChangePasswordHeader.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePasswordFooter.Text, textSettings.ChangePasswordPageFooter) != 0)
			{
				textSettings.ChangePasswordPageFooter = txtChangePasswordFooter.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtForgottenPassword.Text, textSettings.ForgottenPassword) != 0)
			{
				textSettings.ForgottenPassword = txtForgottenPassword.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePasswordFailed.Text, textSettings.ChangePasswordError) != 0)
			{
				textSettings.ChangePasswordError = txtChangePasswordFailed.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtChangePasswordDisabled.Text, textSettings.ChangePasswordDisabled) != 0)
			{
				textSettings.ChangePasswordDisabled = txtChangePasswordDisabled.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtWrongPassword.Text, textSettings.IncorrectOldPassword) != 0)
			{
				textSettings.IncorrectOldPassword = txtWrongPassword.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtPwdPolicyError.Text, textSettings.PasswordPolicyError) != 0)
			{
				textSettings.PasswordPolicyError = txtPwdPolicyError.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtUnknownUser.Text, textSettings.UserNotFound) != 0)
			{
				textSettings.UserNotFound = txtUnknownUser.Text;
				changed = true;
			}

			if (String.CompareOrdinal(txtResetCodeText.Text, textSettings.ResetCode) != 0)
			{
				textSettings.ResetCode = txtResetCodeText.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetCodeButton.Text, textSettings.GetResetCodeButton) != 0)
			{
				textSettings.GetResetCodeButton = txtResetCodeButton.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetButton.Text, textSettings.ResetButton) != 0)
			{
				textSettings.ResetButton = txtResetButton.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetPageTitle.Text, textSettings.ResetPageTitle) != 0)
			{
				textSettings.ResetPageTitle = txtResetPageTitle.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetPageHeader.Text, textSettings.ResetPageHeader) != 0)
			{
				textSettings.ResetPageHeader = txtResetPageHeader.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetPageFooter.Text, textSettings.ResetPageFooter) != 0)
			{
				textSettings.ResetPageFooter = txtResetPageFooter.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetPinSuccess.Text, textSettings.ResetPinSuccess) != 0)
			{
				textSettings.ResetPinSuccess = txtResetPinSuccess.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetPwdSuccess.Text, textSettings.ResetPasswordSuccess) != 0)
			{
				textSettings.ResetPasswordSuccess = txtResetPwdSuccess.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetPinFailed.Text, textSettings.ResetPinFailed) != 0)
			{
				textSettings.ResetPinFailed = txtResetPinFailed.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetPwdFailed.Text, textSettings.ResetPasswordFailed) != 0)
			{
				textSettings.ResetPasswordFailed = txtResetPwdFailed.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetAlert.Text, textSettings.ResetPasswordAlert) != 0)
			{
				textSettings.ResetPasswordAlert = txtResetAlert.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtResetDisabled.Text, textSettings.ResetDisabled) != 0)
			{
				textSettings.ResetDisabled = txtResetDisabled.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtPasswordSendFailed.Text, textSettings.ResetPasswordSendFailed) != 0)
			{
				textSettings.ResetPasswordSendFailed = txtPasswordSendFailed.Text;
				changed = true;
			}
			if (String.CompareOrdinal(txtForwardLink.Text, textSettings.ForwardLink) != 0)
			{
				textSettings.ForwardLink = txtForwardLink.Text;
				changed = true;
			}
			// removeItems starts with every stored code, and each code still in the list view is
			// struck off, leaving the codes the user deleted. Example: stored E1 and E2 with rows
			// E1 and E3 gives E1 compared, E3 added and E2 removed.
			var errorMessages = textSettings.CustomStrings;
			var removeItems = errorMessages.Keys.ToList();
			foreach (ListViewItem item in lstErrors.Items)
			{
				var key = item.Text;
				if (errorMessages.ContainsKey(key))
				{
					removeItems.Remove(key);
					var text = item.SubItems[1].Text;
					if (String.Compare(text, errorMessages[key], StringComparison.Ordinal) != 0)
					{
						errorMessages[key] = text;
						changed = true;
					}
				}
				else
				{
					// The list holds each code once, because BtnAddStringClick rejects duplicates
					// and editing never changes a code.
					errorMessages.Add(key, item.SubItems[1].Text);
					changed = true;
				}
			}
			if (removeItems.Count > 0)
			{
				changed = true;
				foreach (var key in removeItems)
				{
					errorMessages.Remove(key);
				}
			}
			// The dictionary is assigned back through the property only when something changed.
			if (changed)
			{
				textSettings.CustomStrings = errorMessages;
			}
			return changed;
		}

		/// <summary>
		/// Do basic validation on text fields checking for (amongst others) mismatched secrets.
		/// </summary>
		/// <returns></returns>
		private bool CheckSecret()
		{
			// The confirmation box is checked only when the secret differs from the stored one,
			// because SettingsToDisplay fills both boxes with the stored secret. Example: stored s
			// with boxes s and empty passes; boxes t and u fail.
			if (String.CompareOrdinal(txtSecret.Text, swivelSettings.Secret) != 0 && String.CompareOrdinal(txtSecret.Text, txtSecret2.Text) != 0)
			{
				MessageBox.Show(Resources.MISMATCHED_SECRETS, Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtSecret2.Focus();
				return false;
			}
			// The password pair is checked only when the first box has text, matching the rule
			// that an empty box keeps the stored password.
			if (!String.IsNullOrEmpty(txtUserPassword1.Text) && String.CompareOrdinal(txtUserPassword1.Text, txtUserPassword2.Text) != 0)
			{
				MessageBox.Show(Resources.MISMATCHED_PASSWORDS, Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				txtUserPassword2.Focus();
				return false;
			}
			return true;
		}

		/// <summary>
		/// Write the swivel settings to disk, catching any exceptions.
		/// </summary>
		/// <returns></returns>
		private bool SaveSwivelSettings()
		{
			try
			{
				// Storage is written first, then each application's web.config with that
				// location's RequiresSwivel flag. Any exception stops the loop and reports false,
				// so earlier files may already have been written.
				swivelSettings.WriteSettingsToStorage();
				foreach (var app in sharePointSettings.GetLocations())
				{
					swivelSettings.SaveSettings(app.Location + "\\web.config", app.RequiresSwivel);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Write the settings in the SharePoint block to disk, handling any exceptions and registering the providers
		/// where that is required.
		/// </summary>
		/// <returns></returns>
		private bool SaveSharePointSettings()
		{
			try
			{
				// A false result from WriteToStorage skips all provider and filter registration.
				if (!sharePointSettings.WriteToStorage())
				{
					return false;
				}
				// The provider is registered in the Central Administration and Security Token
				// web.config files only when their checkboxes are set. Every application location
				// then gets the filter, using both settings blocks.
				if (sharePointSettings.CentralAdminExists)
				{
					ConfigUtil.RegisterProvider(sharePointSettings.CentralAdminPath + "\\web.config", sharePointSettings);
				}
				if (sharePointSettings.SecurityTokenExists)
				{
					ConfigUtil.RegisterProvider(sharePointSettings.SecurityTokenPath + "\\web.config", sharePointSettings);
				}
				foreach (var app in sharePointSettings.GetLocations())
				{
					ConfigUtil.RegisterFilter(app.Location + "\\web.config", sharePointSettings, swivelSettings, app.RequiresSwivel);
				}
				return true;
			}
			catch
			{
				return false;
			}
		}

		private void CloseClick(object sender, EventArgs e)
		{
			// With confirm true, SaveChanges asks before saving and returns false only when
			// CheckSecret fails. Exit and Close therefore keep the dialog open only for a
			// mismatched secret or password.
			if (SaveChanges(true))
			{
				Close();
			}
		}

		[SuppressMessage("Microsoft.Ownership", "UseUsingForDisposables")]
		private static string SetPath(string initPath)
		{
			// Walks up from the given path to the nearest existing folder so the picker opens
			// there. Example: C:\inetpub\wwwroot\missing becomes C:\inetpub\wwwroot if that
			// exists. The loop stops unchanged when no backslash remains after index 0.
			var path = initPath ?? "";
			while (!Directory.Exists(path))
			{
				var last = path.LastIndexOf('\\');
				if (last <= 0)
				{
					break;
				}
				path = path.Substring(0, last);
			}
			var folderPicker = new FolderBrowserDialog { SelectedPath = path };
			if (folderPicker.ShowDialog() == DialogResult.OK)
			{
				var newPath = folderPicker.SelectedPath;
				// The picked folder is returned only when it differs from initPath, ignoring case.
				// Cancelling or picking the same folder returns initPath unchanged.
				if (String.Compare(newPath, initPath, StringComparison.OrdinalIgnoreCase) != 0)
				{
					return newPath;
				}
			}
			return initPath;
		}

		private void BtnSetCentralClick(object sender, EventArgs e)
		{
			var initPath = lblCentralPath.Text;
			if (String.IsNullOrEmpty(initPath))
			{
				// An empty label falls back to the default path from the application settings.
				initPath = Settings.Default.DefaultSharePointPath;
			}
			lblCentralPath.Text = SetPath(initPath);
		}

		private void BtnSetTokenClick(object sender, EventArgs e)
		{
			var initPath = lblTokenPath.Text;
			if (String.IsNullOrEmpty(initPath))
			{
				// Same fallback as BtnSetCentralClick, using the Security Token default.
				initPath = Settings.Default.DefaultSecurityTokenPath;
			}
			lblTokenPath.Text = SetPath(initPath);
		}

		private void ChkCentralCheckedChanged(object sender, EventArgs e)
		{
			// The path button and label follow the checkbox. SaveSharePointSettings registers the
			// provider at this path only while it is checked.
			btnSetCentral.Enabled = chkCentral.Checked;
			lblCentralPath.Enabled = chkCentral.Checked;
		}

		private void ChkTokenCheckedChanged(object sender, EventArgs e)
		{
			btnSetToken.Enabled = chkToken.Checked;
			lblTokenPath.Enabled = chkToken.Checked;
		}

		private void MnuLoadClick(object sender, EventArgs e)
		{
			// Any result other than Cancel reloads everything from storage, discarding unsaved
			// edits in the dialog.
			if (new ImportConfig().ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			RefreshSettings();
		}

		/// <summary>
		/// Reload the data from our class-level storages.
		/// </summary>
		private void RefreshSettings()
		{
			// All three blocks are read before SettingsToDisplay runs, because it reads from all
			// of them.
			sharePointSettings.ReadFromStorage();
			textSettings.LoadFromStorage();
			swivelSettings.ReadSettingsFromStorage();
			SettingsToDisplay();
		}

		private void BtnAddClick(object sender, EventArgs e)
		{
			var appdlg = new ApplicationForm();
			if (appdlg.ShowDialog(this) == DialogResult.Cancel)
			{
				return;
			}
			var newLocation = appdlg.AppLocation;
			var requiresSwivel = appdlg.RequiresSwivel;
			// The duplicate check ignores case, matching how DisplayToApplicationList compares
			// locations.
			if (lstApps.Items.Cast<SharePointSettings.SharePointApplication>().Any((app) => String.Compare(newLocation, app.Location, StringComparison.OrdinalIgnoreCase) == 0))
			{
				MessageBox.Show(String.Format(Resources.Web_App_Exists, newLocation), Resources.App_Exists, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			var newitem = new SharePointSettings.SharePointApplication(newLocation, requiresSwivel);
			lstApps.Items.Add(newitem);
			// The new location is applied and stored immediately, not when Save is clicked.
			CheckLocation(newitem);
		}

		private void CheckLocation(SharePointSettings.SharePointApplication app)
		{
			// Calls ConfigUtil.UpdateLocation with the current in-memory settings, then records
			// the location and writes the SharePoint block to storage at once.
			ConfigUtil.UpdateLocation(app.Location, sharePointSettings, swivelSettings, app.RequiresSwivel);
			sharePointSettings.AddLocation(app.Location, app.RequiresSwivel);
			sharePointSettings.WriteToStorage();
		}

		private void MnuShareClick(object sender, EventArgs e)
		{
			ConfigUtil.CreateShare();
		}

		private void BtnUpdateClick(object sender, EventArgs e)
		{
			// With nothing checked, the highlighted item is edited. Otherwise one dialog opens per
			// checked item in turn, and cancelling one skips only that item.
			if (lstApps.CheckedItems.Count == 0 && lstApps.SelectedItem != null)
			{
				// None selected, edit the selected item.
				var item = lstApps.SelectedItem as SharePointSettings.SharePointApplication;
				if (item == null)
				{
					return;
				}
				var appdlg = new ApplicationForm(item.Location, item.RequiresSwivel);
				if (appdlg.ShowDialog(this) == DialogResult.Cancel)
				{
					return;
				}
				// Only RequiresSwivel is taken from the dialog; the location stays as it was.
				// Refresh redraws the list so Display reflects the change.
				item.RequiresSwivel = appdlg.RequiresSwivel;
				CheckLocation(item);
				lstApps.Refresh();
			}
			else
			{
				// Edit all checked items
				foreach (SharePointSettings.SharePointApplication item in lstApps.CheckedItems)
				{
					var appdlg = new ApplicationForm(item.Location, item.RequiresSwivel);
					if (appdlg.ShowDialog(this) != DialogResult.Cancel)
					{
						item.RequiresSwivel = appdlg.RequiresSwivel;
						CheckLocation(item);
						lstApps.Refresh();
					}
				}
			}
		}

		private void BtnRemoveClick(object sender, EventArgs e)
		{
			if (lstApps.CheckedItems.Count == 0)
			{
				MessageBox.Show(Resources.No_Items_Selected_Message, Resources.No_Items_Selected_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return;
			}
			if (MessageBox.Show(Resources.Remove_PINsafe_Message, Resources.Remove_PINsafe_Title, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return;
			}
			// Items are gathered first and removed from the list afterwards, because removing them
			// inside the first loop would change CheckedItems while it is being enumerated.
			IList<SharePointSettings.SharePointApplication> items = new List<SharePointSettings.SharePointApplication>(lstApps.CheckedItems.Count);
			foreach (SharePointSettings.SharePointApplication item in lstApps.CheckedItems)
			{
				// Each location's web.config loses the filter and the Swivel settings, then that
				// location's files are removed.
				var fileName = item.Location + "\\web.config";
				ConfigUtil.UnregisterFilter(fileName);
				SwivelSettings.RemoveSettings(fileName);
				ConfigUtil.RemoveFiles(item.Location);
				items.Add(item);
			}
			foreach (var item in items)
			{
				lstApps.Items.Remove(item);
				sharePointSettings.RemoveLocation(item.Location);
			}
			// Storage is written straight away, as in CheckLocation, so the removal does not wait
			// for Save.
			sharePointSettings.WriteToStorage();
		}

		private void ChkAllCheckedChanged(object sender, EventArgs e)
		{
			// Indeterminate has no case here, so when LstAppsItemCheck sets that state, no item is
			// touched.
			switch (chkAll.CheckState)
			{
				case CheckState.Checked:
					for (var idx = 0; idx < lstApps.Items.Count; idx++)
					{
						lstApps.SetItemChecked(idx, true);
					}
					break;
				case CheckState.Unchecked:
					for (var idx = 0; idx < lstApps.Items.Count; idx++)
					{
						lstApps.SetItemChecked(idx, false);
					}
					break;
			}
		}

		private void LstAppsItemCheck(object sender, ItemCheckEventArgs e)
		{
			// ItemCheck is raised before the item's state changes, so the changing item is skipped
			// and its new value seeds all and none. Example: with three items, item 1 becoming
			// checked, item 0 checked and item 2 unchecked, none turns false at 0 and all at 2,
			// giving Indeterminate.
			var all = e.NewValue == CheckState.Checked;
			var none = e.NewValue == CheckState.Unchecked;
			for (var idx = 0; idx < lstApps.Items.Count; idx++)
			{
				if (idx == e.Index)
				{
					continue;
				}
				if (lstApps.GetItemChecked(idx))
				{
					none = false;
				}
				else
				{
					all = false;
				}
				// Once both flags are false the result is Indeterminate, so the scan stops early.
				if (!all & !none)
				{
					break;
				}
			}
			chkAll.CheckState = all ? CheckState.Checked : none ? CheckState.Unchecked : CheckState.Indeterminate;
		}

		private void BtnSaveClick(object sender, EventArgs e)
		{
			if (!SaveChanges(false))
			{
				return;
			}
			Close();
		}
		/// <summary>
		/// Do all the work to save any unsaved data in any of the three setting classes currently displayed in the form.
		/// </summary>
		/// <param name="confirm">If true, the confirmation dialog is always shown</param>
		/// <returns></returns>
		private bool SaveChanges(bool confirm)
		{
			// Validation runs before anything is copied, so a mismatch leaves the settings objects
			// untouched.
			if (!CheckSecret())
			{
				return false;
			}
			var swivelChanged = DisplayToSwivelSettings();
			// The non-short-circuit | makes both methods run. With || a change in the first would
			// skip copying the application list.
			var sharepointChanged = DisplayToSharePointSettings() | DisplayToApplicationList();
			var textChanged = DisplayToTextSettings();

			// The membership provider name is mirrored into the Swivel block after the SharePoint
			// copy, so a renamed provider also marks the Swivel block changed.
			if (String.CompareOrdinal(sharePointSettings.ProviderName, swivelSettings.MembershipProvider) != 0)
			{
				swivelSettings.MembershipProvider = sharePointSettings.ProviderName;
				swivelChanged = true;
			}
			// When nothing changed, Save reports that and Close says nothing; both return true.
			if (!(swivelChanged | sharepointChanged | textChanged))
			{
				if (!confirm)
				{
					MessageBox.Show(Resources.Save_Not_Required_Message, Resources.No_Save_Required_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				return true;
			}
			// Answering No on close leaves the edits in the settings objects unwritten and still
			// returns true, so the form closes.
			if (confirm && MessageBox.Show(Resources.SAVE_ON_EXIT, Resources.PROGRAM_CLOSING, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
			{
				return true;
			}

			// Each changed block is written on its own and the results are combined with &=, so
			// one failure does not stop the others from being attempted.
			var saved = true;
			if (swivelChanged)
			{
				saved &= SaveSwivelSettings();
			}
			if (sharepointChanged)
			{
				saved &= SaveSharePointSettings();
			}
			if (textChanged)
			{
				saved &= textSettings.SaveToStorage();
			}
			if (saved)
			{
				MessageBox.Show(Resources.Config_Saved_Message, Resources.Config_Saved_Title, MessageBoxButtons.OK, MessageBoxIcon.Information);
				if (MessageBox.Show(Resources.MESSAGE_RESTART_IIS, Resources.HEADING_RESTART_IIS, MessageBoxButtons.YesNo) == DialogResult.Yes)
				{
					ConfigUtil.RestartIIS();
				}
			}
			else
			{
				MessageBox.Show(String.Format(Resources.SAVE_FAILED, Location), Resources.ERROR_SAVING, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// Returns true after a failed write as well, so the dialog closes either way.
			return true;
		}

		private void AboutToolStripMenuItemClick(object sender, EventArgs e)
		{
			new AboutDialog().Show();
		}

		private void DrpUnknownUsersSelectedIndexChanged(object sender, EventArgs e)
		{
			// Only the text box follows the selection. lblRedirectUrl's Enabled is set in
			// SettingsToDisplay.
			txtUnknownRedirectUrl.Enabled = drpUnknownUsers.SelectedIndex == 2;
		}

		private void BtnAddStringClick(object sender, EventArgs e)
		{
			var strdlg = new CustomStringForm();
			if (strdlg.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			var newCode = strdlg.ErrorCode;
			var newMessage = strdlg.Message;
			// An empty code is rejected, but the message may be empty.
			if (String.IsNullOrEmpty(newCode))
			{
				MessageBox.Show(Resources.No_error_code, Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			// The duplicate check is ordinal, so codes differing only in case are both accepted.
			if (lstErrors.Items.Cast<ListViewItem>().Any((item) => String.CompareOrdinal(item.Text, newCode) == 0))
			{
				MessageBox.Show(Resources.DUPLICATE_ERROR_CODE, Resources.ERROR, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			var newitem = new ListViewItem(newCode);
			newitem.SubItems.Add(newMessage);
			lstErrors.Items.Add(newitem);
		}

		private void BtnEditStringClick(object sender, EventArgs e)
		{
			if (lstErrors.SelectedItems.Count == 0)
			{
				return;
			}
			var selitem = lstErrors.SelectedItems[0];
			var errorCode = selitem.Text;
			var errorMsg = selitem.SubItems[1].Text;

			var strdlg = new CustomStringForm(errorCode, errorMsg);
			if (strdlg.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			// The code cannot change; only the message can. An unchanged message leaves the row
			// alone.
			var newMessage = strdlg.Message;
			if (String.CompareOrdinal(errorMsg, newMessage) == 0)
			{
				return;
			}

			selitem.SubItems[1].Text = newMessage;
			Refresh();
		}

		private void BtnDeleteStringClick(object sender, EventArgs e)
		{
			if (lstErrors.SelectedItems.Count == 0)
			{
				return;
			}
			foreach (ListViewItem item in lstErrors.SelectedItems)
			{
				lstErrors.Items.Remove(item);
			}
		}

		private void PinResetCheckedChanged(object sender, EventArgs e)
		{
			// Password reset needs both PIN reset and AD password management. Turning PIN reset
			// off also unchecks password reset, and the reset-disabled message is editable only
			// while PIN reset is off.
			if (chkPinReset.Checked)
			{
				chkPwdReset.Enabled = chkManagePasswords.Checked;
				txtResetDisabled.Enabled = false;
			}
			else
			{
				chkPwdReset.Checked = false;
				chkPwdReset.Enabled = false;
				txtResetDisabled.Enabled = true;
			}
		}

		private void ChkManagePasswordsCheckedChanged(object sender, EventArgs e)
		{
			var check = chkManagePasswords.Checked;
			txtUserAccount.Enabled = check;
			txtUserPassword1.Enabled = check;
			txtUserPassword2.Enabled = check;
			// Password reset also needs managed passwords.
			chkPwdReset.Enabled = check & chkPinReset.Checked;
			// Password reset is unchecked whenever it has just become disabled, keeping it
			// consistent with the rule SettingsToDisplay applies on load.
			chkPwdReset.Checked &= chkPwdReset.Enabled;
		}
	}
}
