<%@ Page Language="C#" AutoEventWireup="true" Inherits="DMS.ArchivesUploadHandler" %>
<!DOCTYPE html>
<html>
<head runat="server">
    <meta charset="utf-8" />
    <title>上传档案</title>
</head>
<body>
    <form id="form1" runat="server">
        上传已提交。<a href="javascript:history.back()">返回</a>
    </form>
</body>
</html>
