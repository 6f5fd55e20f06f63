<%@ Page Language="C#" AutoEventWireup="true" Inherits="ValvoLio.WebApplication.AppStatus.Status" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <title>ValvoLio status</title>
</head>
<body>
<form id="form1" runat="server">
    <telerik:RadScriptManager ID="RadScriptManager1" runat="server" />
    <telerik:RadGrid ID="gridMailBoxes" runat="server" OnNeedDataSource="gridMailBoxes_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Key" HeaderText="Mailboxes" />
                <telerik:GridBoundColumn DataField="Value" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadGrid ID="gridMessages" runat="server" OnNeedDataSource="gridMessages_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Key" HeaderText="Messages" />
                <telerik:GridBoundColumn DataField="Value" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadChart ID="chartMsg" runat="server" Width="150" Height="150">
        <Series>
            <telerik:ChartSeries Type="Pie" />
        </Series>
    </telerik:RadChart>
    <telerik:RadGrid ID="gridAttachments" runat="server" OnNeedDataSource="gridAttachments_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Key" HeaderText="Attachments" />
                <telerik:GridBoundColumn DataField="Value" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadChart ID="chartAtt" runat="server" Width="150" Height="150">
        <Series>
            <telerik:ChartSeries Type="Pie" />
        </Series>
    </telerik:RadChart>
    <asp:UpdatePanel ID="UpdatePanel1" runat="server">
        <ContentTemplate>
        <telerik:RadGrid ID="gridLicense" runat="server" EnableViewState="false" OnNeedDataSource="gridLicense_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="Key" HeaderText="License" />
                    <telerik:GridBoundColumn DataField="Value" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        <telerik:RadGrid ID="gridProduct" runat="server" EnableViewState="false" OnNeedDataSource="gridProduct_NeedDataSource">
            <MasterTableView>
                <Columns>
                    <telerik:GridBoundColumn DataField="Key" HeaderText="Product" />
                    <telerik:GridBoundColumn DataField="Value" />
                </Columns>
            </MasterTableView>
        </telerik:RadGrid>
        </ContentTemplate>
    </asp:UpdatePanel>
    <telerik:RadGrid ID="gridValvoLioServices" runat="server" OnNeedDataSource="gridValvoLioServices_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Key" HeaderText="Services" />
                <telerik:GridBoundColumn DataField="Value" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadGrid ID="gridFullTextIndex" runat="server" OnNeedDataSource="gridFullTextIndex_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Key" HeaderText="Full-text index" />
                <telerik:GridBoundColumn DataField="Value" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadGrid ID="gridDatabase" runat="server" OnNeedDataSource="gridDatabase_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Key" HeaderText="Database" />
                <telerik:GridBoundColumn DataField="Value" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <telerik:RadGrid ID="gridMsgList" runat="server" OnNeedDataSource="gridMsgList_NeedDataSource">
        <MasterTableView>
            <Columns>
                <telerik:GridBoundColumn DataField="Owner" HeaderText="Mailbox" HtmlEncode="true" />
                <telerik:GridBoundColumn DataField="Account" HeaderText="Account" HtmlEncode="true" />
                <telerik:GridBoundColumn DataField="MessageCount" HeaderText="Messages" />
                <telerik:GridBoundColumn DataField="IndexedMessageCountRatioTextual" HeaderText="Indexed" />
            </Columns>
        </MasterTableView>
    </telerik:RadGrid>
    <%-- The licence grids (without view state, so bound on every request) fill on a postback addressed
         to gridLicense, once the page has loaded. --%>
    <% if (!IsPostBack) { %>
    <script type="text/javascript">window.onload = function () { __doPostBack('<%= gridLicense.UniqueID %>', ''); };</script>
    <% } %>
</form>
</body>
</html>
