<%@ Page Title="Users" Language="C#" MasterPageFile="~/SiteMaster.master" Inherits="System.Web.UI.Page" %>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>Users</h2>
    <p><a href="AdminEditPage.aspx">Add a user</a></p>
    <asp:GridView ID="GridViewControl" runat="server" AutoGenerateColumns="false" DataSourceID="GridViewDataSource"
        EmptyDataText="No users.">
        <Columns>
            <asp:HyperLinkField Text="Edit" DataNavigateUrlFields="UserName" DataNavigateUrlFormatString="~/AdminEditPage.aspx?UserName={0}" />
            <asp:BoundField DataField="UserName" HeaderText="User" />
            <asp:BoundField DataField="FirstName" HeaderText="First Name" />
            <asp:BoundField DataField="LastName" HeaderText="Last Name" />
            <asp:BoundField DataField="Email" HeaderText="Email" />
        </Columns>
    </asp:GridView>
    <asp:ObjectDataSource ID="GridViewDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        SelectMethod="GetSystemUserList" />
</asp:Content>
