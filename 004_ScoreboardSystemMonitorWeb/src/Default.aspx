<%@ Page Title="Home" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="Default.aspx.cs" Inherits="Scoreboard.SystemMonitor.Web.Default" %>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>Welcome</h2>
    <p>See the <a href="DisplayComputerNetworkStatus.aspx">network status</a> of the scoreboard computers,
       or administer the <a href="AdminListPage.aspx">users</a> and the
       <a href="AdminAddressMappingList.aspx">address mappings</a> they are alerted about.</p>
</asp:Content>
