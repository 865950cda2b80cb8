namespace PELTARO.MES.Site.WIS
{
    /// <summary>
    /// 附件文件帮助类
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 附件根目录（相对文档虚拟根目录）
        /// </summary>
        public static readonly string AttachmentsRoot = "DMS/Attachments";
    }
}
