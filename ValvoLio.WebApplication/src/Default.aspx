<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication._Default" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ValvoLio</title>
    <link href="css/default.css" rel="stylesheet" type="text/css" />
</head>
<body>
<form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadFormDecorator ID="RadFormDecorator1" runat="server" />
    <telerik:RadAjaxManager ID="RadAjaxManager1" runat="server" />
    <div>
        <asp:Image ID="imgLogo" runat="server" Visible="false" />
        <telerik:RadComboBox ID="ddSelectLang" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddSelectLang_SelectedIndexChanged">
            <Items>
                <telerik:RadComboBoxItem Text="English" Value="en-US" />
            </Items>
        </telerik:RadComboBox>
    </div>
    <div>
        <asp:Label ID="lbSearchIn" runat="server" />
        <telerik:RadComboBox ID="ddSearchIn" runat="server" DataTextField="LoginDisplayName" />
    </div>
    <telerik:RadTabStrip ID="RadTabStrip2" runat="server" MultiPageID="RadMultiPage1" OnTabClick="RadTabStrip2_TabClick">
        <Tabs>
            <telerik:RadTab Text="Messages" />
            <telerik:RadTab Text="Attachments" />
        </Tabs>
    </telerik:RadTabStrip>
    <asp:Panel ID="Panel1" runat="server">
        <table>
            <tr>
                <td><asp:Label ID="lbSearchText_msg" runat="server" /></td>
                <td><telerik:RadTextBox ID="txtSearchText_msg" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lbIn" runat="server" /><asp:Label ID="lbExt" runat="server" /></td>
                <td>
                    <telerik:RadComboBox ID="ddIn" runat="server">
                        <Items>
                            <telerik:RadComboBoxItem Text="Subject and body" />
                            <telerik:RadComboBoxItem Text="Subject" />
                            <telerik:RadComboBoxItem Text="Body" />
                        </Items>
                    </telerik:RadComboBox>
                    <telerik:RadTextBox ID="txtExt" runat="server" />
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lbTo_msg" runat="server" /></td>
                <td><telerik:RadTextBox ID="txtTo_msg" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lbFrom_msg" runat="server" /></td>
                <td><telerik:RadTextBox ID="txtFrom_msg" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:CheckBox ID="chkSentAfter_msg" runat="server" /></td>
                <td><telerik:RadDatePicker ID="dtSentAfter" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:CheckBox ID="chkSentBefore_msg" runat="server" /></td>
                <td><telerik:RadDatePicker ID="dtSentBefore" runat="server" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lbPeriodFrom_msg" runat="server" /></td>
                <td>
                    <telerik:RadComboBox ID="ddPeriodFrom" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddPeriodFrom_SelectedIndexChanged">
                        <Items>
                            <telerik:RadComboBoxItem Text="Any time" />
                            <telerik:RadComboBoxItem Text="Today" />
                            <telerik:RadComboBoxItem Text="Since yesterday" />
                            <telerik:RadComboBoxItem Text="Last 2 days" />
                            <telerik:RadComboBoxItem Text="Last 3 days" />
                            <telerik:RadComboBoxItem Text="Last week" />
                            <telerik:RadComboBoxItem Text="Last month" />
                            <telerik:RadComboBoxItem Text="Last quarter" />
                            <telerik:RadComboBoxItem Text="Last half year" />
                            <telerik:RadComboBoxItem Text="Last year" />
                        </Items>
                    </telerik:RadComboBox>
                </td>
            </tr>
            <tr>
                <td><asp:Label ID="lbSort" runat="server" /></td>
                <td>
                    <telerik:RadComboBox ID="ddSort" runat="server">
                        <Items>
                            <telerik:RadComboBoxItem Text="Newest first" />
                            <telerik:RadComboBoxItem Text="Oldest first" />
                        </Items>
                    </telerik:RadComboBox>
                </td>
            </tr>
        </table>
        <asp:Button ID="btnSearch_msg" runat="server" OnClick="btnSearch_msg_Click" />
        <asp:Button ID="btnClear_msg" runat="server" OnClick="btnClear_msg_Click" />
    </asp:Panel>
    <asp:Label ID="lbErrorMessage" runat="server" Visible="false" CssClass="error" />
    <telerik:RadMultiPage ID="RadMultiPage1" runat="server">
        <telerik:RadPageView ID="pageSearchMessages" runat="server">
            <telerik:RadGrid ID="gridMsg" runat="server" AllowPaging="true" AllowCustomPaging="true"
                OnNeedDataSource="gridMsg_NeedDataSource" OnPageIndexChanged="gridMsg_PageIndexChanged">
                <MasterTableView>
                    <Columns>
                        <telerik:GridImageColumn UniqueName="Importance" DataImageUrlFields="ImportanceImageUrl" />
                        <telerik:GridImageColumn UniqueName="MessageType" DataImageUrlFields="MessageTypeImageUrl" />
                        <telerik:GridImageColumn UniqueName="HasAttachments" DataImageUrlFields="HasAttachmentImageUrl" />
                        <telerik:GridBoundColumn UniqueName="From" DataField="From" />
                        <telerik:GridHyperLinkColumn UniqueName="Subject" DataTextField="SubjectLimited" DataNavigateUrlFields="ShortTermIdentifierAsString"
                            DataNavigateUrlFormatString="Preview.aspx?uid={0}" Target="_blank" />
                        <telerik:GridBoundColumn UniqueName="DateSent" DataField="DateSent" DataFormatString="{0:g}" />
                        <telerik:GridBoundColumn UniqueName="Size" DataField="SizeAsString" />
                        <telerik:GridBoundColumn UniqueName="FolderPath" DataField="FolderPath" />
                    </Columns>
                </MasterTableView>
            </telerik:RadGrid>
        </telerik:RadPageView>
        <telerik:RadPageView ID="pageSearchAttachments" runat="server">
            <telerik:RadGrid ID="gridAtt" runat="server" AllowPaging="true" AllowCustomPaging="true"
                OnNeedDataSource="gridAtt_NeedDataSource" OnPageIndexChanged="gridAtt_PageIndexChanged" OnDetailTableDataBind="gridAtt_DetailTableDataBind">
                <MasterTableView DataKeyNames="ShortTermIdentifierAsString">
                    <Columns>
                        <telerik:GridImageColumn UniqueName="Type" DataImageUrlFields="ImageUrl" />
                        <telerik:GridHyperLinkColumn UniqueName="DisplayName" DataTextField="DisplayName" DataNavigateUrlFields="ShortTermIdentifierAsString"
                            DataNavigateUrlFormatString="javascript:__doPostBack('gridAtt','{0}')" />
                        <telerik:GridBoundColumn UniqueName="DateSent" DataField="DateSent" DataFormatString="{0:g}" />
                        <telerik:GridBoundColumn UniqueName="Size" DataField="SizeAsString" />
                    </Columns>
                    <DetailTables>
                        <telerik:GridTableView />
                    </DetailTables>
                </MasterTableView>
            </telerik:RadGrid>
        </telerik:RadPageView>
    </telerik:RadMultiPage>
    <input id="HiddenPopupButton" type="button" runat="server" class="hidden" />
    <asp:Panel ID="msgLicenseExpired" runat="server" CssClass="popup" style="display:none">
        <asp:Label ID="lbLicenseExpired" runat="server" />
        <input type="button" value="OK" onclick="this.parentNode.style.display='none'" />
    </asp:Panel>
    <ajaxToolkit:ModalPopupExtender ID="ModalPopupExtender1" runat="server" TargetControlID="HiddenPopupButton" PopupControlID="msgLicenseExpired" />
</form>
</body>
</html>
