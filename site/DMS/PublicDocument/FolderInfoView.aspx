<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.FolderInfoView" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>文件夹信息</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <ext:Hidden ID="hdnDocumentID" runat="server" />
        <ext:FormPanel ID="fpnlFolder" runat="server" Title="文件夹信息">
            <ext:DisplayField ID="dpfObjectName" runat="server" FieldLabel="文件夹名称" />
            <ext:DisplayField ID="dpfRemark" runat="server" FieldLabel="备注" />
            <ext:DisplayField ID="dpfCreateUser" runat="server" FieldLabel="创建人" />
            <ext:DisplayField ID="dpfCreateDate" runat="server" FieldLabel="创建时间" />
            <ext:DisplayField ID="dpfModifyUser" runat="server" FieldLabel="修改人" />
            <ext:DisplayField ID="dpfModifyDate" runat="server" FieldLabel="修改时间" />
            <ext:Button ID="btnClose" runat="server" Text="关闭" Handler="window.close();" />
        </ext:FormPanel>
    </form>
</body>
</html>
