<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.FolderInfoEdit" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>编辑文件夹</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <ext:Hidden ID="hdnDocumentID" runat="server" />
        <ext:FormPanel ID="fpnlFolder" runat="server" Title="编辑文件夹">
            <ext:TextField ID="tfdObjectName" runat="server" FieldLabel="文件夹名称" />
            <ext:TextField ID="tfdRemark" runat="server" FieldLabel="备注" />
            <ext:Button ID="btnSave" runat="server" Text="保存" OnDirectClick="Save" />
            <ext:Button ID="btnClose" runat="server" Text="关闭" Handler="window.close();" />
        </ext:FormPanel>
    </form>
</body>
</html>
