<%@ WebHandler Language="C#" Class="DMS.PublicDocument.FileDownloadWithPowerHandler" %>
