using System;
using System.Configuration;
using System.Web;
using System.Web.UI;
using Jalsano;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer;

/// <summary>
/// The base of the product's pages: query string encryption (appSettings QueryStringKey), the user's rights to controls,
/// alerts and the data-audit events switched on (appSettings DataAuditEvents, each between µ signs).
/// </summary>
public class BasePage : Page
{
    private static string QueryStringKey
    {
        get { return ConfigurationManager.AppSettings["QueryStringKey"]; }
    }

    public static string Decrypt_Query_String_Master(string value)
    {
        return value == null ? null : RijndaelManagedEncryptDecrypt.Decrypt(value, QueryStringKey);
    }

    /// <summary>
    /// The value encrypted for another screen's query string, with the master key or, for others, with the random key that
    /// leads it.
    /// </summary>
    public static string Encrypt_Query_String_Others(string value, string randomKey, bool isMaster)
    {
        return HttpUtility.UrlEncode(isMaster
            ? RijndaelManagedEncryptDecrypt.Encrypt(value, QueryStringKey)
            : randomKey + RijndaelManagedEncryptDecrypt.Encrypt(value, randomKey + QueryStringKey));
    }

    public bool CheckAccessForControl(string page, string control)
    {
        return Convert.ToInt32(DataAccess.Scalar("SELECT COUNT(*) FROM user_rights WHERE UserID = @p0 AND PageName = @p1 AND ControlName = @p2",
            SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID, page, control)) > 0;
    }

    public static void ShowAlertMessage(string message)
    {
        Page page = (Page)HttpContext.Current.Handler;
        ScriptManager.RegisterStartupScript(page, page.GetType(), message, "alert('" + message.Replace("'", "\\'") + "');", true);
    }

    public static bool FindString(string auditEvent)
    {
        return (ConfigurationManager.AppSettings["DataAuditEvents"] ?? string.Empty).Contains(auditEvent);
    }
}
