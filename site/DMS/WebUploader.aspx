<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.WebUploader" %>
<%@ Register Src="~/DMS/UserControls/wcAttachmentUploader.ascx" TagPrefix="uc" TagName="wcAttachmentUploader" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>上传附件</title>
</head>
<body>
    <form id="form1" runat="server">
        <ext:ResourceManager ID="MainResourceMgr" runat="server" />
        <uc:wcAttachmentUploader ID="wucAttachmentUploaderExtend" runat="server" Type="1" />
    </form>
</body>
</html>
