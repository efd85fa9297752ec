/*
 * Checks whether the PAN verification URL from appSettings answers at all, waiting at most five
 * seconds for a response to one request.
 */
using System;
using System.Configuration;
using System.Net;

namespace Jalsano.Framework
{
    /// <summary>
    /// Whether the online PAN verification service (appSettings PanVerificationUrl) answers.
    /// </summary>
    public static class Verification
    {
        public static bool IsConnectionAvailable()
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ConfigurationManager.AppSettings["PanVerificationUrl"]);
                request.Timeout = 5000;
                using (request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException exception)
            {
                // An error status still comes with a response, so the server counts as up;
                // timeouts and connection failures have none and give false.
                return exception.Response != null;
            }
        }
    }
}
