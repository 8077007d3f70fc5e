<%@ Page Title="Address Mapping" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="AdminAddressMappingEditPage.aspx.cs" Inherits="Scoreboard.SystemMonitor.Web.AdminAddressMappingEditPage" %>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>Address Mapping</h2>
    <asp:DetailsView ID="DetailsViewControl" runat="server" AutoGenerateRows="false" DataSourceID="DetailsViewDataSource"
        DataKeyNames="UserName,HostAddress,ClientAddress" EmptyDataText="No such address mapping."
        OnItemInserted="DetailsViewControl_ItemInserted" OnItemDeleted="DetailsViewControl_ItemDeleted"
        OnItemUpdated="DetailsViewControl_ItemUpdated" OnItemCommand="DetailsViewControl_ItemCommand"
        OnItemDeleting="DetailsViewControl_ItemDeleting" OnItemUpdating="DetailsViewControl_ItemUpdating">
        <Fields>
            <asp:TemplateField HeaderText="User">
                <ItemTemplate><%# Eval("UserName") %></ItemTemplate>
                <InsertItemTemplate>
                    <asp:DropDownList ID="UserDropDownList" runat="server" DataSourceID="UserDropDownListDataSource"
                        DataTextField="UserName" DataValueField="UserName" SelectedValue='<%# Bind("UserName") %>' />
                </InsertItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="Host">
                <ItemTemplate><%# Eval("HostAddress") %></ItemTemplate>
                <InsertItemTemplate>
                    <asp:DropDownList ID="HostDropDownList" runat="server" DataSourceID="HostDropDownListDataSource"
                        SelectedValue='<%# Bind("HostAddress") %>' />
                </InsertItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="ClientAddress" HeaderText="Client" ReadOnly="true" />
            <asp:BoundField DataField="Notes" HeaderText="Notes" />
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" ShowInsertButton="true" />
        </Fields>
    </asp:DetailsView>
    <p><a href="AdminAddressMappingList.aspx">Back to the list</a></p>
    <asp:ObjectDataSource ID="DetailsViewDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        DataObjectTypeName="Scoreboard.SystemMonitor.Data.SystemStatusSubscription" SelectMethod="GetStatusSubscriptionList"
        InsertMethod="SaveStatusSubscription" UpdateMethod="SaveStatusSubscription" DeleteMethod="DeleteStatusSubscription">
        <SelectParameters>
            <asp:QueryStringParameter Name="userName" QueryStringField="UserName" Type="String" />
            <asp:QueryStringParameter Name="hostAddress" QueryStringField="HostAddress" Type="String" />
            <asp:QueryStringParameter Name="clientAddress" QueryStringField="ClientAddress" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="UserDropDownListDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        SelectMethod="GetSystemUserList" OnSelecting="DropDownListDataSource_Selecting" />
    <asp:ObjectDataSource ID="HostDropDownListDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        SelectMethod="GetHostAddressList" OnSelecting="DropDownListDataSource_Selecting" />
</asp:Content>
