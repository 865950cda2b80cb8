/*
 * Returns a user's roles through sys_user_role, joined to sys_role for their names and ordered by
 * role id. An unknown user gives an empty table.
 */
using System.Data;

namespace PELTARO.MES.Core.Bussiness
{
    /// <summary>
    /// 用户角色业务类
    /// </summary>
    public class bllUserRole
    {
        /// <summary>
        /// 获取用户的角色（ROLE_ID、ROLE_NAME）
        /// </summary>
        /// <param name="userID">用户ID</param>
        public DataTable getUserRole(string userID)
        {
            return DbHelper.Query("select r.role_id, r.role_name from sys_user_role ur join sys_role r on r.role_id = ur.role_id"
                + " where ur.user_id = @p0 order by r.role_id", userID);
        }
    }
}
