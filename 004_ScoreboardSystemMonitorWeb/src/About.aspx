<%@ Page Title="About" Language="C#" MasterPageFile="~/SiteMaster.master" AutoEventWireup="true" CodeBehind="About.aspx.cs" Inherits="Scoreboard.SystemMonitor.Web.About" %>
<asp:Content ID="BodyContent" runat="server" ContentPlaceHolderID="MainContent">
    <h2>About</h2>
    <p>The scoreboard computers send heartbeats to the monitor's web service. A client is Normal
       until 5 minutes pass without a heartbeat, then in Alarm, and Critical after 15 minutes;
       subscribed users are mailed about clients in Alarm or Critical.</p>
</asp:Content>
