/*
 * Runs a Web Forms page that lists, searches, edits, saves and deletes non-employee deductee
 * records through DeducteeFacade, checks a PAN online, and, when the extra fields are shown, keeps
 * a list of certificate rows. Page_Load reads licence flags for the session's financial year on
 * every request, but sets up visibility, headers and redirects only on the first request.
 * ViewState-backed properties carry mode flags, the financial year and the row total across
 * postbacks. Certificate rows live only as ListBox items: their text is split back into fields on
 * edit and save, and their value is either a saved id or a caret-joined key. Paging handlers call
 * LoadNonEmployees, which refreshes totalRowCount, and then UpdateStatus, which must run after it
 * to draw the status line and set the navigation buttons.
 */
using System;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using System.Linq;
using System.Globalization;
using System.Threading;
using System.Configuration;
using System.Net;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Jalsano.Framework;
using Jalsano.Framework.Utils;
using Jalsano;

using Jalsano.WebLicense;

public partial class Deductee_NonEmployee : BasePage
{
    /// <summary>
    /// Kept in ViewState so that row binding and postbacks still know whether the reference-number
    /// column applies. It is true only when the Reference licence flag and the EnableReference
    /// default setting are both on, and it reads false until first set.
    /// </summary>
    private bool _EnableReference { get { return ViewState["EnableReference"] as bool? ?? false; } set { ViewState["EnableReference"] = value; } }

    /// <summary>
    /// True when the page was opened in the parent (zone) mode from the decrypted ID query value
    /// "1". It picks ParentBranchID over SelectedBranchID for listing, saving and PAN reference
    /// generation, and it survives postbacks through ViewState.
    /// </summary>
    bool _isParent { get { return ViewState["isParent"] as bool? ?? false; } set { ViewState["isParent"] = value; } }

    /// <summary>
    /// Plain fields, so they reset on every request; Page_Load refills them before any control
    /// event handler runs, which lets those handlers read them safely. IsIB and IsUCO below are
    /// instead set only on the first request and kept in ViewState.
    /// </summary>
    bool IsCB = false, IsOBC = false, IsAB = false, IsKB = false, IsUBI = false;
    bool IsIB { get { return ViewState["IsIB"] as bool? ?? false; } set { ViewState["IsIB"] = value; } }
    bool IsUCO { get { return ViewState["IsUCO"] as bool? ?? false; } set { ViewState["IsUCO"] = value; } }
    /// <summary>
    /// Resolves licence flags and theme on every request. On the first request it lays out the form
    /// according to those flags, the user's roles and default settings, and it may redirect away.
    /// On a postback it only reacts to the SaveNonEmployee event argument.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        // The stylesheet link is built from the theme name held in session and is added to the
        // header on every request, postbacks included, because dynamically added header controls
        // are not restored from ViewState.
        Literal style = new Literal();
        style.Text = "<link href=\"" + Page.ResolveUrl("~/App_Themes/Standard/" + Session["SelectTheme"].ToString()) + "\"  \r\n            type=\"text/css\" rel=\"stylesheet\" />";

        Page.Header.Controls.Add(style);

        IsKB = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.KB];
        IsAB = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.AB];
        IsOBC = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.OBC];

        IsCB = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.CB];

        IsUBI = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.UBI];

        // Exposed as "1"/"0" in a hidden field so client script can read the flag; the same flag
        // also shades the reference number box.
        hdnIsJK.Value = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.JK] ? "1" : "0";

        if (hdnIsJK.Value == "1")
        {
            txtReferenceNo.BackColor = System.Drawing.Color.FromName("#E5E5E5");
        }

        // First request only: everything in this block is kept afterwards by ViewState or control
        // state and is not repeated on postbacks.
        if (!Page.IsPostBack)
        {
            // Load FinYear
            finYear = Common.ConvertToInt(SessionHelper.Current.FinYear);
            // Copies the year into a hidden field for client script; the numeric finYear property
            // is the value that server-side checks use.
            hdnFinYear.Value = finYear.ToString();

            IsIB = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.IB];
            hdnIsIB.Value = IsIB ? "1" : "0";

            // Overwrites the DuplicatePAN access flag with KB or UBI or NB for this financial
            // year. SaveNonEmployee later reads this flag to decide whether a duplicate PAN may be
            // confirmed rather than refused outright.
            Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.DuplicatePAN] = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.KB]
                || Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.UBI]
                || Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.NB];

            hdnIsKB.Value = IsKB ? "1" : "0";

            // Extra fields start visible for the IB or CB flag. The blocks below, the
            // excluded-challan-branch check and the SB flag can still change this.
            AdditionalField.Visible = IsIB || IsCB;

            // Starting width of the certificate list; loading a record widens it to fit the
            // longest row.
            lstDetails.Width = 950;

            // Before 2014 a single tax rate and limit pair is edited (trCons); from 2014 on
            // certificate rows are edited instead (rowCertDetails). SaveNonEmployee and the load
            // handler branch on the same year split.
            trCons.Visible = IsIB && finYear < 2014;
            rowCertDetails.Visible = IsIB && finYear > 2013;

            IsUCO = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.UCO];
            _isParent = false;

            // With the CB flag the certificate rows stay visible but the bank details and entry
            // rows are hidden.
            if (IsCB)
            {
                rowCertDetails.Visible = true;
                BankDetails.Visible = false;
                trEntry.Visible = false;
                trhr.Visible = false;
            }
            // Outside CB mode, the decrypted ID query value decides the header: "1" switches to
            // parent (zone) mode, and any other non-null value means branch mode.
            if (AdditionalField.Visible && !IsCB)
            {
                BankDetails.Visible = true;
                trEntry.Visible = true;
                trhr.Visible = true;
                if (BasePage.Decrypt_Query_String_Master(Request.QueryString["ID"]) != null)
                {
                    if (BasePage.Decrypt_Query_String_Master(Request.QueryString["ID"]) == "1")
                    {
                        _isParent = true;
                        Master.PanelHeader = "Masters -> Deductee (Non Employee-Zone)";
                    }
                    else
                    {
                        Master.PanelHeader = "Masters -> Deductee (Non Employee-Branch)";
                    }
                }
            }
            else
            {
                Master.PanelHeader = "Masters -> Deductee (Non Employee)";
            }

            // Section choices must be bound before a record is loaded, because the load path
            // selects a section by its id.
            LoadSections();
            // For Form or Certificate Form typing.
            chkForm26.Visible = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.TDS];
            chkForm27.Visible = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.LowerDeduction];
            chkForm27E.Visible = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.TCS];

            // Extra fields are hidden for branches that CompanyFacade reports as excluded from
            // challans, even when the licence flags would show them.
            if (AdditionalField.Visible)
            {
                AdditionalField.Visible = !new Jalsano.TDS.BusinessLayer.Facade.CompanyFacade().IsExcludeChallanBranch(SessionHelper.Current.SelectedBranchID);
            }

            // Without either the TDS or the LowerDeduction licence the page is left at once; a
            // one-argument Response.Redirect ends the response, so no later setup runs.
            if (!Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.TDS] && !Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.LowerDeduction])
            {

                Response.Redirect("~/Shared/Home.aspx");


            }
            else if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.MagentaControls])
            {
                // In CB mode the Form 26 and Form 27 boxes are both enabled and checked only when
                // the user has the ITDRequest or BulkDeduction feature assigned, respectively.
                if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.CB])
                {
                    Jalsano.TDS.BusinessObjects.UserRoles userTracesRequestsLicences = new Jalsano.TDS.BusinessObjects.UserRoles();
                    userTracesRequestsLicences = new UserRolesFacade().GetLicences(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID);

                    chkForm26.Enabled = chkForm26.Checked = userTracesRequestsLicences.Features.Any(item => (item.FeatureName == Feature.ITDRequest.ToString() ? item.IsAssigned : false));

                    chkForm27.Enabled = chkForm27.Checked = userTracesRequestsLicences.Features.Any(item => (item.FeatureName == Feature.BulkDeduction.ToString() ? item.IsAssigned : false));
                }
                else
                {
                    Jalsano.TDS.BusinessObjects.UserRoles userBulkRequestsLicences = new Jalsano.TDS.BusinessObjects.UserRoles();
                    userBulkRequestsLicences = new UserRolesFacade().GetLicences(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID);

                    // Outside CB mode, a user with neither the ITDRequest nor the BulkDeduction
                    // feature assigned is sent to the home page.
                    if (!userBulkRequestsLicences.Features.Any(item => (item.FeatureName == Feature.ITDRequest.ToString() ? item.IsAssigned : false)))
                    {
                        if (!userBulkRequestsLicences.Features.Any(item => (item.FeatureName == Feature.BulkDeduction.ToString() ? item.IsAssigned : false)))
                        {
                            Response.Redirect("~/Shared/Home.aspx");
                        }
                    }
                }
            }

            if (!Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.JK])
            {
                btnPANStatus.Visible = false;
                txtPANStatus.Visible = false;
            }

            // The transporter option is hidden only when the session's FinYear string is "2009".
            chkIsTransporter.Visible = SessionHelper.Current.FinYear != "2009";

            // Without the UBI flag and without extra fields, IsDeductorAvailable redirects to the
            // deductor page when the branch has no deductor yet.
            if (!Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.UBI] && !AdditionalField.Visible)
            {
                IsDeductorAvailable();
            }

            //Search Panel
            pnlSearch.Style.Add("display", "");
            btnOpenSearch.Style.Add("display", "none");

            LoadStates();
            LoadSalutation();

            // Hidden paging state starts at page 1 with 10 rows; the paging handlers read and
            // rewrite these values on later postbacks.
            selectedPageSize.Value = "10";
            selectedPageIndex.Value = "1";
            LoadDefaultSettings();

            // The status dropdown is filled only when the extra fields are shown, since it exists
            // for that mode.
            if (AdditionalField.Visible)
            {
                LoadStatus();
            }

            if (AdditionalField.Visible)
            {
                // Super and branch admins get the entry rows back (unless the CB flag is set) and
                // also face the deductor check.
                if (SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin || (SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsBranchAdmin))
                {
                    trhr.Visible = IsCB ? false : true;
                    trEntry.Visible = IsCB ? false : true;
                    IsDeductorAvailable();
                }
            }

            // ClearFields runs after LoadDefaultSettings because it ends with SetDefaultSettings,
            // which reads the hdnDefaultPan value that LoadDefaultSettings stores.
            ClearFields();

            // If no default settings exist, _EnableReference keeps its earlier value, which is
            // false on a first request.
            DefaultSettings defaultsettings = new DefaultSettingsFacade().GetDefaultSettings();
            if (defaultsettings != null)
            {
                if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.Reference] && defaultsettings.EnableReference)
                    _EnableReference = true;
                else
                    _EnableReference = false;
            }

            tblEnableReference.Visible = _EnableReference;

            // The SB flag forces the extra-field block visible but hides its bank, tax rate,
            // status, entry and first-pay rows. It also sets hdnisSB, which SaveNonEmployee reads
            // to fill the contact fields and choose the duplicate-PAN path.
            if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.SB])
            {
                hdnisSB.Value = "1";
                AdditionalField.Visible = true;
                trBank.Visible = false;
                trCons.Visible = false;
                trStatus.Visible = false;
                trhr.Visible = false;
                trEntry.Visible = false;
                trMakeTDS.Visible = false;
            }
            else
            {
                // Outside SB mode the purchase order link and the contact rows are hidden. The
                // reference label is "Customer ID" under the KB flag, and the RefNE app setting,
                // when present, overrides both the form and search labels.
                lnkPurchaseOrder.Visible = false;
                trFAX.Visible = false;
                trContactPerson.Visible = false;
                trContactDesignation.Visible = false;

                lblReferenceNo.Text = IsKB ? "Customer ID" : "Reference No.";
                if (!string.IsNullOrEmpty(System.Configuration.ConfigurationManager.AppSettings["RefNE"]))
                {
                    lblReferenceNo.Text = System.Configuration.ConfigurationManager.AppSettings["RefNE"];
                    lblRefNoSearch.Text = lblReferenceNo.Text;
                }

            }

            btnSave.Enabled = base.CheckAccessForControl("NonEmployee", "Save");

        }
        else
        {
            // On postback the page checks the raw event argument. "SaveNonEmployee" saves with the
            // duplicate-PAN check off, while btnSave_Click saves with it on.
            string btnName = Request["__EVENTARGUMENT"];
            if (btnName == "SaveNonEmployee")
            {
                bool saveDuplicate = false;
                this.SaveNonEmployee(saveDuplicate);
            }
        }
    }

    /// <summary>
    /// Resets the form for a new record, clears the certificate list and entry labels, and repeats
    /// the licence and user-feature checks for the Form 26/27 boxes, which may redirect home.
    /// </summary>
    protected void btnNew_Click(object sender, EventArgs e)
    {
        this.ClearFields();
        lstDetails.Items.Clear();
        lblEntryBranch.Text = string.Empty;
        lblEntryDate.Text = string.Empty;
        if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.AB])
        {
            // Only ever set to "1" here; it is never cleared back in the code shown.
            hdnIsAB.Value = "1";
        }
        if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.MagentaControls])
        {
            if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.CB])
            {
                Jalsano.TDS.BusinessObjects.UserRoles userTracesRequestsLicences = new Jalsano.TDS.BusinessObjects.UserRoles();
                userTracesRequestsLicences = new UserRolesFacade().GetLicences(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID);

                chkForm26.Enabled = chkForm26.Checked = userTracesRequestsLicences.Features.Any(item => (item.FeatureName == Feature.ITDRequest.ToString() ? item.IsAssigned : false));

                chkForm27.Enabled = chkForm27.Checked = userTracesRequestsLicences.Features.Any(item => (item.FeatureName == Feature.BulkDeduction.ToString() ? item.IsAssigned : false));
            }
            else
            {
                Jalsano.TDS.BusinessObjects.UserRoles userBulkRequestsLicences = new Jalsano.TDS.BusinessObjects.UserRoles();
                userBulkRequestsLicences = new UserRolesFacade().GetLicences(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID);
                if (!userBulkRequestsLicences.Features.Any(item => (item.FeatureName == Feature.ITDRequest.ToString() ? item.IsAssigned : false)))
                {
                    if (!userBulkRequestsLicences.Features.Any(item => (item.FeatureName == Feature.BulkDeduction.ToString() ? item.IsAssigned : false)))
                    {
                        Response.Redirect("~/Shared/Home.aspx");
                    }
                }
            }
        }

        // Clears the snapshot of the loaded record, so a following save writes none of the change
        // audits that compare against it.
        this.ViewState["serialno"] = null;
        this.ViewState["pan"] = null;
        this.ViewState["refno"] = null;
        this.ViewState["name"] = null;
    }

    /// <summary>
    /// Save entry point. It refuses the bank's own PAN, turns into a GSTIN-only update in view-only
    /// confirm mode, and otherwise runs the full save with the duplicate-PAN check on.
    /// </summary>
    protected void btnSave_Click(object sender, EventArgs e)
    {
        bool saveDuplicate = true;

        // hdnDefaultSettingsPAN holds the PAN from default settings, filled by
        // LoadDefaultSettings; an empty hidden value skips this check.
        if (hdnDefaultSettingsPAN.Value != string.Empty && hdnDefaultSettingsPAN.Value == txtPanReference.Text)
        {
            ShowAlertMessage("Given PAN is bank PAN number. \\n Cannot save record.");
            return;
        }
        else if (hdnConfirm.Value == "Confirm" && Convert.ToInt32(hdnDeducteeID.Value) != -1)
        {
            int result = new DeducteeFacade().SaveNonEmployeeGSTIN(txtGSTIN.Text.Trim(),Convert.ToInt32(hdnDeducteeID.Value));

            // The result message is shown only under the IB flag; in other modes the GSTIN update
            // runs without feedback, and the form is cleared either way.
            if (IsIB)
            {
                if (result > 0)
                    ShowAlertMessage("GSTIN Updated for the selected record.");
                else
                    ShowAlertMessage("GSTIN Updation Failed.");
            }
            ClearFields();
            return;
        }

        // LoadDefaultSettings is called again after saving so the PAN box is enabled or locked per
        // default settings, since the save path re-enables it.
        SaveNonEmployee(saveDuplicate);
        LoadDefaultSettings();

        this.ViewState["serialno"] = null;
        this.ViewState["pan"] = null;
        this.ViewState["refno"] = null;
        this.ViewState["name"] = null;

    }

    /// <summary>
    /// Handles Edit and Delete links on a listing row. The command argument is the deductee id, and
    /// empty or non-positive ids are ignored.
    /// </summary>
    protected void rptEmployee_ItemCommand(object source, RepeaterCommandEventArgs e)
    {
        if (e.CommandArgument.ToString() != string.Empty && Common.ConvertToInt(e.CommandArgument.ToString()) > 0)
        {
            if (e.CommandName == "LoadData")
            {
                DeducteeFacade deducteeFacade = new DeducteeFacade();
                NonEmployee nonEmployee = deducteeFacade.GetNonEmployeeDetail(Common.ConvertToInt(e.CommandArgument.ToString()));
                // Keeps the loaded record's serial number, PAN, reference number and name in
                // ViewState. SaveNonEmployee compares against these to write change audits, and
                // the null-conditional operators store nulls when no record comes back.
                this.ViewState["serialno"] = nonEmployee?.SerialNumber;
                this.ViewState["pan"] = nonEmployee?.PAN;
                this.ViewState["refno"] = nonEmployee?.ReferenceNumber;
                this.ViewState["name"] = nonEmployee?.DeducteeName;

                // Marks the form as editing, so btnAdd replaces a certificate row with the same
                // key instead of adding a second one.
                hdnEditcert.Value = "1";
                if (IsKB)
                {
                    txtReferenceNo.BackColor = System.Drawing.Color.FromName("#E5E5E5");
                }

                if (nonEmployee != null)
                {
                    // Certificate rows are rebuilt from the database with the key set to the saved
                    // CertDetailID. Text uses "Label:value" parts joined by "; ", and dates use
                    // dd/MM/yyyy, which the parsers in lstDetails_SelectedIndexChanged and
                    // SaveNonEmployee read back by splitting on ';' and ':'.
                    if (IsIB || IsCB)
                    {
                        List<CertDetails> certDtlList = new DeducteeFacade().GetDeducteeCertDetails(Common.ConvertToInt(e.CommandArgument.ToString()));
                        var certDetails =
                                certDtlList.Select(cert =>
                                {
                                    string text = "Section:" + cert.SectionName +
                                                  "; Certificate Limit:" + cert.CertLimit +
                                                  "; TDS Rate:" + cert.tdsRate + "%" +
                                                  "; Certificate number:" + cert.CertNo +
                                                  "; Valid From:" + cert.ValidFrom.ToString("dd/MM/yyyy") +
                                                  "; Valid To:" + cert.ValidTo.ToString("dd/MM/yyyy");
                                    return new { Value = cert.CertDetailID, Text = text, Length = text.Length };
                                }).ToList();

                        lstDetails.DataSource = certDetails;
                        lstDetails.DataTextField = "Text";
                        lstDetails.DataValueField = "Value";
                        lstDetails.DataBind();

                        // The list is widened to the longest text length plus 820; for example, a
                        // longest row of 120 characters gives a width of 940.
                        if (certDetails.Count > 0)
                        {
                            int maxTextLength = certDetails.Max(item => item.Length);
                            lstDetails.Width = maxTextLength + 820;
                        }
                    }

                    hdnDeducteeID.Value = e.CommandArgument.ToString();
                    hdnBankID.Value = nonEmployee.BankID.ToString();
                    hdnNonEmployeeID.Value = nonEmployee.NonEmployeeID.ToString();
                    txtPANStatus.Text = nonEmployee.PanStatus;
                    // A stored PAN status marks the record's PAN as verified. Without one the
                    // verified value is "-1", so it never equals a real PAN.
                    if (txtPANStatus.Text != "")
                    {
                        hdnVarifiedPan.Value = nonEmployee.PAN;
                    }
                    else
                    {
                        hdnVarifiedPan.Value = "-1";
                    }
                    // The serial number also acts as the "record loaded" marker that
                    // UpdatePanStatus tests before writing.
                    txtNonEmployeeID.Text = nonEmployee.SerialNumber.ToString();
                    cmbSalutation.SelectedValue = cmbSalutation.Items.FindByText(GetSalutation(nonEmployee.Salutation)).Value;
                    txtNonEmployeeName.Text = nonEmployee.DeducteeName;
                    hdnName.Value = nonEmployee.DeducteeName;
                    txtAddress1.Text = nonEmployee.Address1;
                    txtAddress2.Text = nonEmployee.Address2;
                    txtAddress3.Text = nonEmployee.Address3;
                    txtAddress4.Text = nonEmployee.Address4;
                    txtCity.Text = nonEmployee.Address5;
                    
                    

                    cmbState.SelectedValue = cmbState.Items.FindByText(nonEmployee.StateName).Value;
                    // A stored pin code of "0" is shown as blank.
                    txtPinCode.Text = nonEmployee.PinCode == "0" ? string.Empty : nonEmployee.PinCode;
                    chkForm26.Checked = nonEmployee.IsApplicable26;
                    chkForm27.Checked = nonEmployee.IsApplicable27;
                    chkForm27E.Checked = nonEmployee.IsApplicable27E;
                    txtPhoneNumber.Text = nonEmployee.PhoneNumber;
                    txtMobileNo.Text = nonEmployee.MobileNo;
                    txtEmailAddress.Text = nonEmployee.EmailAddress;
                    cmbNonemployeeCode.Text = nonEmployee.DeducteeCode.ToString();
                    chkIsTransporter.Checked = nonEmployee.IsTransporter;
                    txtReferenceNo.Text = nonEmployee.ReferenceNumber;
                    // Extra-field values are copied only when that block is visible; otherwise
                    // those controls keep whatever ClearFields last left in them.
                    if (AdditionalField.Visible)
                    {
                        txtFAX.Text = nonEmployee.FAX;

                        txtContactName.Text = nonEmployee.ContactPersonName;
                        txtPersonDesgn.Text = nonEmployee.PersonDesignation;

                        txtBAN.Text = nonEmployee.BenificiaryAccNo;
                        txtIFSCCode.Text = nonEmployee.IFSCCode;

                        // UndefinedStatus maps to "-1", which is the "Select" entry inserted by
                        // LoadStatus.
                        drpStatus.SelectedValue = (nonEmployee.Status == Jalsano.Framework.Utils.DeducteeStatus.UndefinedStatus ? -1 : (int)nonEmployee.Status).ToString();

                        txtBankName.Text = nonEmployee.BankName;
                        txtBranchName.Text = nonEmployee.BranchName;

                        chkMakeTDS.Checked = nonEmployee.MakeTDSFromFirstPay;
                        txtSTRegNo.Text = nonEmployee.STRegNo;
                        txtGSTIN.Text = nonEmployee.GSTIN;

                        lblEntryBranch.Text = "<b>" + nonEmployee.EntryBranch + "<b/>";
                        // The entry date is shown only when an entry branch exists, in dd/MM/yyyy.
                        // The bold tags are written into the label text as HTML.
                        lblEntryDate.Text = "<b>" + (string.IsNullOrEmpty(nonEmployee.EntryBranch) ? "" : nonEmployee.EntryDate.ToString("dd/MM/yyyy")) + "<b/>";
                        // Clears the certificate entry inputs without touching the freshly bound
                        // list, leaving the section picker ready for a new row.
                        ClearAdditionalDetails();

                        if (finYear < 2014)
                        {
                            // A stored rate or limit of -1 means "not set" and is shown as blank;
                            // SaveNonEmployee writes -1 back when the rate box is empty.
                            txtTaxrate.Text = nonEmployee.TaxRate.ToString() == "-1" ? "" : nonEmployee.TaxRate.ToString();

                            txtTaxrateLimit.Text = nonEmployee.TaxRateLimit.ToString() == "-1" ? "" : nonEmployee.TaxRateLimit.ToString();
                        }
                    }
                    // Records used in a correction have their salutation, name and PAN locked, and
                    // a client script locks the checkboxes too; otherwise all of these are
                    // unlocked.
                    if (nonEmployee.IsUsedInCorrection)
                    {
                        cmbSalutation.Enabled = false;
                        txtNonEmployeeName.Enabled = false;
                        txtPanReference.Enabled = false;
                        ddlPan.Enabled = false;
                        ScriptManager.RegisterStartupScript(this, GetType(), "err_msg", "DisableCheckBoxes();", true);

                    }
                    else
                    {
                        cmbSalutation.Enabled = true;
                        txtNonEmployeeName.Enabled = true;
                        txtPanReference.Enabled = true;
                        ddlPan.Enabled = true;
                        ScriptManager.RegisterStartupScript(this, GetType(), "err_msg", "EnableCheckBoxes();", true);
                    }
                    // PANAPPLIED, PANINVALID and PANNOTAVBL are placeholder PAN values. For them
                    // the dropdown shows the placeholder, the text box shows the generated PAN
                    // reference, and both that box and the ST registration box are disabled.
                    if (nonEmployee.PAN.Equals("PANAPPLIED") || nonEmployee.PAN.Equals("PANINVALID") || nonEmployee.PAN.Equals("PANNOTAVBL"))
                    {
                        ddlPan.SelectedValue = ddlPan.Items.FindByText(nonEmployee.PAN).Value;
                        txtPanReference.BackColor = System.Drawing.Color.White;
                        txtPanReference.Text = nonEmployee.PANReference;
                        txtPanReference.Enabled = false;
                        txtSTRegNo.Enabled = false;
                    }
                    else
                    {
                        // For a real PAN the text box holds the PAN itself. A correction-locked
                        // record keeps everything disabled, while other records reset the dropdown
                        // to its first entry and unlock the PAN and ST registration boxes.
                        if (nonEmployee.IsUsedInCorrection)
                        {
                            cmbSalutation.Enabled = false;
                            txtNonEmployeeName.Enabled = false;
                            txtPanReference.Enabled = false;
                            ddlPan.Enabled = false;
                            txtPanReference.Text = nonEmployee.PAN;

                            ScriptManager.RegisterStartupScript(this, GetType(), "err_msg", "DisableCheckBoxes();", true);

                        }
                        else
                        {
                            ddlPan.SelectedIndex = 0;
                            txtSTRegNo.Enabled = true;
                            txtPanReference.BackColor = System.Drawing.Color.FromName("#E5E5E5");
                            txtPanReference.Text = nonEmployee.PAN;
                            txtPanReference.Enabled = true;

                        }
                    }
                }

                // The Save button is enabled only when CheckAccessForControl grants "Save" on the
                // NonEmployee page.
                btnSave.Enabled = base.CheckAccessForControl("NonEmployee", "Save");
            }
            else if (e.CommandName == "DeleteData")
            {
                this.DeleteNonEmployeeDetail(Common.ConvertToInt(e.CommandArgument.ToString()));
            }
        }
    }

    /// <summary>
    /// Per-row binding for the listing. It hides delete and shows "View" for non-admins in parent
    /// mode, shows the reference column only when enabled, and wires or disables the delete link.
    /// </summary>
    protected void rptNonEmployee_ItemDataBound(object sender, RepeaterItemEventArgs e)
    {
        // Recomputed on the first request because rows can be bound before or apart from the same
        // calculation in Page_Load.
        if (!Page.IsPostBack)
        {
            DefaultSettings defaultsettings = new DefaultSettingsFacade().GetDefaultSettings();
            if (defaultsettings != null)
            {
                if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.Reference] && defaultsettings.EnableReference)
                    _EnableReference = true;
                else
                    _EnableReference = false;
            }
        }

        // Non-admin users in parent (zone) mode get read-only rows: delete is hidden, Edit becomes
        // View spanning both cells, and hdnConfirm switches btnSave_Click to the GSTIN-only
        // update.
        if (AdditionalField.Visible && !SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsBranchAdmin && !SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin)
        {
            if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
            {
                if (_isParent)
                {

                    if (e.Item.FindControl("hlnkDelete") != null)
                        e.Item.FindControl("hlnkDelete").Visible = false;
                    if (e.Item.FindControl("tdDelete") != null)
                        e.Item.FindControl("tdDelete").Visible = false;
                    if (e.Item.FindControl("tdEdit") != null)
                    {
                        ((HtmlTableCell)e.Item.FindControl("tdEdit")).ColSpan = 2;
                        ((HtmlTableCell)e.Item.FindControl("tdEdit")).Align = "right";

                        ((LinkButton)e.Item.FindControl("hlnkEdit")).Text = "View";
                        hdnConfirm.Value = "Confirm";
                    }

                }
            }
        }

        // The header cell and every item cell for the reference number share _EnableReference, so
        // the columns stay aligned.
        if (e.Item.ItemType == ListItemType.Header)
        {
            ((HtmlTableCell)e.Item.FindControl("headerReferenceNo")).Visible = _EnableReference;
        }

        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            ((HtmlTableCell)e.Item.FindControl("colReference")).Visible = _EnableReference;

            // The label holds the row's used-in-correction flag as text; "True" disables deletion
            // outright.
            if (((Label)e.Item.FindControl("lblIsDedUsedInCorr")).Text == "True")
            {
                ((LinkButton)e.Item.FindControl("hlnkDelete")).Enabled = false;
            }
            else
            {
                // Apostrophes are stripped from the name because it is placed inside a
                // single-quoted JavaScript string in the onclick handler.
                if (base.CheckAccessForControl("NonEmployee", "Delete"))
                {
                    ((LinkButton)e.Item.FindControl("hlnkDelete")).Attributes.Add("onclick", "return OnDelete('Are you sure you want to delete Name - " + DataBinder.Eval(e.Item.DataItem, "Name").ToString().Replace("'", "") + " ?')");
                }
            }
        }

        // Runs after the correction check, so a link already disabled there stays disabled; an
        // enabled link is then limited to users who have "Delete" access.
        if (e.Item.ItemType == ListItemType.Item || e.Item.ItemType == ListItemType.AlternatingItem)
        {
            if (((LinkButton)e.Item.FindControl("hlnkDelete")).Enabled)
            {
                ((LinkButton)e.Item.FindControl("hlnkDelete")).Enabled = base.CheckAccessForControl("NonEmployee", "Delete");
            }
        }
    }

    /// <summary>
    /// Checks the typed PAN through CommonFacade online and, for a loaded record, stores the
    /// readable result. Any answer other than "VALID" or "INVALID", including the empty string when
    /// no connection is found, only shows a retry message.
    /// </summary>
    protected void btnPANStatus_Click(object sender, EventArgs e)
    {
        hdnVarifiedPan.Value = txtPanReference.Text;
        string panStatus = "";
        // ServicePointManager.SecurityProtocol is process-wide, so this switch to TLS 1.2 affects
        // every later outgoing connection in the application, not just this call.
        if (ServicePointManager.SecurityProtocol != SecurityProtocolType.Tls12)
        {
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
        }
        if (Verification.IsConnectionAvailable())
        {
            panStatus = new Jalsano.TDS.BusinessLayer.CommonFacade().VerifyPANFromNSDL(txtPanReference.Text);
        }
        if (panStatus == "INVALID")
        {
            string message = "PAN is NOT present in ITD database. PAN is invalid.";
            // UpdatePanStatus writes only when a record is loaded; for a new record the message
            // reaches the text box, and SaveNonEmployee later stores it as PanStatus.
            UpdatePanStatus(message);
            ShowAlertMessage(message);
            txtPANStatus.Text = message;
        }
        else if (panStatus == "VALID")
        {
            string message = "PAN is valid and is present in ITD database.";
            UpdatePanStatus(message);
            ShowAlertMessage(message);
            txtPANStatus.Text = message;
        }
        else
        {
            ShowAlertMessage("Either Internet connection is not found/is slow or server is not responding.\\nPlease try again later.");
        }
    }

    /// <summary>
    /// Turns search filtering on and shows page 1 at 10 rows. UpdateStatus reads the totalRowCount
    /// that LoadNonEmployees has just stored.
    /// </summary>
    protected void btnSearch_Click(object sender, EventArgs e)
    {
        hdnIsSearchActive.Value = "1";
        selectedPageSize.Value = "10";
        selectedPageIndex.Value = "1";

        LoadNonEmployees(1, 10);
        UpdateStatus(1, totalRowCount, 10);
        EnableDisableSave();
        ClearMessage();
    }

    /// <summary>
    /// Clears the search boxes and reloads page 1 without changing hdnIsSearchActive; with empty
    /// boxes, any active search filters on empty strings.
    /// </summary>
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        selectedPageSize.Value = "10";
        selectedPageIndex.Value = "1";

        txtSearchName.Text = string.Empty;
        txtSearchPAN.Text = string.Empty;
        txtSearchReferenceNo.Text = string.Empty;
        LoadNonEmployees(1, 10);

        UpdateStatus(1, totalRowCount, 10);

        txtSearchName.Focus();
        LoadDefaultSettings();
        EnableDisableSave();
        ClearMessage();
    }


    /// <summary>
    /// Turns filtering off and resets paging values without reloading the grid; the next load lists
    /// all rows.
    /// </summary>
    protected void btnClose_Click(object sender, EventArgs e)
    {
        hdnIsSearchActive.Value = "0";
        selectedPageSize.Value = "10";
        selectedPageIndex.Value = "1";

        txtSearchName.Text = string.Empty;
        txtSearchPAN.Text = string.Empty;

        EnableDisableSave();
        ClearMessage();
    }

    /// <summary>
    /// Opens the purchase order page for the current deductee. The name and id are each encrypted
    /// with a fixed key, then encrypted again for the query string with one shared random key, and
    /// the redirect ends the response.
    /// </summary>
    protected void lnkPurchaseOrder_Click(object sender, EventArgs e)
    {
        string name = RijndaelManagedEncryptDecrypt.Encrypt(txtNonEmployeeName.Text.Trim(), "<encryption-key>");

        string key = RijndaelManagedEncryptDecrypt.Encrypt(hdnDeducteeID.Value, "<encryption-key>");

        SecureRandom secureRandom = new SecureRandom();
        string randomKey = secureRandom.GetRandomKey();

        Response.Redirect("../PurchaseOrder/PurchaseOrder.aspx?ID="
                          + BasePage.Encrypt_Query_String_Others(key, randomKey, false)
                          + "&Name="
                          + BasePage.Encrypt_Query_String_Others(name, randomKey, false), true);
    }

    /// <summary>
    /// On postbacks a client script restores the search panel's shown or hidden state, which the
    /// server-side style set on the first request does not carry.
    /// </summary>
    protected void nonEmployeeUpdatePanel_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            pnlSearch.Style.Add("display", "");
        }
        else
        {
            ScriptManager.RegisterStartupScript(this, typeof(Page), "", "SetSearchPanelVisibility();", true);
        }
    }

    /// <summary>
    /// Adds or replaces a certificate row in the list. It rejects a certificate number already in
    /// another row or already stored for the branch, then builds the row text in the same field
    /// order the parsers expect.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        int certDetailID = Common.ConvertToInt(hdnCertDetailID.Value);
        // A saved row's key is its numeric id. For an unsaved row, an existing caret key in the
        // hidden field is reused; otherwise a new key is built from the section value, "^" and a
        // 32-digit GUID, for example "12^" followed by 32 hex digits. The caret marks the row as
        // not yet in the database.
        string key = certDetailID != -1 ? certDetailID.ToString() : hdnCertDetailID.Value.Contains("^") ? hdnCertDetailID.Value : ddlSection.SelectedItem.Value + "^" + Guid.NewGuid().ToString("N");
        int selectedItemIndex = lstDetails.Items.IndexOf(lstDetails.Items.FindByValue(key));

        // The row being edited is skipped, so saving it with its own number unchanged does not
        // count as a duplicate.
        for (int i = 0; i < lstDetails.Items.Count; i++)
        {
            if (selectedItemIndex > -1 && selectedItemIndex == i)
            {
                continue;
            }
            string certNum = txtCertNo.Text.Trim();
            // The fourth ';' part is the certificate number field; the text after its first ':' is
            // trimmed and compared.
            string existingCertNum = lstDetails.Items[i].Text.Split(';')[3].Trim();
            if (certNum == existingCertNum.Substring(lstDetails.Items[i].Text.Split(';')[3].Trim().IndexOf(":") + 1).Trim())
            {
                ShowAlertMessage("Duplication of certificate number is not allowed.");
                return;
            }
        }

        if (new DeducteeFacade().IsCertNumberExists(new CertDetails()
        {
            CertDetailID = Common.ConvertToInt(hdnCertDetailID.Value),
            CertNo = txtCertNo.Text
        }, SessionHelper.Current.SelectedBranchID))
        {
            ShowAlertMessage("Duplication of certificate number is not allowed.");
            return;
        }

        // The section name is cut at the first '-' of the dropdown text, since LoadSections builds
        // that text as "name - description"; the trailing space is trimmed later when the row is
        // parsed.
        string value = "Section : " + ddlSection.SelectedItem.Text.Substring(0, ddlSection.SelectedItem.Text.IndexOf("-")) +
                        "; Certificate Limit : " + txtCertLimit.Text +
                        "; TDS Rate : " + txtTDSRate.Text + "%" +
                        "; Certificate number : " + txtCertNo.Text +
                        "; Valid From : " + txtValidFrom.Text +
                        "; Valid To : " + txtValidTo.Text;

        // While editing, the old row with the same key is removed before the new text is added, so
        // the edited row moves to the end of the list.
        if (hdnEditcert.Value == "1" && lstDetails.Items.IndexOf(lstDetails.Items.FindByValue(key)) > -1)
        {
            lstDetails.Items.RemoveAt(lstDetails.Items.IndexOf(lstDetails.Items.FindByValue(key)));
        }

        lstDetails.Items.Add(new ListItem()
        {
            Value = key,
            Text = value
        });

        ClearAdditionalDetails();

        ddlSection.Enabled = true;
        hdnEditcert.Value = "0";
    }

    /// <summary>
    /// Removes the selected certificate row. Unsaved caret-keyed rows are dropped from the list
    /// only, while saved rows are deleted in the database first; a result of -2 means the row is
    /// used in a transaction and keeps it listed.
    /// </summary>
    protected void btnRemove_Click(object sender, EventArgs e)
    {
        if (lstDetails.SelectedIndex > -1)
        {
            if (hdnCertDetailID.Value.Contains("^"))
            {
                lstDetails.Items.RemoveAt(lstDetails.Items.IndexOf(lstDetails.Items.FindByValue(hdnCertDetailID.Value)));
            }
            else
            {
                int retVal = new DeducteeFacade().DeleteCertDetails(Common.ConvertToInt(hdnCertDetailID.Value));
                if (retVal == -2)
                {
                    ShowAlertMessage("Selected record is used in transaction." +
                                        "\\nSo cannot delete record.");
                }
                else
                    lstDetails.Items.RemoveAt(lstDetails.Items.IndexOf(lstDetails.Items.FindByValue(hdnCertDetailID.Value)));
            }
        }
        else
        {
            ShowAlertMessage("Select record to delete.");
        }
        ClearAdditionalDetails();
    }

    /// <summary>
    /// Drops the list selection and resets the hidden id to -1, so the next Add creates a new row
    /// instead of replacing one.
    /// </summary>
    protected void btnClearData_Click(object sender, EventArgs e)
    {
        lstDetails.SelectedIndex = -1;
        hdnCertDetailID.Value = "-1";
    }

    /// <summary>
    /// Copies the selected certificate row back into the entry inputs by splitting its text on ';'
    /// and taking the part after each first ':'. It works for both the "Label:" and "Label : "
    /// styles of row text.
    /// </summary>
    protected void lstDetails_SelectedIndexChanged(object sender, EventArgs e)
    {
        List<TaxSections> taxSections = new TaxSectionFacade().GetTaxSections();

        string[] certFields = lstDetails.SelectedItem.Text.Split(';');

        hdnCertDetailID.Value = lstDetails.SelectedItem.Value;

        // The section is found by matching the parsed name against the tax section list; First
        // throws when no section has that name.
        ddlSection.SelectedIndex = ddlSection.Items.IndexOf(ddlSection.Items.FindByValue(taxSections.Where(item => item.SectionName == certFields[0].Substring(certFields[0].IndexOf(":") + 1).Trim()).Select(item => item.SectionId.ToString()).First()));
        txtCertNo.Text = certFields[3].Substring(certFields[3].IndexOf(":") + 1).Trim();
        // A limit of "0" is shown as blank.
        txtCertLimit.Text = certFields[1].Substring(certFields[1].IndexOf(":") + 1).Trim() == "0" ? "" : certFields[1].Substring(certFields[1].IndexOf(":") + 1).Trim();

        // An empty date is stored as the minimum DateTime, which prints as 01/01/0001 or
        // 01-01-0001 depending on the format, so both forms are blanked.
        string validFrom = certFields[4].Substring(certFields[4].IndexOf(":") + 1).Trim() == "01-01-0001" ? "" : certFields[4].Substring(certFields[4].IndexOf(":") + 1).Trim();
        validFrom = validFrom == "01/01/0001" ? "" : validFrom;

        string validTo = certFields[5].Substring(certFields[5].IndexOf(":") + 1).Trim() == "01-01-0001" ? "" : certFields[5].Substring(certFields[5].IndexOf(":") + 1).Trim();
        validTo = validTo == "01/01/0001" ? "" : validTo;

        txtValidFrom.Text = validFrom;
        txtValidTo.Text = validTo;
        string tdsRate = certFields[2].Substring(certFields[2].IndexOf(":") + 1).Trim();
        // The rate is shown without the "%" suffix that the row text adds.
        txtTDSRate.Text = tdsRate.Contains('%') ? tdsRate.Remove(tdsRate.IndexOf('%')) : tdsRate;

        ddlSection.Enabled = true;
        // The section of a saved certificate is locked while DeducteeFacade reports it in use;
        // unsaved caret-keyed rows always leave the section editable.
        if (!hdnCertDetailID.Value.Contains("^"))
        {
            ddlSection.Enabled = !new DeducteeFacade().IsCertInUse(Common.ConvertToInt(hdnCertDetailID.Value));
        }
        btnSave.Enabled = base.CheckAccessForControl("NonEmployee", "Save");
        hdnEditcert.Value = "1";
    }

    #region Methods
    /// <summary>
    /// Resets the certificate entry inputs and sets the hidden id to -1 (no row selected), leaving
    /// the list itself untouched.
    /// </summary>
    private void ClearAdditionalDetails()
    {
        ddlSection.Enabled = true;
        ddlSection.SelectedIndex = 0;
        txtCertNo.Text = string.Empty;
        txtCertLimit.Text = string.Empty;
        txtValidFrom.Text = string.Empty;
        txtValidTo.Text = string.Empty;
        txtTDSRate.Text = string.Empty;
        hdnCertDetailID.Value = "-1";
    }

    /// <summary>
    /// Binds section choices for Form 26 and Form 27 only, skipping section ids 23 and 24, as "name
    /// - description" text, and puts "Select" with value -1 first.
    /// </summary>
    private void LoadSections()
    {
        List<TaxSections> taxSections = new TaxSectionFacade().GetTaxSections();

        var sections = taxSections.Where(section => (section.FormType == Jalsano.Framework.FormType.Form27 || section.FormType == Jalsano.Framework.FormType.Form26) && section.SectionId != 23 && section.SectionId != 24).Select(section => new
        {
            SectionID = section.SectionId,
            SectionName = section.SectionName + " - " + section.Description
        }).ToList();

        ddlSection.DataSource = sections;
        ddlSection.DataTextField = "SectionName";
        ddlSection.DataValueField = "SectionID";
        ddlSection.DataBind();
        ddlSection.Items.Insert(0, new ListItem()
        {
            Text = "Select",
            Value = "-1"
        });
    }

    private void GetSectionID(string sectionName)
    {
    }

    /// <summary>
    /// Doubles each apostrophe in the trimmed name. Without an apostrophe it returns the trimmed
    /// search box text instead, which at the call sites is the same text passed in.
    /// </summary>
    private string RemoveSpecialCharater(string name)
    {
        string escapedName;
        string searchName = txtSearchName.Text.Trim();
        if (name.Trim().IndexOf("'") > -1)
        {
            escapedName = name.Trim().Replace("'", "''");
        }
        else
        {
            escapedName = searchName;
        }
        return escapedName;
    }

    /// <summary>
    /// In confirm (view-only) mode a client script sets the Save button state after each grid
    /// reload; otherwise nothing is sent.
    /// </summary>
    private void EnableDisableSave()
    {
        if (hdnConfirm.Value == "Confirm")
        {
            ScriptManager.RegisterStartupScript(this, GetType(), "IB", "EnableDisableSave();", true);
        }
    }
    /// <summary>
    /// Applies stored default settings. A default PAN choice other than "PAN" locks the PAN box
    /// (and the ST registration box when extra fields show), reference search is hidden when
    /// disabled, and the bank PAN used by btnSave_Click is kept in a hidden field.
    /// </summary>
    private void LoadDefaultSettings()
    {
        DefaultSettings defaultsettings = new DefaultSettingsFacade().GetDefaultSettings();
        if (defaultsettings != null)
        {
            hdnDefaultPan.Value = defaultsettings.DefaultPan;
            if (hdnDefaultPan.Value != "PAN")
            {
                txtPanReference.BackColor = System.Drawing.Color.White;
                txtPanReference.Enabled = false;

                if (AdditionalField.Visible)
                {
                    txtSTRegNo.BackColor = System.Drawing.Color.White;
                    txtSTRegNo.Enabled = false;
                }
            }
            else
            {
                txtPanReference.Enabled = true;
                txtSTRegNo.Enabled = true;
            }
            if (defaultsettings.EnableReference == false)
            {

                tdlblSearchRefereneno.Visible = false;
                tdtxtSearchRefereneno.Visible = false;

            }
            if (defaultsettings.Pan != string.Empty)
            {
                hdnDefaultSettingsPAN.Value = defaultsettings.Pan;
            }
        }
        else
        {
            // Without default settings the hidden default is empty, which SetDefaultSettings
            // treats as "unlock both boxes".
            hdnDefaultPan.Value = "";
            txtPanReference.Enabled = true;
            txtSTRegNo.Enabled = true;
        }

    }

    /// <summary>
    /// Puts the PAN dropdown on the stored default and locks or unlocks the PAN and ST registration
    /// boxes to match: "PAN" or empty unlocks, and any placeholder default locks both.
    /// </summary>
    private void SetDefaultSettings()
    {
        if (hdnDefaultPan.Value.Trim().Length > 0)
        {
            ddlPan.SelectedValue = hdnDefaultPan.Value;
        }

        if (hdnDefaultPan.Value == "PAN")
        {
            txtPanReference.Enabled = true;
        }
        else if (hdnDefaultPan.Value == "")
        {
            txtPanReference.Enabled = true;
            txtSTRegNo.Enabled = true;
        }
        else
        {
            txtPanReference.BackColor = System.Drawing.Color.White;
            txtPanReference.Enabled = false;

            txtSTRegNo.BackColor = System.Drawing.Color.White;
            txtSTRegNo.Enabled = false;
        }
    }
    /// <summary>
    /// Loads one page of deductees for the current branch (the parent branch in zone mode), using
    /// the search boxes only while search is active. It joins states for display, stores the total,
    /// and binds the repeater in serial-number order.
    /// </summary>
    private void LoadNonEmployees(int pageIndex, int pageSize)
    {
        List<NonEmployee> nonEmployeeList = new DeducteeFacade().GetNonEmployees(
                                                pageIndex,
                                                pageSize,
                                                AdditionalField.Visible ? ((_isParent) ? SessionHelper.Current.ParentBranchID : SessionHelper.Current.SelectedBranchID) : SessionHelper.Current.SelectedBranchID,
                                                (hdnIsSearchActive.Value == "1") ? RemoveSpecialCharater(txtSearchName.Text.Trim()) : string.Empty,
                                                (hdnIsSearchActive.Value == "1") ? txtSearchPAN.Text.Trim() : string.Empty,
                                                (hdnIsSearchActive.Value == "1") ? txtSearchReferenceNo.Text.Trim() : string.Empty);

        List<State> stateList = new StateFacade().GetStates();

        if (nonEmployeeList.Count > 0)
        {
            // Each returned row carries the overall match count, so the first row's RecordCount
            // gives the total across all pages; an empty page stores 0.
            totalRowCount = nonEmployeeList[0].RecordCount;
        }
        else
        {
            totalRowCount = 0;
        }

        // This inner join drops any deductee whose StateID has no match in the state list.
        // DeducteeCode 1 is shown as "Companies" and every other code as "NonCompanies".
        var finalNonEmployee = (nonEmployeeList.Join(stateList,
                                                    nonEmployee => nonEmployee.StateID,
                                                    state => state.StateID,
                                                    (nonEmployee, state) => new
                                                    {
                                                        SrNo = nonEmployee.SerialNumber,
                                                        DeducteeID = nonEmployee.DeducteeID,
                                                        NonEmployeeID = nonEmployee.NonEmployeeID,
                                                        Name = nonEmployee.DeducteeName,
                                                        Address1 = nonEmployee.Address1,
                                                        Address2 = nonEmployee.Address2,
                                                        Address3 = nonEmployee.Address3,
                                                        Address4 = nonEmployee.Address4,
                                                        Address5 = nonEmployee.Address5,
                                                        StateName = state.StateName,
                                                        PAN = nonEmployee.PAN,
                                                        PANReference = nonEmployee.PANReference,
                                                        DeducteeCode = nonEmployee.DeducteeCode == 1 ? "Companies" : "NonCompanies",
                                                        IsUsedInCorrection = nonEmployee.IsUsedInCorrection,
                                                        ReferenceNumber = nonEmployee.ReferenceNumber,
                                                        BranchName= nonEmployee.BranchName,
                                                        CreatedOn=nonEmployee.CreatedOn
                                                    })).OrderBy(item => item.SrNo);

        rptNonEmployee.DataSource = finalNonEmployee;
        rptNonEmployee.DataBind();
        // Fewer than five rows shrink the grid panel to height 250. The panel and pager are shown
        // when rows exist but are not hidden again when none come back.
        if (finalNonEmployee.Count() < 5)
        {
            navPanel.Height = 250;
        }

        if (finalNonEmployee.Count() > 0)
        {
            navPanel.Visible = true;
            tblPagination.Style.Add("display", "");
        }
    }

    private int GetNonEmployeeRowCount()
    {
        return new DeducteeFacade().GetNonEmployeesCount(AdditionalField.Visible ? (_isParent ? SessionHelper.Current.ParentBranchID : SessionHelper.Current.SelectedBranchID) : SessionHelper.Current.SelectedBranchID, RemoveSpecialCharater(txtSearchName.Text.Trim()), txtSearchPAN.Text.Trim(), txtSearchReferenceNo.Text.Trim());
    }

    /// <summary>
    /// Binds states by id and puts "SELECT" with value -1 first; the load path selects a state by
    /// its name.
    /// </summary>
    private void LoadStates()
    {
        var stateList = (new StateFacade().GetStates()).Select(item => new
        {
            StateID = item.StateID,
            StateName = item.StateName
        });

        cmbState.DataSource = stateList;
        cmbState.DataTextField = "StateName";
        cmbState.DataValueField = "StateID";
        cmbState.DataBind();
        cmbState.Items.Insert(0, new ListItem("SELECT", "-1"));
    }


    /// <summary>
    /// Fills the status choices from the DeducteeStatus enum's readable names with "Select" (-1)
    /// first. ListItem equality compares text and value, so the Co-Operative Society entry is
    /// removed only when its readable name matches that text exactly.
    /// </summary>
    private void LoadStatus()
    {
        drpStatus.DataSource = EnumConvertor.ToDataTable(typeof(DeducteeStatus), typeof(HumanReadableAttribute));
        drpStatus.DataTextField = "Name";
        drpStatus.DataValueField = "Value";
        drpStatus.DataBind();
        drpStatus.Items.Insert(0, new ListItem("Select", "-1"));
        drpStatus.Items.Remove(new ListItem("Co-Operative Society", ((int)DeducteeStatus.CoOperativeSociety).ToString()));

    }
    /// <summary>
    /// Binds salutations from the enum's readable names; GetSalutation turns a stored value back
    /// into that same text for lookup.
    /// </summary>
    private void LoadSalutation()
    {
        cmbSalutation.DataSource = EnumConvertor.ToDataTable(typeof(Salutation), typeof(HumanReadableAttribute));
        cmbSalutation.DataTextField = "Name";
        cmbSalutation.DataValueField = "Value";
        cmbSalutation.DataBind();
    }

    private string GetSalutation(Salutation savedSalutation)
    {
        return EnumToHumanReadable.StringFor(savedSalutation);
    }

    /// <summary>
    /// Sends the user to the deductor page when the selected branch has no deductor, counting
    /// assigned deductors only when the ID licence flag is on.
    /// </summary>
    void IsDeductorAvailable()
    {
        bool IsDTAssigned = Convert.ToBoolean(Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.ID] ? 1 : 0);
        if (new Jalsano.TDS.BusinessLayer.Facade.DeductorFacade().GetDeductorCount(SessionHelper.Current.SelectedBranchID, IsDTAssigned) == 0)
        {
            Response.Redirect("~/Deductor/Deductor.aspx");
        }
    }

    /// <summary>
    /// ViewState-backed total from the last LoadNonEmployees call; every page-count calculation
    /// uses it, and it defaults to 0.
    /// </summary>
    int totalRowCount { get { return ViewState["totalRowCount"] as int? ?? 0; } set { ViewState["totalRowCount"] = value; } }
    private int finYear { get { return ViewState["finYear"] as int? ?? 0; } set { ViewState["finYear"] = value; } }


    private void GetMaxPanReference()
    {

    }
    /// <summary>
    /// Empties the edit form for a new record: ids go back to -1, and checkboxes follow the user's
    /// features in CB mode or are checked otherwise. It also clears the certificate list and the
    /// ViewState snapshot, then applies the PAN defaults.
    /// </summary>
    private void ClearFields()
    {
        hdnDeducteeID.Value = "-1";
        hdnNonEmployeeID.Value = "-1";
        txtNonEmployeeID.Text = string.Empty;

        cmbSalutation.SelectedIndex = -1;
        cmbSalutation.Focus();

        txtNonEmployeeName.Text = string.Empty;

        txtAddress1.Text = string.Empty;
        txtAddress2.Text = string.Empty;
        txtAddress3.Text = string.Empty;
        txtAddress4.Text = string.Empty;
        txtCity.Text = string.Empty;
        cmbState.SelectedIndex = -1;
        txtPinCode.Text = string.Empty;
        if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Jalsano.WebLicense.Access.CB])
        {
            Jalsano.TDS.BusinessObjects.UserRoles userBulkRequestsLicences = new Jalsano.TDS.BusinessObjects.UserRoles();
            userBulkRequestsLicences = new UserRolesFacade().GetLicences(SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID);

            chkForm26.Enabled = chkForm26.Checked = userBulkRequestsLicences.Features.Any(item => (item.FeatureName == Feature.ITDRequest.ToString() ? item.IsAssigned : false));

            chkForm27.Enabled = chkForm27.Checked = userBulkRequestsLicences.Features.Any(item => (item.FeatureName == Feature.BulkDeduction.ToString() ? item.IsAssigned : false));
        }
        else
        {
            chkForm26.Checked = true;
            chkForm27.Checked = true;
        }

        chkForm27E.Checked = true;
        txtPhoneNumber.Text = string.Empty;

        txtEmailAddress.Text = string.Empty;

        ddlPan.SelectedIndex = 0;
        txtPanReference.Text = string.Empty;
        txtPanReference.BackColor = System.Drawing.Color.FromName("#E5E5E5");
        if (IsKB)
        {
            txtReferenceNo.BackColor = System.Drawing.Color.FromName("#E5E5E5");
        }
        cmbNonemployeeCode.SelectedIndex = -1;
        chkIsTransporter.Checked = false;

        txtReferenceNo.Text = string.Empty;

        txtPANStatus.Text = "";

        txtBankName.Text = string.Empty;
        txtBAN.Text = string.Empty;
        txtIFSCCode.Text = string.Empty;
        txtTaxrate.Text = string.Empty;
        txtTaxrateLimit.Text = string.Empty;
        drpStatus.SelectedValue = "-1";
        txtBranchName.Text = string.Empty;
        chkMakeTDS.Checked = false;
        hdnBankID.Value = "-1";
        txtSTRegNo.Text = string.Empty;
        txtGSTIN.Text = string.Empty;

        lblEntryBranch.Text = "";
        lblEntryDate.Text = "";

        txtFAX.Text = string.Empty;
        txtMobileNo.Text = string.Empty;

        txtContactName.Text = string.Empty;
        txtPersonDesgn.Text = string.Empty;

        if (AdditionalField.Visible)
        {
            // Save access is re-checked only in extra-field mode; other modes keep the state set
            // elsewhere.
            btnSave.Enabled = base.CheckAccessForControl("NonEmployee", "Save");
        }

        lstDetails.Items.Clear();


        // Runs last so the PAN dropdown and box states follow the defaults after the field resets
        // above.
        SetDefaultSettings();


        this.ViewState["serialno"] = null;
        this.ViewState["pan"] = null;
        this.ViewState["refno"] = null;
        this.ViewState["name"] = null;

    }

    /// <summary>
    /// Builds a NonEmployee from the form and saves it. When the flag is true, a PAN already held
    /// by another deductee in the branch stops the save with an alert or a client confirmation.
    /// Facade result codes are turned into messages, and on success change audits are written
    /// against the snapshot taken when the record was loaded.
    /// </summary>
    private void SaveNonEmployee(bool CheckDuplicatePAN)
    {
        #region objNonEmployee

        /*
         * Save NonEmployee Information 
         * */

        NonEmployee objNonEmployee = new NonEmployee();
        // Zone mode saves under the parent branch, otherwise under the selected branch.
        objNonEmployee.BranchID = _isParent ? SessionHelper.Current.ParentBranchID : SessionHelper.Current.SelectedBranchID;
        objNonEmployee.DeducteeID = Common.ConvertToInt(hdnDeducteeID.Value);
        objNonEmployee.NonEmployeeID = Common.ConvertToInt(hdnNonEmployeeID.Value);
        objNonEmployee.Salutation = (Salutation)Convert.ToInt32(cmbSalutation.SelectedValue);

        CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
        TextInfo textInfo = currentCulture.TextInfo;
        objNonEmployee.DeducteeName = txtNonEmployeeName.Text;
        objNonEmployee.Address1 = txtAddress1.Text.Trim();
        objNonEmployee.Address2 = txtAddress2.Text.Trim();
        objNonEmployee.Address3 = txtAddress3.Text.Trim();
        objNonEmployee.Address4 = txtAddress4.Text.Trim();
        objNonEmployee.Address5 = txtCity.Text.Trim();
        objNonEmployee.StateID = Common.ConvertToInt(cmbState.SelectedItem.Value);
        objNonEmployee.PinCode = txtPinCode.Text;
        objNonEmployee.IsApplicable26 = chkForm26.Checked;
        objNonEmployee.IsApplicable27 = chkForm27.Checked;
        objNonEmployee.IsApplicable27E = chkForm27E.Checked;

        objNonEmployee.PhoneNumber = txtPhoneNumber.Text;
        objNonEmployee.EmailAddress = txtEmailAddress.Text;

        objNonEmployee.PAN = ddlPan.Text;
        objNonEmployee.PanStatus = txtPANStatus.Text;
        // For a placeholder PAN the PAN field keeps the placeholder and a PAN reference identifies
        // the deductee; for a real PAN the typed value is the PAN and the reference is empty.
        if (ddlPan.Text.Equals("PANAPPLIED") || ddlPan.Text.Equals("PANINVALID") || ddlPan.Text.Equals("PANNOTAVBL"))
        {
            objNonEmployee.PAN = ddlPan.Text;

            // With an empty reference box a new reference is generated (through the CB variant
            // under the CB flag). A new record takes it directly, while an existing record keeps
            // hdnPanReference when that is set.
            if (txtPanReference.Text.Trim().Length.Equals(0))
            {
                IsCB = Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.CB];
                if (!IsCB)
                {
                    hdnMaxPanReference.Value = new DeducteeFacade().GetMaxPanReference(_isParent ? SessionHelper.Current.ParentBranchID : SessionHelper.Current.SelectedBranchID, false);
                }
                else
                {
                    hdnMaxPanReference.Value = new DeducteeFacade().GetMaxPanReferenceForCB(SessionHelper.Current.SelectedBranchID, false);
                }

                if (Convert.ToInt32(hdnDeducteeID.Value) == -1)
                {
                    if (txtPanReference.Text == string.Empty)
                    {
                        txtPanReference.Text = hdnMaxPanReference.Value;
                        objNonEmployee.PANReference = hdnMaxPanReference.Value;
                    }
                }
                else
                {
                    if (hdnPanReference.Value == string.Empty)
                    {
                        txtPanReference.Text = hdnMaxPanReference.Value;
                        objNonEmployee.PANReference = hdnMaxPanReference.Value;
                    }
                    else
                    {
                        objNonEmployee.PANReference = hdnPanReference.Value ?? string.Empty;
                    }
                }
            }
            else
            {

                objNonEmployee.PANReference = txtPanReference.Text;
            }
        }
        else
        {
            objNonEmployee.PAN = txtPanReference.Text;
            objNonEmployee.PANReference = string.Empty;
        }

        objNonEmployee.DeducteeCode = Convert.ToInt32(cmbNonemployeeCode.SelectedItem.Value);
        objNonEmployee.IsTransporter = chkIsTransporter.Checked;

        objNonEmployee.ReferenceNumber = txtReferenceNo.Text;

        // Contact fields are filled only under the SB flag, with the contact name title-cased by
        // the current thread culture.
        if (hdnisSB.Value == "1")
        {
            objNonEmployee.MobileNo = txtMobileNo.Text.Trim();
            objNonEmployee.FAX = txtFAX.Text.Trim();
            objNonEmployee.ContactPersonName = textInfo.ToTitleCase(txtContactName.Text.Trim());
            objNonEmployee.PersonDesignation = txtPersonDesgn.Text.Trim();
        }

        objNonEmployee.MobileNo = txtMobileNo.Text.Trim();

        // Bank, status, GST and certificate data are sent only under the IB or CB flag, using the
        // same before/from-2014 split as the form.
        if (IsIB || IsCB)
        {
            objNonEmployee.BenificiaryAccNo = txtBAN.Text.Trim();
            objNonEmployee.IFSCCode = txtIFSCCode.Text.Trim();

            objNonEmployee.MakeTDSFromFirstPay = chkMakeTDS.Checked;

            objNonEmployee.Status = (DeducteeStatus)Common.ConvertToInt(drpStatus.SelectedValue);
            objNonEmployee.BankName = txtBankName.Text.Trim();
            objNonEmployee.BranchName = txtBranchName.Text.Trim();

            objNonEmployee.STRegNo = txtSTRegNo.Text.Trim();

            objNonEmployee.GSTIN = txtGSTIN.Text.Trim();

            if (finYear < 2014)
            {
                // An empty rate is saved as -1, the "not set" value that the load path shows as
                // blank.
                objNonEmployee.TaxRate = Common.ConvertToDouble(txtTaxrate.Text.Trim() == "" ? "-1" : txtTaxrate.Text.Trim());
                objNonEmployee.TaxRateLimit = Common.ConvertToDouble(txtTaxrateLimit.Text.Trim());
            }
            else if (lstDetails.Items.Count > 0)
            {
                List<TaxSections> taxSections = new TaxSectionFacade().GetTaxSections();

                List<CertDetails> certDetails = new List<CertDetails>();
                // Each list row is parsed back in the field order btnAdd and the load path write:
                // section, limit, rate, number, valid from, valid to. Caret keys become
                // CertDetailID -1 so the facade treats them as new rows.
                for (int i = 0; i < lstDetails.Items.Count; i++)
                {
                    string[] certFields = lstDetails.Items[i].Text.Split(';');

                    string certDtlID = lstDetails.Items[i].Value;
                    int sectionId = taxSections.Where(item => item.SectionName == certFields[0].Substring(certFields[0].IndexOf(":") + 1).Trim()).Select(item => item.SectionId).First();
                    double certLimit = Common.ConvertToDouble(certFields[1].Substring(certFields[1].IndexOf(":") + 1).Trim());
                    string tdsRateText = certFields[2].Substring(certFields[2].IndexOf(":") + 1).Trim();
                    tdsRateText = tdsRateText.Contains('%') ? tdsRateText.Remove(tdsRateText.IndexOf('%')) : tdsRateText;
                    double tdsRate = Common.ConvertToDouble(tdsRateText);
                    string certNo = certFields[3].Substring(certFields[3].IndexOf(":") + 1).Trim();
                    DateTime fromDate = Common.ConvertToDateTime(certFields[4].Substring(certFields[4].IndexOf(":") + 1).Trim());
                    DateTime toDate = Common.ConvertToDateTime(certFields[5].Substring(certFields[5].IndexOf(":") + 1).Trim());

                    certDetails.Add(new CertDetails()
                    {
                        CertDetailID = certDtlID.Contains("^") ? -1 : Common.ConvertToInt(certDtlID.Trim()),
                        SectionID = sectionId,
                        CertLimit = certLimit,
                        CertNo = certNo,
                        tdsRate = tdsRate,
                        ValidFrom = fromDate,
                        ValidTo = toDate
                    });

                }
                objNonEmployee.CertDetail = certDetails;
            }

            //Entry Branch
            objNonEmployee.EntryBranchID = SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserBranchID;
            objNonEmployee.EntryDate = DateTime.Now;

        }

        #endregion objNonEmployee

        #region dup_Check
        /* 
         * Save validation
         * Check if this Deductee exist in Deductee list with same PAN for perticular company
         * if yes raise Alert popup if Deductee does not exists save record
         * */

        if (CheckDuplicatePAN)
        {
            // The duplicate-PAN check runs only without extra fields, under the CB flag or under
            // the SB flag, and it always searches the selected branch.
            if (!AdditionalField.Visible || IsCB || hdnisSB.Value == "1")
            {
                if (new DeducteeFacade().GetDeducteePANCount(objNonEmployee.DeducteeID, txtPanReference.Text, SessionHelper.Current.SelectedBranchID, false) > 0)
                {
                    // Where duplicates may be allowed (the DuplicatePAN flag, an OBC super admin,
                    // or SB), a client confirmation is shown instead. Both branches return before
                    // saving.
                    if (Jalsano.ApplicationHelper.Current.License.Features[SessionHelper.Current.FinancialYear].AccessControls[Access.DuplicatePAN] || (IsOBC && SessionHelper.Current.AuthenticationService.AuthenticatedUser.IsSuperAdmin) || ((hdnisSB.Value == "1")))
                    {
                        ScriptManager.RegisterStartupScript(this, GetType(), "", "ConfirmDuplicatePan();", true);
                        return;
                    }

                    ShowAlertMessage("Given Pan is already mentioned for some deductee(s).");

                    return;
                }
            }
        }



        #endregion dup_Check

        #region Save
        /*
         * Save
         * */

        #region AuditTrail
        if (SessionHelper.Current.IsAuditTrial)
        {
            // Create or Modify is chosen by whether the hidden id is -1, and the remarks join
            // branch, "0", name and PAN with carets.
            Audit audit = new Audit();
            audit.AuditDate = DateTime.Now;
            if (hdnDeducteeID.Value == "-1")
            {
                audit.AuditType = AuditType.Create;
            }
            else
            {
                audit.AuditType = AuditType.Modify;
            }
            audit.AuditRemarks = SessionHelper.Current.SelectedBranchID + "^0^" + objNonEmployee.DeducteeName + "^" + objNonEmployee.PAN;
            audit.UserID = SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID;
            audit.RecordID = Convert.ToInt32(hdnDeducteeID.Value);
            objNonEmployee.DeducteeAudit = audit;
        }

        #endregion AuditTrail

        // The mode flags tell the facade how to treat the record. A positive DeducteeID means
        // success; -1 to -4 name specific refusals, and -3 also returns the existing record's
        // serial and name.
        NonEmployee returnNonEmployee = new DeducteeFacade().SaveNonEmployeeDetail(objNonEmployee, false, AdditionalField.Visible && hdnisSB.Value == "0", hdnisSB.Value == "1" || IsUCO, IsOBC, IsCB);
        int retVal = returnNonEmployee.DeducteeID;
        if (retVal > 0)
        {
            if(BasePage.FindString("µNONEMPPANUPDµ"))
            {
                // A PAN change audit is written only when the record was loaded through the grid
                // (snapshot not null) and the PAN differs from it.
                if (Convert.ToString(this.ViewState["pan"]) != objNonEmployee.PAN && this.ViewState["pan"]!=null)
                {
                new DeductorFacade().SaveDataAudit("NONEMPPANUPD", SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID, "Non Employee Pan number changed from " + this.ViewState["pan"].ToString() + " to " + objNonEmployee.PAN + ",Serial No:" + this.ViewState["serialno"].ToString(), SessionHelper.Current.SelectedBranchID);
                }
            }
            if (BasePage.FindString("µNONEMPREFNOUPDµ"))
            {
                if (Convert.ToString(this.ViewState["refno"]) != objNonEmployee.ReferenceNumber && this.ViewState["refno"] != null)
                {

                    new DeductorFacade().SaveDataAudit("NONEMPREFNOUPD", SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID, "Non Employee Reference number changed from " + this.ViewState["refno"].ToString() + " to " + objNonEmployee.ReferenceNumber + ",Serial No:" + this.ViewState["serialno"].ToString(), SessionHelper.Current.SelectedBranchID);
                }
            }
            if (BasePage.FindString("µNONEMPUPDµ"))
            {
                if (this.ViewState["serialno"] != null)
                {
                    new DeductorFacade().SaveDataAudit("NONEMPUPD", SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID, "Non Employee Detail Changed, Serial No:" + this.ViewState["serialno"].ToString(), SessionHelper.Current.SelectedBranchID);
                }
            }
            BasePage.ShowAlertMessage("Record Saved successfully.");
            btnRefresh.Visible = true;
            ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmRefresh", "ConfirmRefresh();", true);
            // Read before ClearFields resets the hidden id to -1: a new record turns search off,
            // and an edited one leaves it on for the refresh.
            hdnIsSearchActive.Value = hdnDeducteeID.Value == "-1" ? "0" : "1";
            ClearFields();
            ClearAdditionalDetails();
            if (AdditionalField.Visible)
            {
                BasePage.ShowAlertMessage("Record saved successfully.");
                btnRefresh.Visible = true;
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmRefresh", "ConfirmRefresh();", true);
            }
        }
        else if (retVal == -1)
        {
            ShowAlertMessage("Found Duplication of Reference Number." +
                                "\\nSaving Failed ");
        }
        else if (retVal == -2)
        {
            ShowAlertMessage("Duplication of Deductee Name & PAN is not allowed.");
        }
        else if (retVal == -3)
        {
            ShowAlertMessage("Given PAN already exists in deductee details.  \\nSerial No." + returnNonEmployee.NonEmployeeID +
                            " is the record available.\\n Name:" + returnNonEmployee.DeducteeName);
        }
        else if (retVal == -4)
        {
            ShowAlertMessage("Given PAN is same as the Bank PAN.\\nRecord cannot be saved.");
        }
        else
        {
            ShowAlertMessage("Saving Failed");
        }
        #endregion Save



        // Whatever the outcome, the name, PAN and checkbox locks that the load path may have
        // applied are lifted.
        cmbSalutation.Enabled = true;
        txtNonEmployeeName.Enabled = true;
        txtPanReference.Enabled = true;
        ddlPan.Enabled = true;
        ScriptManager.RegisterStartupScript(this, GetType(), "err_msg", "EnableCheckBoxes();", true);

    }
    /// <summary>
    /// Clears only the entry branch and date labels.
    /// </summary>
    private void ClearMessage()
    {
        lblEntryBranch.Text = "";
        lblEntryDate.Text = "";


    }

    /// <summary>
    /// Deletes a deductee after re-reading it. A missing record reports that it is already deleted;
    /// -1 means transactions exist and -2 a failed deletion. On success the name-and-PAN audit is
    /// written and the form is cleared.
    /// </summary>
    private void DeleteNonEmployeeDetail(int deducteeID)
    {
        int retVal = 0;
        #region AuditTrail
        Audit audit = null;
        if (SessionHelper.Current.IsAuditTrial)
        {
            audit = new Audit();
            audit.UserID = SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID;
            audit.RecordID = deducteeID;
            audit.AuditDate = DateTime.Now;
            audit.AuditRemarks = string.Empty;
            audit.AuditType = AuditType.Delete;
        }
        #endregion AuditTrail

        DeducteeFacade deducteeFacade = new DeducteeFacade();
        NonEmployee nonEmployee = deducteeFacade.GetNonEmployeeDetail(deducteeID);

        if (nonEmployee != null)
        {
            // The snapshot is taken before deleting because the audit text below is built from it.
            this.ViewState["serialno"] = nonEmployee.SerialNumber;
            this.ViewState["pan"] = nonEmployee.PAN;
            this.ViewState["refno"] = nonEmployee.ReferenceNumber;
            this.ViewState["name"] = nonEmployee.DeducteeName;

            retVal = new DeducteeFacade().DeleteNonEmployeeDetail(deducteeID, audit);
            if (retVal == -1)
            {
                ShowAlertMessage("Transaction Detail(s) found." +
                                "\\nDeductee cannot be deleted.");
                return;
            }
            else if (retVal == -2)
            {
                ShowAlertMessage("Deletion failed.");
                return;
            }
            else
            {
                if(BasePage.FindString("µNONEMPDELµ"))
                {
                    new DeductorFacade().SaveDataAudit("NONEMPDEL", SessionHelper.Current.AuthenticationService.AuthenticatedUser.UserID, "Non Employee Record Deleted. " + this.ViewState["name"].ToString() + "-" + this.ViewState["pan"].ToString(), SessionHelper.Current.SelectedBranchID);
                }
                BasePage.ShowAlertMessage("Record deleted successfully.");
                ClearFields();
                btnRefresh.Visible = true;
                ScriptManager.RegisterStartupScript(Page, Page.GetType(), "ConfirmRefresh", "ConfirmRefresh();", true);
                return;
            }

        }
        else
        {
            ShowAlertMessage("Record is already deleted..");
            return;
        }
    }
    /// <summary>
    /// Writes the status only when a record is loaded, shown by a non-empty serial number; new
    /// records keep it in the text box until saved.
    /// </summary>
    private void UpdatePanStatus(string panStatus)
    {
        if (txtNonEmployeeID.Text.Length > 0)
        {
            new DeducteeFacade().UpdatePanStatus(Convert.ToInt32(hdnDeducteeID.Value), panStatus);
        }
    }
    #endregion Methods


    /// <summary>
    /// Jumps to page 1 with the current page size, then clears the edit form.
    /// </summary>
    protected void btnFirst_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        selectedPageIndex.Value = "1";

        LoadNonEmployees(1, pageSize);

        UpdateStatus(1, totalRowCount, pageSize);
        ClearFields();
    }

    protected void btnPrevious_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        // Page count is the ceiling of total over page size; for example, 23 rows at 10 per page
        // gives (23-3)/10 = 2, plus 1 for the remainder, so 3 pages.
        int pageCount = (totalRowCount - totalRowCount % pageSize) / pageSize;
        pageCount += (totalRowCount % pageSize) > 0 ? 1 : 0;

        int pageIndex = Convert.ToInt32(selectedPageIndex.Value) - 1;

        // Already on page 1, so nothing is reloaded.
        if (pageIndex <= 0)
        {
            return;
        }

        selectedPageIndex.Value = pageIndex.ToString();
        LoadNonEmployees(pageIndex, pageSize);

        UpdateStatus(pageIndex, totalRowCount, pageSize);
        ClearFields();
    }

    protected void btnNext_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        int pageCount = (totalRowCount - totalRowCount % pageSize) / pageSize;
        pageCount += (totalRowCount % pageSize) > 0 ? 1 : 0;

        int pageIndex = Convert.ToInt32(selectedPageIndex.Value) + 1;

        // Past the last page nothing is reloaded; for example, on page 3 of 3 the next index 4
        // exceeds the count.
        if (pageCount < pageIndex)
        {
            return;
        }

        selectedPageIndex.Value = pageIndex.ToString();
        LoadNonEmployees(pageIndex, pageSize);

        UpdateStatus(pageIndex, totalRowCount, pageSize);
        ClearFields();
    }
    protected void btnLast_Click(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        // With no rows the count is 0, so page 0 is requested and UpdateStatus shows the empty
        // status.
        int pageCount = (totalRowCount - totalRowCount % pageSize) / pageSize;
        pageCount += (totalRowCount % pageSize) > 0 ? 1 : 0;

        selectedPageIndex.Value = pageCount.ToString();
        LoadNonEmployees(pageCount, pageSize);

        UpdateStatus(pageCount, totalRowCount, pageSize);
        ClearFields();
    }
    /// <summary>
    /// Applies a new page size from the dropdown and reloads the page typed in the go-to box,
    /// clamped to the new page count; a non-numeric box leaves everything unchanged.
    /// </summary>
    protected void cmbGoTo_SelectedIndexChanged(object sender, EventArgs e)
    {
        int pageToJump;
        if (!Int32.TryParse(txtGoToPage.Text, out pageToJump))
        {
            return;
        }

        selectedPageSize.Value = cmbGoTo.Text;
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        // Uses the total from the previous load; for example, 23 rows at 25 per page gives 1 page,
        // so a typed 3 becomes 1.
        int pageCount = (totalRowCount - totalRowCount % pageSize) / pageSize + (totalRowCount % pageSize > 0 ? 1 : 0);

        int pageIndex;
        if (pageToJump > pageCount)
        {
            pageToJump = pageCount;
            pageIndex = pageToJump;
        }
        else
        {
            pageIndex = pageToJump;
        }

        selectedPageIndex.Value = pageIndex.ToString();

        LoadNonEmployees(pageIndex, pageSize);

        txtGoToPage.Text = pageIndex.ToString();


        UpdateStatus(pageIndex, totalRowCount, pageSize);
        ClearFields();
    }
    /// <summary>
    /// Jumps to the typed page with the current size. Non-numbers and values below 1 restore the
    /// current index, and values past the end are clamped to the last page.
    /// </summary>
    protected void txtGoToPage_TextChanged(object sender, EventArgs e)
    {
        int pageSize = Convert.ToInt32(selectedPageSize.Value);

        int pageToGo;

        if (!Int32.TryParse(txtGoToPage.Text.Trim(), out pageToGo))
        {
            txtGoToPage.Text = selectedPageIndex.Value;
            return;
        }

        if (pageToGo < 1)
        {
            txtGoToPage.Text = selectedPageIndex.Value;
            return;
        }

        int pageCount = (totalRowCount - totalRowCount % pageSize) / pageSize + (totalRowCount % pageSize > 0 ? 1 : 0);
        int pageIndex;

        if (pageToGo > pageCount)
        {
            pageToGo = pageCount;
            pageIndex = pageCount;
        }
        else
        {
            pageIndex = pageToGo;
        }

        selectedPageIndex.Value = pageIndex.ToString();

        LoadNonEmployees(pageIndex, pageSize);

        UpdateStatus(pageIndex, totalRowCount, pageSize);
        ClearFields();
    }

    /// <summary>
    /// Writes "Showing start-end of total [Page x of y]" and sets the navigation buttons. For
    /// example, page 3, 23 rows and size 10 give start 21 and end 30, clipped to 23. With no rows
    /// everything is disabled and the go-to box shows 0.
    /// </summary>
    private void UpdateStatus(int currentPageIndex, int totalRowCount, int pageSize)
    {
        int recordStart = ((currentPageIndex - 1) * pageSize) + 1;
        int recordEnd = recordStart + pageSize - 1;

        recordEnd = recordEnd > totalRowCount ? totalRowCount : recordEnd;

        int pageCount = (totalRowCount - totalRowCount % pageSize) / pageSize;
        pageCount += (totalRowCount % pageSize) > 0 ? 1 : 0;

        if (totalRowCount > 0)
        {
            cmbGoTo.Enabled = true;
            txtGoToPage.Enabled = true;

            lblGridStatus.Text = string.Format("Showing {0}-{1} of {2} [Page {3} of {4}]",
                                recordStart,
                                recordEnd,
                                totalRowCount,
                                currentPageIndex,
                                pageCount);
        }
        else
        {
            lblGridStatus.Text = "Showing 0-0 of 0 [Page 0 of 0]";

            btnFirst.Enabled = false;
            btnPrevious.Enabled = false;
            btnNext.Enabled = false;
            btnLast.Enabled = false;

            cmbGoTo.Enabled = false;
            txtGoToPage.Enabled = false;
            txtGoToPage.Text = "0";
            return;
        }

        // First and previous are enabled only after page 1, and next and last only before the
        // final page; a single page disables all four.
        if (currentPageIndex == 1)
        {
            btnFirst.Enabled = false;
            btnPrevious.Enabled = false;
            if (currentPageIndex == pageCount)
            {
                btnNext.Enabled = false;
                btnLast.Enabled = false;
            }
            else
            {
                btnNext.Enabled = true;
                btnLast.Enabled = true;
            }
        }
        else
        {
            btnFirst.Enabled = true;
            btnPrevious.Enabled = true;
            if (currentPageIndex == pageCount)
            {
                btnNext.Enabled = false;
                btnLast.Enabled = false;
            }
            else
            {
                btnNext.Enabled = true;
                btnLast.Enabled = true;
            }
        }

        cmbGoTo.Text = pageSize.ToString();
        txtGoToPage.Text = currentPageIndex.ToString();
    }
    /// <summary>
    /// Hides the refresh button shown after a save or delete, resets paging and search boxes, and
    /// reloads page 1 with the default PAN settings reapplied.
    /// </summary>
    protected void btnRefresh_Click(object sender, EventArgs e)
    {
        btnRefresh.Visible = false;
        selectedPageSize.Value = "10";
        selectedPageIndex.Value = "1";

        txtSearchName.Text = string.Empty;
        txtSearchPAN.Text = string.Empty;
        txtSearchReferenceNo.Text = string.Empty;
        LoadNonEmployees(1, 10);

        UpdateStatus(1, totalRowCount, 10);

        txtSearchName.Focus();
        LoadDefaultSettings();
        EnableDisableSave();
        ClearMessage();
    }
}
