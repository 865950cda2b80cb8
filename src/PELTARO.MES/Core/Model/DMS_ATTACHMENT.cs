using System;

namespace PELTARO.MES.Core.Model
{
    /// <summary>
    /// 附件（DMS_ATTACHMENT）
    /// </summary>
    public class DMS_ATTACHMENT
    {
        /// <summary>附件ID（保存的文件名）</summary>
        public string FILE_ID { get; set; }

        /// <summary>所属对象ID</summary>
        public string OBJECT_ID { get; set; }

        /// <summary>所属对象类型</summary>
        public decimal? OBJECT_TYPE { get; set; }

        /// <summary>原文件名</summary>
        public string FILE_NAME { get; set; }

        /// <summary>保存目录（相对附件根目录）</summary>
        public string FILE_PATH { get; set; }

        /// <summary>上传时间</summary>
        public DateTime? UPLOAD_DATE { get; set; }

        /// <summary>上传人</summary>
        public string UPLOAD_USER { get; set; }
    }
}
