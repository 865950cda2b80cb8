<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.FolderAdd" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>新建文件夹</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <ext:Hidden ID="hidParentID" runat="server" />
        <ext:FormPanel ID="fpnlFolder" runat="server" Title="新建文件夹">
            <ext:TextField ID="tfdObjectName" runat="server" FieldLabel="文件夹名称" />
            <ext:TextField ID="tfdRemark" runat="server" FieldLabel="备注" />
            <ext:Checkbox ID="cbxIsInherit" runat="server" FieldLabel="继承权限" BoxLabel="继承上级文件夹的权限" Checked="true" />
            <ext:Button ID="btnSave" runat="server" Text="保存" OnDirectClick="Save"
                Handler="if (!Ext.val('tfdObjectName').trim()) { Ext.msg('提示', '文件夹名称不能为空！'); return; }" />
            <ext:Button ID="btnClose" runat="server" Text="关闭" Handler="window.close();" />
        </ext:FormPanel>
    </form>
</body>
</html>
