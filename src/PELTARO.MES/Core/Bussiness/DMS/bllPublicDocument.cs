/*
 * Keeps a tree of public documents in dms_public_document, with their grants in dms_power, all
 * through DbHelper. Folders have object_type 0 and files 1, and they are linked by
 * parent_object_id. A delete_flag of 1 marks a normal row and 0 a deleted one. A grant belongs to
 * a user (user_type 1) or a role (user_type 2); HasPower and PowerHolder build SQL that matches
 * either, binding the user id at the parameter index the caller names. Recursive queries walk the
 * tree down for deletion and listing, and up for paths.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PELTARO.MES.Core.Model;

namespace PELTARO.MES.Core.Bussiness.DMS
{
    /// <summary>
    /// 公共文档业务类
    /// </summary>
    public class bllPublicDocument
    {
        private const string SelfAndDescendants = "with recursive tree as (select object_id from dms_public_document where object_id = @p0"
            + " union all select d.object_id from dms_public_document d join tree on d.parent_object_id = tree.object_id) ";

        /// <summary>
        /// 获取一个文档，不存在时返回null
        /// </summary>
        /// <param name="documentID">文档ID</param>
        public DMS_PUBLIC_DOCUMENT GetOne(string documentID)
        {
            return DbHelper.ToList<DMS_PUBLIC_DOCUMENT>(DbHelper.Query("select * from dms_public_document where object_id = @p0", documentID)).FirstOrDefault();
        }

        /// <summary>
        /// 获取一个文档，创建人、修改人为用户名称，不存在时返回null
        /// </summary>
        /// <param name="documentID">文档ID</param>
        public DMS_PUBLIC_DOCUMENT GetOneWithUserName(string documentID)
        {
            // The left joins plus coalesce fall back to the stored id when no sys_user row
            // matches.
            DataTable dt = DbHelper.Query("select d.*, coalesce(cu.user_name, d.create_user) as create_user_name, coalesce(mu.user_name, d.modify_user) as modify_user_name"
                + " from dms_public_document d left join sys_user cu on cu.user_id = d.create_user left join sys_user mu on mu.user_id = d.modify_user"
                + " where d.object_id = @p0", documentID);
            if (dt.Rows.Count == 0)
            {
                return null;
            }
            DMS_PUBLIC_DOCUMENT document = DbHelper.ToModel<DMS_PUBLIC_DOCUMENT>(dt.Rows[0]);
            // Display names replace the ids that ToModel filled in, so passing this object to
            // Update would store names in the id columns.
            document.CREATE_USER = dt.Rows[0]["CREATE_USER_NAME"] as string;
            document.MODIFY_USER = dt.Rows[0]["MODIFY_USER_NAME"] as string;
            return document;
        }

        /// <summary>
        /// 获取文档的存储路径：从根目录起的文档ID，以“/”连接（改名后不变）
        /// </summary>
        /// <param name="documentID">文档ID</param>
        public string GetDocumentPath(string documentID)
        {
            return GetAncestorPath("object_id", documentID);
        }

        /// <summary>
        /// 获取文档的名称路径：从根目录起的文档名称，以“/”连接
        /// </summary>
        /// <param name="documentID">文档ID</param>
        public string GetDocumentNamePath(string documentID)
        {
            return GetAncestorPath("object_name", documentID);
        }

        /// <summary>
        /// 获取文件夹下子文档的最大序号，没有时返回null
        /// </summary>
        /// <param name="folderID">文件夹ID</param>
        public decimal? GetFolderChildrenMaxSeqNo(string folderID)
        {
            // max over no rows still yields one NULL row, so Rows[0] always exists. Children with
            // seq_no 3 and 7 give 7, and an empty folder gives null.
            object seqNo = DbHelper.Query("select max(seq_no) from dms_public_document where parent_object_id = @p0", folderID).Rows[0][0];
            return seqNo == DBNull.Value ? (decimal?)null : (decimal)seqNo;
        }

        /// <summary>
        /// 创建公共文档根目录DMSROOT
        /// </summary>
        public void InitPublicRoot()
        {
            // InsertStatement writes every public property, so properties not set here are
            // inserted with their defaults. The row count is ignored and database errors
            // propagate.
            var statement = DbHelper.InsertStatement(new DMS_PUBLIC_DOCUMENT
            {
                OBJECT_ID = "DMSROOT",
                OBJECT_NAME = "公共文档",
                OBJECT_TYPE = 0,
                SEQ_NO = 0,
                DELETE_FLAG = 1,
                CREATE_USER = "ADMIN",
                CREATE_DATE = DateTime.Now
            }, "dms_public_document");
            DbHelper.Execute(statement.Sql, statement.Args);
        }

        /// <summary>
        /// 获取全部正常状态的文件夹
        /// </summary>
        public DataTable GetFolderTable()
        {
            // The seq_no, name order applies across all folders, not within each parent.
            return DbHelper.Query("select d.* from dms_public_document d where d.object_type = 0 and d.delete_flag = 1 order by d.seq_no, d.object_name");
        }

        /// <summary>
        /// 获取用户（或其角色）拥有权限的正常状态的文件夹
        /// </summary>
        /// <param name="userID">用户ID</param>
        public DataTable GetFolderTableWithPower(string userID)
        {
            // HasPower(0) binds userID as @p0. A folder is listed if any grant on it, at any
            // level, names the user or one of the user's roles, whatever the parent's grants are.
            return DbHelper.Query("select d.* from dms_public_document d where d.object_type = 0 and d.delete_flag = 1 and " + HasPower(0)
                + " order by d.seq_no, d.object_name", userID);
        }

        /// <summary>
        /// 获取文件夹下正常状态的直接子文档，文件夹在前，再按序号
        /// </summary>
        /// <param name="folderID">文件夹ID</param>
        public DataTable GetFolderChildren(string folderID)
        {
            return DbHelper.Query("select d.* from dms_public_document d where d.parent_object_id = @p0 and d.delete_flag = 1"
                + " order by d.object_type, d.seq_no, d.object_name", folderID);
        }

        /// <summary>
        /// 获取文件夹下用户（或其角色）拥有权限的正常状态的直接子文档，文件夹在前，再按序号
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="folderID">文件夹ID</param>
        public DataTable GetFolderChildrenWithPower(string userID, string folderID)
        {
            // HasPower(0) needs the user at @p0, so the folder id is @p1 and the argument order
            // userID, folderID must stay.
            return DbHelper.Query("select d.* from dms_public_document d where d.parent_object_id = @p1 and d.delete_flag = 1 and " + HasPower(0)
                + " order by d.object_type, d.seq_no, d.object_name", userID, folderID);
        }

        /// <summary>
        /// 获取用户本人及其角色对文档的全部权限
        /// </summary>
        /// <param name="documentID">文档ID</param>
        /// <param name="userID">用户ID</param>
        public List<DMS_POWER> GetUserAllPowersOfDocument(string documentID, string userID)
        {
            // PowerHolder(1) binds userID to @p1. Direct grants and grants through each of the
            // user's roles all come back, so several rows and levels can appear.
            return DbHelper.ToList<DMS_POWER>(DbHelper.Query("select p.* from dms_power p where p.object_id = @p0 and " + PowerHolder(1)
                + " order by p.seq_no", documentID, userID));
        }

        /// <summary>
        /// 获取文档的全部权限
        /// </summary>
        /// <param name="documentID">文档ID</param>
        public List<DMS_POWER> GetPowers(string documentID)
        {
            return DbHelper.ToList<DMS_POWER>(DbHelper.Query("select * from dms_power where object_id = @p0 order by seq_no", documentID));
        }

        /// <summary>
        /// 获取文档授予用户的权限（含USER_NAME）
        /// </summary>
        /// <param name="documentID">文档ID</param>
        public DataTable GetUserTypePowersOfDocument(string documentID)
        {
            // The left join keeps grants that have no sys_user match, with USER_NAME then null.
            return DbHelper.Query("select p.*, u.user_name from dms_power p left join sys_user u on u.user_id = p.user_id"
                + " where p.object_id = @p0 and p.user_type = 1 order by p.seq_no", documentID);
        }

        /// <summary>
        /// 获取文档授予角色的权限（含ROLE_NAME）
        /// </summary>
        /// <param name="documentID">文档ID</param>
        public DataTable GetRoleTypePowersOfDocument(string documentID)
        {
            return DbHelper.Query("select p.*, r.role_name from dms_power p left join sys_role r on r.role_id = p.user_id"
                + " where p.object_id = @p0 and p.user_type = 2 order by p.seq_no", documentID);
        }

        /// <summary>
        /// 以新的权限列表替换文档某一级别、某一授权类型的全部权限
        /// </summary>
        /// <param name="documentID">文档ID</param>
        /// <param name="powerLevel">权限级别</param>
        /// <param name="userType">授权对象类型（1 用户，2 角色）</param>
        /// <param name="powers">新的权限列表（null视为空）</param>
        public bool ReplacePowers(string documentID, int powerLevel, int userType, List<DMS_POWER> powers)
        {
            // The delete and the inserts share one transaction, so a failing insert keeps the old
            // grants and gives false. Only grants with this document, level and type are removed,
            // so each new grant must carry those same values for a later call to replace it.
            var statements = new List<(string Sql, object[] Args)>
            {
                ("delete from dms_power where object_id = @p0 and power_level = @p1 and user_type = @p2", new object[] { documentID, powerLevel, userType })
            };
            // A null list leaves just the delete, which clears this set of grants.
            statements.AddRange((powers ?? new List<DMS_POWER>()).Select(p => DbHelper.InsertStatement(p, "dms_power")));
            return DbHelper.ExecuteTransaction(statements);
        }

        /// <summary>
        /// 新增文档及其权限（同一事务）
        /// </summary>
        /// <param name="document">文档</param>
        /// <param name="powers">权限列表</param>
        public bool Add(DMS_PUBLIC_DOCUMENT document, List<DMS_POWER> powers)
        {
            // The document row goes in first, then its grants, in one transaction. powers must not
            // be null, since Select on null throws before anything runs.
            var statements = new List<(string Sql, object[] Args)> { DbHelper.InsertStatement(document, "dms_public_document") };
            statements.AddRange(powers.Select(p => DbHelper.InsertStatement(p, "dms_power")));
            return DbHelper.ExecuteTransaction(statements);
        }

        /// <summary>
        /// 按文档ID更新文档的全部列
        /// </summary>
        /// <param name="document">文档</param>
        public bool Update(DMS_PUBLIC_DOCUMENT document)
        {
            // Every property except OBJECT_ID is written, so unset fields overwrite stored values.
            // Gives false when no row has that id.
            var statement = DbHelper.UpdateStatement(document, "dms_public_document", "OBJECT_ID");
            return DbHelper.Execute(statement.Sql, statement.Args) == 1;
        }

        /// <summary>
        /// 彻底删除文档、其全部子孙文档及它们的权限
        /// </summary>
        /// <param name="document">文档（只用OBJECT_ID）</param>
        public bool CompleteDelete(DMS_PUBLIC_DOCUMENT document)
        {
            // The grant delete must come first: once the documents are gone, the tree query rerun
            // from @p0 would find nothing. Descendants are taken whatever their delete_flag.
            object[] args = { document.OBJECT_ID };
            return DbHelper.ExecuteTransaction(new List<(string Sql, object[] Args)>
            {
                (SelfAndDescendants + "delete from dms_power where object_id in (select object_id from tree)", args),
                (SelfAndDescendants + "delete from dms_public_document where object_id in (select object_id from tree)", args)
            });
        }

        /// <summary>
        /// 获取用户（本人及其角色）没有管理权限的子孙文档（PATHNAME 名称路径，LAST_NAME 扩展名）
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="documentID">文档ID</param>
        public DataTable GetNoAdminPowerChilren(string userID, string documentID)
        {
            // GetDocumentNamePath seeds @p1, and each step appends a child's name to its parent's
            // path; with @p1 'Root/Docs', file x in subfolder y gets 'Root/Docs/y/x'. The starting
            // document is left out. A descendant is listed when no grant on it at power_level 30
            // or above names the user (@p2) or one of the user's roles. delete_flag is not
            // filtered.
            return DbHelper.Query("with recursive tree as (select object_id, cast(@p1 as text) as pathname from dms_public_document where object_id = @p0"
                + " union all select d.object_id, tree.pathname || '/' || d.object_name from dms_public_document d join tree on d.parent_object_id = tree.object_id)"
                + " select tree.pathname, d.last_name from tree join dms_public_document d on d.object_id = tree.object_id"
                + " where tree.object_id <> @p0 and not exists (select 1 from dms_power p where p.object_id = tree.object_id and p.power_level >= 30 and " + PowerHolder(2) + ")"
                + " order by tree.pathname", documentID, GetDocumentNamePath(documentID), userID);
        }

        /// <summary>
        /// 查询用户（或其角色）拥有权限的正常状态的文件，每个字段模糊匹配对应的值
        /// </summary>
        /// <param name="userID">用户ID</param>
        /// <param name="fields">字段名（DMS_PUBLIC_DOCUMENT的列）</param>
        /// <param name="values">字段值</param>
        public DataTable GetFileTableWithPower(string userID, ArrayList fields, ArrayList values)
        {
            // userID is @p0. The value of args.Count just before each Add is the parameter index
            // of the value being added.
            string sql = "select d.* from dms_public_document d where d.object_type = 1 and d.delete_flag = 1 and " + HasPower(0);
            List<object> args = new List<object> { userID };
            for (int i = 0; i < fields.Count; i++)
            {
                string field = fields[i].ToString();
                // A field is accepted only if its upper-cased name is a DMS_PUBLIC_DOCUMENT
                // property; otherwise ArgumentException is thrown before any query runs. values
                // needs at least fields.Count items.
                if (typeof(DMS_PUBLIC_DOCUMENT).GetProperty(field.ToUpper()) == null)
                {
                    throw new ArgumentException("无效的查询字段：" + field);
                }
                // Example: field object_name with value 'plan' appends a case-insensitive
                // substring match against @p1 = 'plan', and every filter must hold. A % or _
                // inside a value acts as a wildcard, and a null value matches no row.
                sql += " and cast(d." + field + " as text) ilike '%' || @p" + args.Count + " || '%'";
                args.Add(values[i]);
            }
            return DbHelper.Query(sql + " order by d.object_name", args.ToArray());
        }

        /// <summary>
        /// 获取用户创建的已删除文档
        /// </summary>
        /// <param name="userID">用户ID</param>
        public DataTable GetDeletedDocumentsByUserID(string userID)
        {
            // PostgreSQL's descending order puts rows with a null modify_date first.
            return DbHelper.Query("select * from dms_public_document where delete_flag = 0 and create_user = @p0 order by modify_date desc, object_name", userID);
        }

        /// <summary>
        /// 将已删除的文档恢复为正常状态
        /// </summary>
        /// <param name="documentID">文档ID</param>
        /// <param name="userID">操作用户ID</param>
        public bool SetNormal(string documentID, string userID)
        {
            // Only this row is restored; its descendants keep their own delete_flag. Gives false
            // when no row has the id.
            return DbHelper.Execute("update dms_public_document set delete_flag = 1, modify_user = @p1, modify_date = @p2 where object_id = @p0",
                documentID, userID, DateTime.Now) == 1;
        }

        /// <summary>
        /// Walks up through parent_object_id with depth 0 at the document, then joins the parts
        /// root first: C under B under DMSROOT gives 'DMSROOT/B/C'. column is written into the SQL
        /// text and is one of two fixed names in this class. An unknown id yields NULL, which
        /// ToString turns into an empty string.
        /// </summary>
        private static string GetAncestorPath(string column, string documentID)
        {
            return DbHelper.Query("with recursive chain as (select parent_object_id, " + column + " as part, 0 as depth from dms_public_document where object_id = @p0"
                + " union all select d.parent_object_id, d." + column + ", chain.depth + 1 from dms_public_document d join chain on d.object_id = chain.parent_object_id)"
                + " select string_agg(part, '/' order by depth desc) from chain", documentID).Rows[0][0].ToString();
        }

        private static string HasPower(int userParameter)
        {
            return "exists (select 1 from dms_power p where p.object_id = d.object_id and " + PowerHolder(userParameter) + ")";
        }

        /// <summary>
        /// Needs dms_power aliased as p. user_type 1 compares user_id with the user, and 2 treats
        /// user_id as a role id the user has in sys_user_role.
        /// </summary>
        private static string PowerHolder(int userParameter)
        {
            string user = "@p" + userParameter;
            return "((p.user_type = 1 and p.user_id = " + user + ") or (p.user_type = 2 and p.user_id in (select role_id from sys_user_role where user_id = " + user + ")))";
        }
    }
}
