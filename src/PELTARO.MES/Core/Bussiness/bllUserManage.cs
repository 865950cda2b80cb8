/*
 * Lists every user's id and name from sys_user, ordered by id, with upper-case column names.
 */
using System.Data;

namespace PELTARO.MES.Core.Bussiness
{
    /// <summary>
    /// 用户管理业务类
    /// </summary>
    public class bllUserManage
    {
        /// <summary>
        /// 获取全部用户（USER_ID、USER_NAME）
        /// </summary>
        public DataTable GetAllUserManageofUser()
        {
            return DbHelper.Query("select user_id, user_name from sys_user order by user_id");
        }
    }
}
