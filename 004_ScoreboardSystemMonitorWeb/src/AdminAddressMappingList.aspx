<%@ Page Title="Address Mappings" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="AdminAddressMappingList.aspx.cs" Inherits="Scoreboard.SystemMonitor.Web.AdminAddressMappingList" %>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>Address Mappings</h2>
    <p><a href="AdminAddressMappingEditPage.aspx">Add a mapping</a></p>
    <asp:GridView ID="GridViewControl" runat="server" AutoGenerateColumns="false" DataSourceID="GridViewDataSource"
        EmptyDataText="No address mappings.">
        <Columns>
            <asp:HyperLinkField Text="Edit" DataNavigateUrlFields="UserName,HostAddress,ClientAddress"
                DataNavigateUrlFormatString="~/AdminAddressMappingEditPage.aspx?UserName={0}&amp;HostAddress={1}&amp;ClientAddress={2}" />
            <asp:BoundField DataField="UserName" HeaderText="User" />
            <asp:BoundField DataField="HostAddress" HeaderText="Host" />
            <asp:BoundField DataField="ClientAddress" HeaderText="Client" />
            <asp:BoundField DataField="Notes" HeaderText="Notes" />
        </Columns>
    </asp:GridView>
    <asp:ObjectDataSource ID="GridViewDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        SelectMethod="GetStatusSubscriptionList" />
</asp:Content>
