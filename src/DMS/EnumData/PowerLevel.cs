namespace DMS.EnumData
{
    /// <summary>
    /// 文档权限级别
    /// </summary>
    public enum PowerLevel
    {
        /// <summary>可见文件标题</summary>
        可见文件标题 = 1,

        /// <summary>在线查看</summary>
        在线查看 = 2,

        /// <summary>下载文件</summary>
        下载文件 = 3,

        /// <summary>管理</summary>
        管理 = 30
    }
}
