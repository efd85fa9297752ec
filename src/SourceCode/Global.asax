<%@ Application Language="C#" %>
<%@ Import Namespace="System.Configuration" %>
<%@ Import Namespace="Jalsano" %>
<script runat="server">
    // The product's sign-in does this; here each new session is signed in as the user of Web.config.
    void Session_Start(object sender, EventArgs e)
    {
        Session["SelectTheme"] = ConfigurationManager.AppSettings["SelectTheme"];
        SessionHelper.Current.FinancialYear = ConfigurationManager.AppSettings["FinancialYear"];
        SessionHelper.Current.FinYear = ConfigurationManager.AppSettings["FinYear"];
        SessionHelper.Current.SelectedBranchID = Convert.ToInt32(ConfigurationManager.AppSettings["SelectedBranchID"]);
        SessionHelper.Current.ParentBranchID = Convert.ToInt32(ConfigurationManager.AppSettings["ParentBranchID"]);
        SessionHelper.Current.IsAuditTrial = Convert.ToBoolean(ConfigurationManager.AppSettings["IsAuditTrial"]);
        SessionHelper.Current.AuthenticationService.SignIn(ConfigurationManager.AppSettings["UserName"]);
    }
</script>
