/*
 * Tracks whether a user is signed in to the chip server. UserProvider takes the access token from
 * the application settings and passes it to ChipServer, or passes null when the token is blank. It
 * enables the form's tab control only for a signed-in user. DoOpenApp must run before any sign-in,
 * sign-out or ShowUser, because it finds the label and the tab control those use. Login and LogOut
 * both save the settings, reload the authority from them and refresh the view.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Script.Serialization;
using System.Windows.Forms;
using NAND_Prog.Properties;

namespace NAND_Prog.User
{
    /// <summary>
    /// The user signed in to the chip server
    /// </summary>
    public class User
    {
        public bool login { get; internal set; }

        public UserProvider provider { get; private set; }

        public User()
        {
            provider = new UserProvider(this);
        }
    }

    /// <summary>
    /// Keeps the user's token in the settings, joins the user button of the tool strip and opens the program to a signed-in user
    /// </summary>
    public class UserProvider
    {
        private User _user;
        private ToolStripLabel _labelEmail;
        private Control _application;

        public UserProvider(User user)
        {
            _user = user;
        }

        public void LoadUserAuthority()
        {
            string token = Settings.Default.accessToken;
            // A token that is null, empty or only white space counts as signed out.
            _user.login = !string.IsNullOrWhiteSpace(token);
            ChipServer.Instance.SetUserAuthority(_user.login ? token : null);
        }

        public void DoOpenApp(ToolStrip toolStrip)
        {
            // Items are looked up by name, so this method throws if buttUser, its menuLogOut item
            // or a control named tabControl is missing.
            var buttUser = (ToolStripSplitButton)toolStrip.Items["buttUser"];
            _labelEmail = (ToolStripLabel)toolStrip.Items["labelEmail"];
            _application = toolStrip.FindForm().Controls.Find("tabControl", true)[0];

            buttUser.ButtonClick += async (object sender, EventArgs e) => await Login();
            buttUser.DropDownItems["menuLogOut"].Click += (object sender, EventArgs e) => LogOut();
            ShowUser();
        }

        private async Task Login()
        {
            try
            {
                LogHelper.Log("Sign in   ...wait");
                string answer = await ChipServer.Instance.StartLogin();
                // The answer must be a flat JSON object. A missing accessToken or email key throws
                // KeyNotFoundException, which the catch below logs, and Save is then never
                // reached.
                var authority = new JavaScriptSerializer().Deserialize<Dictionary<string, string>>(answer);
                Settings.Default.accessToken = authority["accessToken"];
                Settings.Default.email = authority["email"];
                Settings.Default.Save();
                LoadUserAuthority();
                ShowUser();
                LogHelper.Log("Signed in as " + Settings.Default.email + Environment.NewLine);
            }
            catch (Exception e)
            {
                LogHelper.LogError("Sign in failed" + Environment.NewLine + e.Message);
            }
        }

        private void LogOut()
        {
            Settings.Default.accessToken = string.Empty;
            Settings.Default.email = string.Empty;
            Settings.Default.Save();
            LoadUserAuthority();
            ShowUser();
            LogHelper.Log("You must be logged in to use this program");
        }

        /// <summary>
        /// Shows the e-mail of the signed-in user; the program is open only to a signed-in user
        /// </summary>
        private void ShowUser()
        {
            _labelEmail.Text = _user.login ? Settings.Default.email : string.Empty;
            _application.Enabled = _user.login;
        }
    }
}
