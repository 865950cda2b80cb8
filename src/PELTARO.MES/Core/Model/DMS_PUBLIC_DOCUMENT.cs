using System;

namespace PELTARO.MES.Core.Model
{
    /// <summary>
    /// 公共文档（DMS_PUBLIC_DOCUMENT）
    /// </summary>
    public class DMS_PUBLIC_DOCUMENT
    {
        /// <summary>文档ID</summary>
        public string OBJECT_ID { get; set; }

        /// <summary>文档名称</summary>
        public string OBJECT_NAME { get; set; }

        /// <summary>上级文件夹ID</summary>
        public string PARENT_OBJECT_ID { get; set; }

        /// <summary>文档类型（0 文件夹，1 文件）</summary>
        public decimal? OBJECT_TYPE { get; set; }

        /// <summary>主题</summary>
        public string TOPIC_NAME { get; set; }

        /// <summary>摘要</summary>
        public string SUMMARY { get; set; }

        /// <summary>扩展名（含点）</summary>
        public string LAST_NAME { get; set; }

        /// <summary>文件大小（字节）</summary>
        public decimal? FILE_SIZE { get; set; }

        /// <summary>序号</summary>
        public decimal? SEQ_NO { get; set; }

        /// <summary>备注</summary>
        public string REMARK { get; set; }

        /// <summary>删除标志（1 正常，0 已删除）</summary>
        public decimal? DELETE_FLAG { get; set; }

        /// <summary>创建人</summary>
        public string CREATE_USER { get; set; }

        /// <summary>创建时间</summary>
        public DateTime? CREATE_DATE { get; set; }

        /// <summary>修改人</summary>
        public string MODIFY_USER { get; set; }

        /// <summary>修改时间</summary>
        public DateTime? MODIFY_DATE { get; set; }

        /// <summary>扩展属性A1</summary>
        public string A1 { get; set; }

        /// <summary>扩展属性A2</summary>
        public string A2 { get; set; }

        /// <summary>扩展属性A3</summary>
        public string A3 { get; set; }

        /// <summary>扩展属性A4</summary>
        public string A4 { get; set; }

        /// <summary>扩展属性A5</summary>
        public string A5 { get; set; }

        /// <summary>扩展属性A6</summary>
        public string A6 { get; set; }

        /// <summary>扩展属性A7</summary>
        public string A7 { get; set; }

        /// <summary>扩展属性A8</summary>
        public string A8 { get; set; }

        /// <summary>扩展属性A9</summary>
        public string A9 { get; set; }

        /// <summary>扩展属性A10</summary>
        public string A10 { get; set; }

        /// <summary>扩展属性A11</summary>
        public string A11 { get; set; }

        /// <summary>扩展属性A12</summary>
        public string A12 { get; set; }

        /// <summary>扩展属性A13</summary>
        public string A13 { get; set; }

        /// <summary>扩展属性A14</summary>
        public string A14 { get; set; }

        /// <summary>扩展属性A15</summary>
        public string A15 { get; set; }

        /// <summary>扩展属性A16</summary>
        public string A16 { get; set; }

        /// <summary>扩展属性A17</summary>
        public string A17 { get; set; }

        /// <summary>扩展属性B1</summary>
        public string B1 { get; set; }

        /// <summary>扩展属性B2</summary>
        public string B2 { get; set; }

        /// <summary>扩展属性B3</summary>
        public string B3 { get; set; }

        /// <summary>扩展属性B4</summary>
        public string B4 { get; set; }

        /// <summary>扩展属性B5</summary>
        public string B5 { get; set; }

        /// <summary>扩展属性B6</summary>
        public string B6 { get; set; }

        /// <summary>扩展属性B7</summary>
        public string B7 { get; set; }

        /// <summary>扩展属性B8</summary>
        public string B8 { get; set; }

        /// <summary>扩展属性B9</summary>
        public string B9 { get; set; }

        /// <summary>扩展属性B10</summary>
        public string B10 { get; set; }

        /// <summary>扩展属性B11</summary>
        public string B11 { get; set; }

        /// <summary>扩展属性C1</summary>
        public string C1 { get; set; }

        /// <summary>扩展属性C2</summary>
        public string C2 { get; set; }

        /// <summary>扩展属性C3</summary>
        public string C3 { get; set; }

        /// <summary>扩展属性C4</summary>
        public string C4 { get; set; }

        /// <summary>扩展属性C5</summary>
        public string C5 { get; set; }

        /// <summary>扩展属性C6</summary>
        public string C6 { get; set; }

        /// <summary>扩展属性C7</summary>
        public string C7 { get; set; }
    }
}
