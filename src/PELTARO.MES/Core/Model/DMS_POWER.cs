using System;

namespace PELTARO.MES.Core.Model
{
    /// <summary>
    /// 文档权限（DMS_POWER）
    /// </summary>
    public class DMS_POWER
    {
        /// <summary>权限ID</summary>
        public string P_ID { get; set; }

        /// <summary>文档ID</summary>
        public string OBJECT_ID { get; set; }

        /// <summary>用户ID或角色ID</summary>
        public string USER_ID { get; set; }

        /// <summary>授权对象类型（1 用户，2 角色）</summary>
        public decimal? USER_TYPE { get; set; }

        /// <summary>权限级别</summary>
        public decimal? POWER_LEVEL { get; set; }

        /// <summary>序号</summary>
        public decimal? SEQ_NO { get; set; }

        /// <summary>创建人</summary>
        public string CREATE_USER { get; set; }

        /// <summary>创建时间</summary>
        public DateTime? CREATE_DATE { get; set; }
    }
}
