<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.DocumentRecycle" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>回收站</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <ext:GridPanel ID="gpnlDocument" runat="server" Title="已删除的文档">
            <ext:Store ID="sreDocument" runat="server" IDProperty="OBJECT_ID" OnReadData="BindData" />
            <ext:Column DataIndex="OBJECT_NAME" Text="名称" />
            <ext:Column DataIndex="LAST_NAME" Text="扩展名" />
            <ext:Column DataIndex="MODIFY_DATE" Text="修改时间" />
            <ext:GridView ID="GridView1" runat="server" />
            <ext:PagingToolbar ID="PagingToolBar1" runat="server" />
        </ext:GridPanel>
        <button type="button" onclick="App.direct.Recovery();">恢复所选</button>
    </form>
</body>
</html>
