using System;
using System.Net;

namespace MapiAdminTest
{
    /// <summary>
    /// Checks a user's credentials against the webmail server.
    /// </summary>
    public sealed class OwaAuth
    {
        private OwaAuth()
        {
        }

        /// <summary>
        /// Gets https://{server}/owa/ with the credential: true when the server answers, false
        /// when it refuses the credential (401). Any other failure is thrown to the caller.
        /// </summary>
        public static bool IsCredentialValid(string server, NetworkCredential credential, TimeSpan timeout)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://" + server + "/owa/");
            request.Credentials = credential;
            request.Timeout = (int)timeout.TotalMilliseconds;

            try
            {
                request.GetResponse().Close();
                return true;
            }
            catch (WebException e)
            {
                HttpWebResponse response = e.Response as HttpWebResponse;
                if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                    return false;
                throw;
            }
        }
    }
}
