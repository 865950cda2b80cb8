<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.ArchivesTerm" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>档案</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <ext:Hidden ID="hidObjectID" runat="server" />
        <ext:FormPanel ID="fpnl" runat="server" Title="档案">
            <ext:ComboBox ID="cbxTypeid" runat="server" FieldLabel="类型">
                <ext:ListItem Text="图纸" Value="1" />
                <ext:ListItem Text="工艺文件" Value="2" />
                <ext:ListItem Text="其他" Value="3" />
            </ext:ComboBox>
            <ext:TextField ID="txtVersion" runat="server" FieldLabel="版本" />
            <ext:ComboBox ID="cbxIsDefault" runat="server" FieldLabel="是否默认">
                <ext:ListItem Text="是" Value="1" />
                <ext:ListItem Text="否" Value="0" />
            </ext:ComboBox>
            <ext:Button ID="btnSave" runat="server" Text="下一步" Handler="location.href = 'ArchivesUpload.aspx?objectId=' + encodeURIComponent(Ext.val('hidObjectID')) + '&version=' + encodeURIComponent(Ext.val('txtVersion')) + '&isDefault=' + Ext.val('cbxIsDefault') + '&typeid=' + Ext.val('cbxTypeid');" />
            <ext:Button ID="btnCancle" runat="server" Text="取消" Handler="window.close();" />
        </ext:FormPanel>
    </form>
</body>
</html>
