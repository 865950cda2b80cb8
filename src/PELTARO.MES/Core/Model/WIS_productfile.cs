using System;

namespace PELTARO.MES.Core.Model
{
    /// <summary>
    /// 产品档案文件（WIS_productfile）
    /// </summary>
    public class WIS_productfile
    {
        /// <summary>档案文件ID（保存的文件名）</summary>
        public int pf_id { get; set; }

        /// <summary>物料ID</summary>
        public string material_id { get; set; }

        /// <summary>是否默认</summary>
        public int? isdefault { get; set; }

        /// <summary>版本</summary>
        public string version { get; set; }

        /// <summary>类型ID</summary>
        public int? typeid { get; set; }

        /// <summary>更新时间</summary>
        public DateTime? update_time { get; set; }

        /// <summary>更新人</summary>
        public string update_userid { get; set; }

        /// <summary>保存目录（相对档案根目录）</summary>
        public string path { get; set; }
    }
}
