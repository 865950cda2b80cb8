<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.PublicDocument.FileUpload" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>上传文件</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="ResourceManager1" runat="server" />
        <ext:Hidden ID="hidParentID" runat="server" />
        <ext:TabPanel ID="tab" runat="server">
          <ext:FormPanel ID="fpnlFolder" runat="server" Title="上传文件">
            <ext:TextField ID="tfdTopicName" runat="server" FieldLabel="主题" />
            <ext:TextArea ID="taSummary" runat="server" FieldLabel="摘要" />
            <ext:TextField ID="tfdRemark" runat="server" FieldLabel="备注" />
            <ext:Checkbox ID="cbxIsInherit" runat="server" FieldLabel="继承权限" BoxLabel="继承文件夹的权限" Checked="true" />
            <ext:GridPanel ID="UploadGrid" runat="server" Title="选择文件（可多选）">
                <ext:MultiUpload ID="MultiUpload1" runat="server" OnFileUpload="MultiUpload1_FileUpload" />
            </ext:GridPanel>
            <ext:Button ID="btnClose" runat="server" Text="关闭" Handler="if (window.opener && window.opener.refreshTree) window.opener.refreshTree(); window.close();" />
          </ext:FormPanel>
          <ext:FormPanel ID="fpnlDetail" runat="server" Title="详细信息">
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
        </ext:TabPanel>
    </form>
</body>
</html>
