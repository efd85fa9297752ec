<%@ Page Language="C#" MasterPageFile="~/MasterPage.master" AutoEventWireup="true" CodeFile="NonEmployee.aspx.cs" Inherits="Deductee_NonEmployee" Title="Deductee (Non Employee)" %>
<%@ MasterType VirtualPath="~/MasterPage.master" %>
<asp:Content ID="Content1" ContentPlaceHolderID="main" runat="server">
<script type="text/javascript">
    function Element(id) { return document.getElementById(id); }
    function ConfirmDuplicatePan() {
        if (confirm('Given PAN is already mentioned for some deductee(s).\nDo you want to save?')) __doPostBack('', 'SaveNonEmployee');
    }
    function ConfirmRefresh() {
        if (confirm('Do you want to refresh the list?')) Element('<%= btnRefresh.ClientID %>').click();
    }
    function SetCheckBoxes(disabled) {
        var ids = ['<%= chkForm26.ClientID %>', '<%= chkForm27.ClientID %>', '<%= chkForm27E.ClientID %>'];
        for (var i = 0; i < ids.length; i++) if (Element(ids[i])) Element(ids[i]).disabled = disabled;
    }
    function EnableCheckBoxes() { SetCheckBoxes(false); }
    function DisableCheckBoxes() { SetCheckBoxes(true); }
    function SetSearchPanelVisibility() {
        var open = Element('<%= hdnIsSearchActive.ClientID %>').value != '0';
        Element('<%= pnlSearch.ClientID %>').style.display = open ? '' : 'none';
        Element('<%= btnOpenSearch.ClientID %>').style.display = open ? 'none' : '';
    }
    function OpenSearch() {
        Element('<%= hdnIsSearchActive.ClientID %>').value = '1';
        SetSearchPanelVisibility();
    }
    function EnableDisableSave() {
        Element('<%= btnSave.ClientID %>').disabled = Element('<%= hdnDeducteeID.ClientID %>').value == '-1';
    }
    function OnDelete(message) { return confirm(message); }
</script>
<asp:UpdatePanel ID="nonEmployeeUpdatePanel" runat="server" OnLoad="nonEmployeeUpdatePanel_Load">
<ContentTemplate>
    <asp:HiddenField ID="hdnIsJK" runat="server" /><asp:HiddenField ID="hdnFinYear" runat="server" />
    <asp:HiddenField ID="hdnIsIB" runat="server" /><asp:HiddenField ID="hdnIsKB" runat="server" />
    <asp:HiddenField ID="hdnisSB" runat="server" Value="0" /><asp:HiddenField ID="hdnIsAB" runat="server" />
    <asp:HiddenField ID="hdnDefaultSettingsPAN" runat="server" /><asp:HiddenField ID="hdnConfirm" runat="server" />
    <asp:HiddenField ID="hdnDeducteeID" runat="server" Value="-1" /><asp:HiddenField ID="hdnEditcert" runat="server" Value="0" />
    <asp:HiddenField ID="hdnBankID" runat="server" /><asp:HiddenField ID="hdnNonEmployeeID" runat="server" />
    <asp:HiddenField ID="hdnVarifiedPan" runat="server" /><asp:HiddenField ID="hdnName" runat="server" />
    <asp:HiddenField ID="hdnIsSearchActive" runat="server" /><asp:HiddenField ID="hdnCertDetailID" runat="server" Value="-1" />
    <asp:HiddenField ID="hdnDefaultPan" runat="server" /><asp:HiddenField ID="hdnMaxPanReference" runat="server" />
    <asp:HiddenField ID="hdnPanReference" runat="server" /><asp:HiddenField ID="selectedPageSize" runat="server" />
    <asp:HiddenField ID="selectedPageIndex" runat="server" />

    <input type="button" id="btnOpenSearch" runat="server" value="Search" onclick="OpenSearch();" />
    <asp:Panel ID="pnlSearch" runat="server">
        <table>
            <tr>
                <td>Name</td><td><asp:TextBox ID="txtSearchName" runat="server" /></td>
                <td>PAN</td><td><asp:TextBox ID="txtSearchPAN" runat="server" MaxLength="10" /></td>
                <td id="tdlblSearchRefereneno" runat="server"><asp:Label ID="lblRefNoSearch" runat="server" Text="Reference No." /></td>
                <td id="tdtxtSearchRefereneno" runat="server"><asp:TextBox ID="txtSearchReferenceNo" runat="server" /></td>
                <td>
                    <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
                    <asp:Button ID="btnShowAll" runat="server" Text="Show All" OnClick="btnShowAll_Click" />
                    <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnClose_Click" />
                </td>
            </tr>
        </table>
    </asp:Panel>

    <asp:Panel ID="navPanel" runat="server" ScrollBars="Auto" Visible="false">
        <asp:Repeater ID="rptNonEmployee" runat="server" OnItemCommand="rptEmployee_ItemCommand" OnItemDataBound="rptNonEmployee_ItemDataBound">
            <HeaderTemplate>
                <table class="list">
                    <tr><th>Sr. No.</th><th>Name</th><th>PAN</th><th>State</th><th>Deductee Code</th>
                        <th id="headerReferenceNo" runat="server">Reference No.</th><th colspan="2"></th></tr>
            </HeaderTemplate>
            <ItemTemplate>
                <tr>
                    <td><%# Eval("SrNo") %></td>
                    <td><%# Eval("Name") %></td>
                    <td><%# Eval("PAN") %> <%# Eval("PANReference") %></td>
                    <td><%# Eval("StateName") %></td>
                    <td><%# Eval("DeducteeCode") %></td>
                    <td id="colReference" runat="server"><%# Eval("ReferenceNumber") %></td>
                    <td id="tdEdit" runat="server">
                        <asp:Label ID="lblIsDedUsedInCorr" runat="server" Visible="false" Text='<%# Eval("IsUsedInCorrection") %>' />
                        <asp:LinkButton ID="hlnkEdit" runat="server" Text="Edit" CommandName="LoadData" CommandArgument='<%# Eval("DeducteeID") %>' />
                    </td>
                    <td id="tdDelete" runat="server">
                        <asp:LinkButton ID="hlnkDelete" runat="server" Text="Delete" CommandName="DeleteData" CommandArgument='<%# Eval("DeducteeID") %>' />
                    </td>
                </tr>
            </ItemTemplate>
            <FooterTemplate></table></FooterTemplate>
        </asp:Repeater>
    </asp:Panel>
    <asp:Label ID="lblGridStatus" runat="server" />
    <table id="tblPagination" runat="server" style="display: none">
        <tr>
            <td>
                <asp:Button ID="btnFirst" runat="server" Text="First" OnClick="btnFirst_Click" />
                <asp:Button ID="btnPrevious" runat="server" Text="Previous" OnClick="btnPrevious_Click" />
                <asp:Button ID="btnNext" runat="server" Text="Next" OnClick="btnNext_Click" />
                <asp:Button ID="btnLast" runat="server" Text="Last" OnClick="btnLast_Click" />
                Page size
                <asp:DropDownList ID="cmbGoTo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbGoTo_SelectedIndexChanged">
                    <asp:ListItem>10</asp:ListItem><asp:ListItem>20</asp:ListItem><asp:ListItem>50</asp:ListItem><asp:ListItem>100</asp:ListItem>
                </asp:DropDownList>
                Go to page <asp:TextBox ID="txtGoToPage" runat="server" Width="40" AutoPostBack="true" OnTextChanged="txtGoToPage_TextChanged" />
            </td>
        </tr>
    </table>
    <asp:Button ID="btnRefresh" runat="server" Text="Refresh" Visible="false" OnClick="btnRefresh_Click" />
    <hr />

    <table>
        <tr>
            <td>Serial No.</td><td><asp:TextBox ID="txtNonEmployeeID" runat="server" ReadOnly="true" /></td>
            <td><asp:LinkButton ID="lnkPurchaseOrder" runat="server" Text="Purchase Order" OnClick="lnkPurchaseOrder_Click" /></td>
        </tr>
        <tr>
            <td>Name</td>
            <td colspan="3"><asp:DropDownList ID="cmbSalutation" runat="server" /> <asp:TextBox ID="txtNonEmployeeName" runat="server" MaxLength="75" Width="300" /></td>
        </tr>
        <tr><td>Address</td><td><asp:TextBox ID="txtAddress1" runat="server" /></td><td><asp:TextBox ID="txtAddress2" runat="server" /></td></tr>
        <tr><td></td><td><asp:TextBox ID="txtAddress3" runat="server" /></td><td><asp:TextBox ID="txtAddress4" runat="server" /></td></tr>
        <tr><td>City</td><td><asp:TextBox ID="txtCity" runat="server" /></td><td>State</td><td><asp:DropDownList ID="cmbState" runat="server" /></td></tr>
        <tr><td>PIN Code</td><td><asp:TextBox ID="txtPinCode" runat="server" MaxLength="6" /></td><td>Phone</td><td><asp:TextBox ID="txtPhoneNumber" runat="server" /></td></tr>
        <tr><td>E-mail</td><td><asp:TextBox ID="txtEmailAddress" runat="server" /></td></tr>
        <tr>
            <td>PAN</td>
            <td>
                <asp:DropDownList ID="ddlPan" runat="server">
                    <asp:ListItem>PAN</asp:ListItem><asp:ListItem>PANAPPLIED</asp:ListItem><asp:ListItem>PANINVALID</asp:ListItem><asp:ListItem>PANNOTAVBL</asp:ListItem>
                </asp:DropDownList>
                <asp:TextBox ID="txtPanReference" runat="server" MaxLength="10" />
            </td>
            <td><asp:Button ID="btnPANStatus" runat="server" Text="PAN Status" OnClick="btnPANStatus_Click" /></td>
            <td><asp:TextBox ID="txtPANStatus" runat="server" ReadOnly="true" Width="300" /></td>
        </tr>
        <tr>
            <td>Deductee Code</td>
            <td>
                <asp:DropDownList ID="cmbNonemployeeCode" runat="server">
                    <asp:ListItem Value="1">Companies</asp:ListItem><asp:ListItem Value="2">Non-Companies</asp:ListItem>
                </asp:DropDownList>
            </td>
            <td colspan="2">
                <asp:CheckBox ID="chkForm26" runat="server" Text="Form 26" /> <asp:CheckBox ID="chkForm27" runat="server" Text="Form 27" />
                <asp:CheckBox ID="chkForm27E" runat="server" Text="Form 27E" /> <asp:CheckBox ID="chkIsTransporter" runat="server" Text="Transporter" />
            </td>
        </tr>
    </table>
    <table id="tblEnableReference" runat="server">
        <tr><td><asp:Label ID="lblReferenceNo" runat="server" Text="Reference No." /></td><td><asp:TextBox ID="txtReferenceNo" runat="server" /></td></tr>
    </table>

    <table id="AdditionalField" runat="server">
        <tr id="BankDetails" runat="server">
            <td>
                <table>
                    <tr id="trBank" runat="server">
                        <td>Bank</td><td><asp:TextBox ID="txtBankName" runat="server" /></td>
                        <td>Branch</td><td><asp:TextBox ID="txtBranchName" runat="server" /></td>
                        <td>Account No.</td><td><asp:TextBox ID="txtBAN" runat="server" /></td>
                        <td>IFSC</td><td><asp:TextBox ID="txtIFSCCode" runat="server" MaxLength="11" /></td>
                    </tr>
                    <tr id="trStatus" runat="server">
                        <td>Status</td><td><asp:DropDownList ID="drpStatus" runat="server"><asp:ListItem Value="-1">Select</asp:ListItem></asp:DropDownList></td>
                        <td>Service Tax No.</td><td><asp:TextBox ID="txtSTRegNo" runat="server" /></td>
                        <td>GSTIN</td><td><asp:TextBox ID="txtGSTIN" runat="server" MaxLength="15" /></td>
                    </tr>
                    <tr id="trMakeTDS" runat="server"><td colspan="4"><asp:CheckBox ID="chkMakeTDS" runat="server" Text="Make TDS from first payment" /></td></tr>
                    <tr id="trFAX" runat="server">
                        <td>FAX</td><td><asp:TextBox ID="txtFAX" runat="server" /></td>
                        <td>Mobile</td><td><asp:TextBox ID="txtMobileNo" runat="server" /></td>
                    </tr>
                    <tr id="trContactPerson" runat="server"><td>Contact Person</td><td><asp:TextBox ID="txtContactName" runat="server" /></td></tr>
                    <tr id="trContactDesignation" runat="server"><td>Designation</td><td><asp:TextBox ID="txtPersonDesgn" runat="server" /></td></tr>
                    <tr id="trCons" runat="server">
                        <td>Tax Rate</td><td><asp:TextBox ID="txtTaxrate" runat="server" /></td>
                        <td>Tax Rate Limit</td><td><asp:TextBox ID="txtTaxrateLimit" runat="server" /></td>
                    </tr>
                </table>
            </td>
        </tr>
        <tr id="trhr" runat="server"><td><hr /></td></tr>
        <tr id="trEntry" runat="server">
            <td>Entry Branch <asp:Label ID="lblEntryBranch" runat="server" /> Entry Date <asp:Label ID="lblEntryDate" runat="server" /></td>
        </tr>
        <tr id="rowCertDetails" runat="server">
            <td>
                Section <asp:DropDownList ID="ddlSection" runat="server" />
                Certificate No. <asp:TextBox ID="txtCertNo" runat="server" />
                Limit <asp:TextBox ID="txtCertLimit" runat="server" Width="80" />
                TDS Rate <asp:TextBox ID="txtTDSRate" runat="server" Width="40" />
                Valid From <asp:TextBox ID="txtValidFrom" runat="server" Width="80" />
                Valid To <asp:TextBox ID="txtValidTo" runat="server" Width="80" />
                <asp:Button ID="btnAdd" runat="server" Text="Add" OnClick="btnAdd_Click" />
                <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" />
                <asp:Button ID="btnClearData" runat="server" Text="Clear" OnClick="btnClearData_Click" />
                <br />
                <asp:ListBox ID="lstDetails" runat="server" Rows="4" AutoPostBack="true" OnSelectedIndexChanged="lstDetails_SelectedIndexChanged" />
            </td>
        </tr>
    </table>

    <asp:Button ID="btnNew" runat="server" Text="New" OnClick="btnNew_Click" />
    <asp:Button ID="btnSave" runat="server" Text="Save" OnClick="btnSave_Click" />
</ContentTemplate>
</asp:UpdatePanel>
</asp:Content>
