<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.DocumentQuery" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>文档查询</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <ext:FormPanel ID="fpnlFilter" runat="server" Title="查询条件">
            <ext:TextField ID="tfdFileName" runat="server" Name="OBJECT_NAME" FieldLabel="文件名" />
            <ext:TextField ID="tfdTopic" runat="server" Name="TOPIC_NAME" FieldLabel="主题" />
            <ext:TextField ID="tfdSummary" runat="server" Name="SUMMARY" FieldLabel="摘要" />
            <ext:TextField ID="tfdLastName" runat="server" Name="LAST_NAME" FieldLabel="扩展名" />
            <ext:TextField ID="tfdCreateUser" runat="server" Name="CREATE_USER" FieldLabel="创建人" />
            <button type="button" onclick="App.direct.GetResultByFilter();">查询</button>
            <button type="button" onclick="Ext.show('Detail');">更多条件</button>
        </ext:FormPanel>
        <ext:GridPanel ID="gpnlDocument" runat="server" Title="查询结果">
            <ext:Store ID="sreDocument" runat="server" IDProperty="OBJECT_ID" />
            <ext:Column DataIndex="OBJECT_NAME" Text="文件名" />
            <ext:Column DataIndex="LAST_NAME" Text="扩展名" />
            <ext:Column DataIndex="TOPIC_NAME" Text="主题" />
            <ext:Column DataIndex="SUMMARY" Text="摘要" />
            <ext:Column DataIndex="CREATE_USER" Text="创建人" />
            <ext:Column DataIndex="CREATE_DATE" Text="创建时间" />
            <ext:GridView ID="GridView1" runat="server" />
            <ext:PagingToolbar ID="PagingToolBar1" runat="server" />
        </ext:GridPanel>
        <ext:Window ID="Detail" runat="server" Title="更多条件" Hidden="true">
            <ext:FormPanel ID="fpnlDetail" runat="server">
                <ext:TextField ID="A1" runat="server" FieldLabel="A1" />
                <ext:TextField ID="A2" runat="server" FieldLabel="A2" />
                <ext:TextField ID="A3" runat="server" FieldLabel="A3" />
                <ext:TextField ID="A4" runat="server" FieldLabel="A4" />
                <ext:TextField ID="A5" runat="server" FieldLabel="A5" />
                <ext:TextField ID="A6" runat="server" FieldLabel="A6" />
                <ext:TextField ID="A7" runat="server" FieldLabel="A7" />
                <ext:TextField ID="A8" runat="server" FieldLabel="A8" />
                <ext:TextField ID="A9" runat="server" FieldLabel="A9" />
                <ext:TextField ID="A10" runat="server" FieldLabel="A10" />
                <ext:TextField ID="A11" runat="server" FieldLabel="A11" />
                <ext:TextField ID="A12" runat="server" FieldLabel="A12" />
                <ext:TextField ID="A13" runat="server" FieldLabel="A13" />
                <ext:TextField ID="A14" runat="server" FieldLabel="A14" />
                <ext:TextField ID="A15" runat="server" FieldLabel="A15" />
                <ext:TextField ID="A16" runat="server" FieldLabel="A16" />
                <ext:TextField ID="A17" runat="server" FieldLabel="A17" />
                <ext:TextField ID="B1" runat="server" FieldLabel="B1" />
                <ext:TextField ID="B2" runat="server" FieldLabel="B2" />
                <ext:TextField ID="B3" runat="server" FieldLabel="B3" />
                <ext:TextField ID="B4" runat="server" FieldLabel="B4" />
                <ext:TextField ID="B5" runat="server" FieldLabel="B5" />
                <ext:TextField ID="B6" runat="server" FieldLabel="B6" />
                <ext:TextField ID="B7" runat="server" FieldLabel="B7" />
                <ext:TextField ID="B8" runat="server" FieldLabel="B8" />
                <ext:TextField ID="B9" runat="server" FieldLabel="B9" />
                <ext:TextField ID="B10" runat="server" FieldLabel="B10" />
                <ext:TextField ID="B11" runat="server" FieldLabel="B11" />
                <ext:TextField ID="C1" runat="server" FieldLabel="C1" />
                <ext:TextField ID="C2" runat="server" FieldLabel="C2" />
                <ext:TextField ID="C3" runat="server" FieldLabel="C3" />
                <ext:TextField ID="C4" runat="server" FieldLabel="C4" />
                <ext:TextField ID="C5" runat="server" FieldLabel="C5" />
                <ext:TextField ID="C6" runat="server" FieldLabel="C6" />
                <ext:TextField ID="C7" runat="server" FieldLabel="C7" />
            </ext:FormPanel>
            <button type="button" onclick="Ext.hide('Detail', true); App.direct.GetResultByFilter();">查询</button>
        </ext:Window>
    </form>
</body>
</html>
