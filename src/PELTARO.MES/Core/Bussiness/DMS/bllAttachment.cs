/*
 * Keeps attachment records in dms_attachment through DbHelper. Each record hangs off an owner
 * given by an object id plus an object type, and single records are addressed by file id. Add and
 * Delete report success only when exactly one row changed.
 */
using System.Data;
using System.Linq;
using PELTARO.MES.Core.Model;

namespace PELTARO.MES.Core.Bussiness.DMS
{
    /// <summary>
    /// 附件业务类
    /// </summary>
    public class bllAttachment
    {
        /// <summary>
        /// 新增附件
        /// </summary>
        /// <param name="attachment">附件</param>
        public bool Add(DMS_ATTACHMENT attachment)
        {
            var statement = DbHelper.InsertStatement(attachment, "dms_attachment");
            return DbHelper.Execute(statement.Sql, statement.Args) == 1;
        }

        /// <summary>
        /// 获取对象的附件列表
        /// </summary>
        /// <param name="objectId">所属对象ID</param>
        /// <param name="type">所属对象类型</param>
        public DataTable GetTables(string objectId, int type)
        {
            // Rows come with the oldest upload first and ties broken by file name. Their column
            // names come back upper-cased from DbHelper.Query.
            return DbHelper.Query("select * from dms_attachment where object_id = @p0 and object_type = @p1 order by upload_date, file_name", objectId, type);
        }

        /// <summary>
        /// 获取一个附件，不存在时返回null
        /// </summary>
        /// <param name="fileId">附件ID</param>
        public DMS_ATTACHMENT GetOne(string fileId)
        {
            // ToList maps every matching row, and FirstOrDefault keeps the first one or gives null
            // when none matches.
            return DbHelper.ToList<DMS_ATTACHMENT>(DbHelper.Query("select * from dms_attachment where file_id = @p0", fileId)).FirstOrDefault();
        }

        /// <summary>
        /// 删除附件记录
        /// </summary>
        /// <param name="fileId">附件ID</param>
        public bool Delete(string fileId)
        {
            // Gives false when no row matched, for example for an id that was already deleted.
            return DbHelper.Execute("delete from dms_attachment where file_id = @p0", fileId) == 1;
        }
    }
}
