using System;
using System.Configuration;
using System.Net;
using System.Web;

namespace Jalsano.TDS.BusinessLayer
{
    /// <summary>
    /// Services outside the database: online PAN verification (appSettings PanVerificationUrl).
    /// </summary>
    public class CommonFacade
    {
        /// <summary>
        /// "VALID" or "INVALID" as the verification service answers; "ERROR" when it can't be asked.
        /// </summary>
        public string VerifyPANFromNSDL(string pan)
        {
            try
            {
                using (WebClient client = new WebClient())
                {
                    return client.DownloadString(ConfigurationManager.AppSettings["PanVerificationUrl"] + "?pan=" + HttpUtility.UrlEncode(pan)).Trim();
                }
            }
            catch (WebException)
            {
                return "ERROR";
            }
        }
    }
}
