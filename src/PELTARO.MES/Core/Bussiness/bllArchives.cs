/*
 * Inserts a product file record into wis_productfile and writes the pf_id that the database
 * generates back into the passed object.
 */
using System;
using PELTARO.MES.Core.Model;

namespace PELTARO.MES.Core.Bussiness
{
    /// <summary>
    /// 产品档案业务类
    /// </summary>
    public class bllArchives
    {
        /// <summary>
        /// 新增档案文件记录，并回填数据库生成的pf_id
        /// </summary>
        /// <param name="file">档案文件</param>
        public void Add(WIS_productfile file)
        {
            // RETURNING makes the insert yield one row, so it runs through Query. Rows[0][0] holds
            // the new id, converted to int; pf_id itself is not sent.
            file.pf_id = Convert.ToInt32(DbHelper.Query("insert into wis_productfile (material_id, isdefault, version, typeid, update_time, update_userid, path)"
                + " values (@p0, @p1, @p2, @p3, @p4, @p5, @p6) returning pf_id",
                file.material_id, file.isdefault, file.version, file.typeid, file.update_time, file.update_userid, file.path).Rows[0][0]);
        }
    }
}
