<%@ Page Title="Network Status" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="DisplayComputerNetworkStatus.aspx.cs" Inherits="Scoreboard.SystemMonitor.Web.DisplayComputerNetworkStatus" %>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>Network Status</h2>
    <p>Host: <asp:DropDownList ID="FilterDropDown" runat="server" AutoPostBack="true" DataSourceID="DropDownDataSource" />
       <asp:Label ID="RefreshLabel" runat="server" /></p>
    <asp:GridView ID="GridViewControl" runat="server" AutoGenerateColumns="false" DataSourceID="GridViewDataSource"
        OnRowDataBound="GridViewControl_RowDataBound" EmptyDataText="No clients are mapped to this host.">
        <Columns>
            <asp:BoundField DataField="UserName" HeaderText="User" />
            <asp:BoundField DataField="HostAddress" HeaderText="Host" />
            <asp:BoundField DataField="ClientAddress" HeaderText="Client" />
            <asp:BoundField DataField="Notes" HeaderText="Notes" />
            <asp:BoundField DataField="TimeElapsed" HeaderText="Minutes Since Heartbeat" />
            <asp:BoundField DataField="Status" HeaderText="Status" />
        </Columns>
    </asp:GridView>
    <asp:ObjectDataSource ID="GridViewDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        SelectMethod="GetNetworkStatusTable">
        <SelectParameters>
            <asp:ControlParameter Name="hostAddress" ControlID="FilterDropDown" PropertyName="SelectedValue" Type="String" />
        </SelectParameters>
    </asp:ObjectDataSource>
    <asp:ObjectDataSource ID="DropDownDataSource" runat="server" TypeName="Scoreboard.SystemMonitor.Data.DataAccessUtility"
        SelectMethod="GetHostAddressList" />
</asp:Content>
