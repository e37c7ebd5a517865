/*
 * Answers whether a user exists, writing only True or False as the response body. A missing or
 * empty username gives False without calling SwivelClient.
 */
using System;
using System.Web.UI;
using com.cydalix.client;

namespace com.cydalix.login
{
    public class CheckUser : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string username = Request["username"];
            if (username == null || "".Equals(username))
            {
                Response.Output.Write(false);
            }
            else
            {
                // Output username exists (true or false)
                SwivelClient sc = new SwivelClient();
                // Writing a bool emits "True" or "False". This client uses the parameterless
                // constructor instead of page settings.
                Response.Output.Write(sc.UserExists(username));
            }

            // Ends the response so no page markup follows the single word.
            Response.End();
        }

    }
}
