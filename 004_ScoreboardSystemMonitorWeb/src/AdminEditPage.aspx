<%@ Page Title="User" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="AdminEditPage.aspx.cs" Inherits="Scoreboard.SystemMonitor.Web.AdminEditPage" %>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>User</h2>
    <asp:DetailsView ID="DetailsViewControl" runat="server" AutoGenerateRows="false" DataSourceID="DetailsViewDataSource"
        DataKeyNames="UserName" EmptyDataText="No such user."
        OnItemInserted="DetailsViewControl_ItemInserted" OnItemDeleted="DetailsViewControl_ItemDeleted"
        OnItemUpdated="DetailsViewControl_ItemUpdated" OnItemCommand="DetailsViewControl_ItemCommand">
        <Fields>
            <asp:BoundField DataField="UserName" HeaderText="User" ReadOnly="true" />
            <asp:BoundField DataField="FirstName" HeaderText="First Name" />
            <asp:BoundField DataField="LastName" HeaderText="Last Name" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
            <asp:CommandField ShowEditButton="true" ShowDeleteButton="true" ShowInsertButton="true" />
        </Fields>
    </asp:DetailsView>
    <asp:ObjectDataSource ID="DetailsViewDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        DataObjectTypeName="Scoreboard.SystemMonitor.Data.SystemUser" SelectMethod="GetSystemUserList"
        InsertMethod="SaveSystemUser" UpdateMethod="SaveSystemUser" DeleteMethod="DeleteSystemUser">
        <SelectParameters>
            <asp:QueryStringParameter Name="userName" QueryStringField="UserName" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
</asp:Content>
