<%@ WebHandler Language="C#" Class="DMS.UploadHandler" %>
