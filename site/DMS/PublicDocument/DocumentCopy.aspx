<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.DocumentCopy" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>复制文档</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <ext:Hidden ID="hidDocumentID" runat="server" />
        <ext:Hidden ID="hidTargetDocumentID" runat="server" />
        <ext:TreePanel ID="treeNodeTree" runat="server" Title="选择目标文件夹" ItemClick="Ext.setValue('hidTargetDocumentID', node.id);" />
        <ext:Button ID="btnSave" runat="server" Text="复制" OnDirectClick="Save" ExtraParams="{targetFolder: Ext.val('hidTargetDocumentID')}" />
        <ext:Button ID="btnClose" runat="server" Text="关闭" Handler="window.close();" />
    </form>
</body>
</html>
