<%@ WebHandler Language="C#" Class="DMS.UserControls.UploadHandler" %>
