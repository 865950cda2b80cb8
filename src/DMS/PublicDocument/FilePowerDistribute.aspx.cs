/*
 * Lets a document manager view and replace who holds each of four power levels on one public
 * document, separately for individual users and for roles. The first, non-Ajax load repeats the
 * existence check of the viewing page and requires the 管理 level for anyone but ADMIN. It then
 * fills the role tree and user grid used for picking, and loads the current holders into eight
 * drop-down fields. The Ajax direct methods SaveUserPower and SaveRolePower read the level from
 * hidPowerLevel, turn the matching field's comma-separated IDs into DMS_POWER rows, hand them to
 * ReplacePowers and reload that side's fields on success. User and role rows share one shape: both
 * keep their ID in USER_ID and differ by USER_TYPE.
 */
namespace DMS.PublicDocument
{
    using Ext.Net;
    using System;
    using System.Data;
    using DataView = System.Data.DataView;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.UI;
    using PELTARO.MES.Component.Tools.DotNetCode;
    using PELTARO.MES.Component.Tools.DotNetUI;
    using PELTARO.MES.Core.Bussiness;
    using PELTARO.MES.Core.Model;
    using PELTARO.MES.Site;

    /// <summary>
    /// 权限分配类
    /// </summary>
    public partial class FilePowerDistribute : PageBase
    {

        //
        // 用户管理Bll对象实例
        //
        private bllUserManage _bllUserManage = new bllUserManage();

        //
        // 角色Bll对象实例
        //
        private bllRole _bllRole = new bllRole();

        //
        // 公共文档Bll对象实例
        //
        private PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument _bllPublicDocument = new PELTARO.MES.Core.Bussiness.DMS.bllPublicDocument();

        /// <summary>
        /// 页面加载载入其他页面及回发情况时，将在页面加载时处理
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //判断页面是否是被加载过，如果不是再去加载其他数据，如加载过，某些数据则不需要重新加载 
            if (!X.IsAjaxRequest)
            {
                // The document ID is kept in this hidden field so that later Ajax calls, which
                // skip this whole block, still know which document they act on.
                this.hidDocumentID.Text = this.Request["DocumentID"];

                //判断当前文件是否存在或是否被删除
                DMS_PUBLIC_DOCUMENT dmsDocument = _bllPublicDocument.GetOne(this.hidDocumentID.Text);
                if (dmsDocument == null || dmsDocument.DELETE_FLAG == 0)
                {
                    this.Response.Redirect("NoDocumentAlert.aspx");
                }

                //获取当前用户ID
                string userID = DocumentHelper.FormatUserID(new LoginUserInfo().UserID);

                //获取当前用户对该文件的权限
                List<DMS_POWER> powers = _bllPublicDocument.GetUserAllPowersOfDocument(this.hidDocumentID.Text, userID);
                // Powers are fetched before the ADMIN test here, so the lookup runs for ADMIN too;
                // an empty list gives a null maximum.
                decimal? maxPower = powers.Max(d => d.POWER_LEVEL);
                                
                //如果不是管理员则需要判断权限
                if (!userID.Equals("ADMIN"))
                {
                    //分配权限必须拥有管理权限
                    int initPower = (int)DMS.EnumData.PowerLevel.管理;
                    // A null maximum or any level below 管理 redirects away. Response.Redirect with
                    // only a URL ends the response, so the tree, grid and fields below are not
                    // loaded.
                    if (maxPower == null || maxPower < initPower)
                    {
                        //如果没有权限 则提示
                        this.Response.Redirect("NoPowerAlert.aspx");
                    }
                }

                //绑定角色树(复选)
                this._bllRole.InitRoleTree(this.RoleTree.Root, false);

                //绑定人员表格数据
                this.gpnlUser.GetStore().DataSource = this._bllUserManage.GetAllUserManageofUser();

                //加载权限列表并绑定控件数据
                this.LoadUserPowers();
                // The user and role loaders query separate tables, so the two groups of fields are
                // filled independently; an empty table leaves a field with no value and the text
                // [].
                this.LoadRolePowers();
                                                
            }
        }

        #region 角色方法

        private void LoadRoleTree(NodeCollection nodeCollection)
        {
            bllRole bllRole = new bllRole();
            bllRole.InitRoleTree(this.RoleTree.Root, false);
        }

        /// <summary>
        /// 角色面板编辑完成后 获取相关信息给上一级控件
        /// </summary>
        protected void SaveEditRole_Click(object sender, EventArgs e)
        {
            string b = this.ddfAdminRole.UnderlyingValue;

        }

        #endregion

        /// <summary>
        /// 加载用户权限设置
        /// </summary>
        private void LoadUserPowers()
        {
            // The table is read once and then filtered four times, one level per call, in the
            // order 可见文件标题, 在线查看, 下载文件, 管理.
            DataTable dtUserTypePowers = _bllPublicDocument.GetUserTypePowersOfDocument(this.hidDocumentID.Text);
            string userIDs = "";
            string userNames = "";
            //根据权限获取用户列表
            this.GetUserIDsAndNames(dtUserTypePowers, DMS.EnumData.PowerLevel.可见文件标题, out userIDs, out userNames);
            // SetValue takes the IDs as the underlying value and the bracketed names as the shown
            // text. For example, holders u1 and u2 give the underlying value u1,u2 and the text
            // [name1,name2].
            this.ddfSeeFileNameUser.SetValue(userIDs, "[" + userNames + "]");

            this.GetUserIDsAndNames(dtUserTypePowers, DMS.EnumData.PowerLevel.在线查看, out userIDs, out userNames);
            this.ddfScanUser.SetValue(userIDs, "[" + userNames + "]");

            this.GetUserIDsAndNames(dtUserTypePowers, DMS.EnumData.PowerLevel.下载文件, out userIDs, out userNames);
            this.ddfDownloadUser.SetValue(userIDs, "[" + userNames + "]");

            this.GetUserIDsAndNames(dtUserTypePowers, DMS.EnumData.PowerLevel.管理, out userIDs, out userNames);
            this.ddfAdminUser.SetValue(userIDs, "[" + userNames + "]");
        }
        /// <summary>
        /// 加载角色权限设置
        /// </summary>
        private void LoadRolePowers()
        {
            // Same pattern as LoadUserPowers, but the labels come from role names while the IDs
            // still come from the USER_ID column.
            DataTable dtRoleTypePowers = _bllPublicDocument.GetRoleTypePowersOfDocument(this.hidDocumentID.Text);
            string userIDs = "";
            string userNames = "";
            //根据权限获取角色列表
            this.GetRoleIDsAndNames(dtRoleTypePowers, DMS.EnumData.PowerLevel.可见文件标题, out userIDs, out userNames);
            this.ddfSeeFileNameRole.SetValue(userIDs, "[" + userNames + "]");

            this.GetRoleIDsAndNames(dtRoleTypePowers, DMS.EnumData.PowerLevel.在线查看, out userIDs, out userNames);
            this.ddfScanRole.SetValue(userIDs, "[" + userNames + "]");

            this.GetRoleIDsAndNames(dtRoleTypePowers, DMS.EnumData.PowerLevel.下载文件, out userIDs, out userNames);
            this.ddfDownloadRole.SetValue(userIDs, "[" + userNames + "]");

            this.GetRoleIDsAndNames(dtRoleTypePowers, DMS.EnumData.PowerLevel.管理, out userIDs, out userNames);
            this.ddfAdminRole.SetValue(userIDs, "[" + userNames + "]");
        }
        /// <summary>
        /// 保存用户权限的修改
        /// </summary>
        [DirectMethod]
        public void SaveUserPower()
        {
            //分配权限必须拥有管理权限
            if (!this.CanManageDocument(this.hidDocumentID.Text))
            {
                // Direct methods run on Ajax requests, where Page_Load does no checks, so the 管理
                // test is repeated on every save. A caller without it gets the same message as a
                // failed save, and nothing is written.
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>设置失败！</font>");
                return;
            }

            List<DMS_POWER> powerList = null;
            // int.Parse throws when hidPowerLevel is empty or not a number. The parsed value picks
            // which user field is read and is passed to ReplacePowers as the level being replaced.
            int powerLevel = int.Parse(this.hidPowerLevel.Text);
            // A level other than the four listed leaves powerList null for the ReplacePowers call
            // below.
            switch (powerLevel)
            {
                case (int)DMS.EnumData.PowerLevel.可见文件标题:
                    // UnderlyingValue is split on commas, so an empty field yields one empty
                    // entry, which GetSetPowers drops, giving an empty list.
                    powerList = GetSetPowers(this.ddfSeeFileNameUser.UnderlyingValue.Split(','), DMS.EnumData.UserType.用户, DMS.EnumData.PowerLevel.可见文件标题);
                    break;
                case (int)DMS.EnumData.PowerLevel.在线查看:
                    powerList = GetSetPowers(this.ddfScanUser.UnderlyingValue.Split(','), DMS.EnumData.UserType.用户, DMS.EnumData.PowerLevel.在线查看);
                    break;
                case (int)DMS.EnumData.PowerLevel.下载文件:
                    powerList = GetSetPowers(this.ddfDownloadUser.UnderlyingValue.Split(','), DMS.EnumData.UserType.用户, DMS.EnumData.PowerLevel.下载文件);
                    break;
                case (int)DMS.EnumData.PowerLevel.管理:
                    powerList = GetSetPowers(this.ddfAdminUser.UnderlyingValue.Split(','), DMS.EnumData.UserType.用户, DMS.EnumData.PowerLevel.管理);
                    break;
                default:
                    break;
            }    

            //修改数据库
            if (_bllPublicDocument.ReplacePowers(this.hidDocumentID.Text, powerLevel, (int)DMS.EnumData.UserType.用户, powerList))
            {
                // On success only the user fields are reloaded from the database; the role fields
                // keep what they already showed.
                ShowMsgHelper.ShowMessageBoxAlertNoResult("成功", "<font color='green'>设置成功！</font>");
                this.LoadUserPowers();
            }
            else
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>设置失败！</font>");
            }
        }
        /// <summary>
        /// 保存角色权限的修改
        /// </summary>
        [DirectMethod]
        public void SaveRolePower()
        {
            //分配权限必须拥有管理权限
            if (!this.CanManageDocument(this.hidDocumentID.Text))
            {
                // Same guard as in SaveUserPower, needed because this direct method is also
                // reached without Page_Load's checks.
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>设置失败！</font>");
                return;
            }

            List<DMS_POWER> powerList = null;
            int powerLevel = int.Parse(this.hidPowerLevel.Text);
            switch (powerLevel)
            {
                case (int)DMS.EnumData.PowerLevel.可见文件标题:
                    // Role IDs picked in these fields are stored in USER_ID like user IDs; the 角色
                    // type passed here is what sets them apart.
                    powerList = GetSetPowers(this.ddfSeeFileNameRole.UnderlyingValue.Split(','), DMS.EnumData.UserType.角色, DMS.EnumData.PowerLevel.可见文件标题);
                    break;
                case (int)DMS.EnumData.PowerLevel.在线查看:
                    powerList = GetSetPowers(this.ddfScanRole.UnderlyingValue.Split(','), DMS.EnumData.UserType.角色, DMS.EnumData.PowerLevel.在线查看);
                    break;
                case (int)DMS.EnumData.PowerLevel.下载文件:
                    powerList = GetSetPowers(this.ddfDownloadRole.UnderlyingValue.Split(','), DMS.EnumData.UserType.角色, DMS.EnumData.PowerLevel.下载文件);
                    break;
                case (int)DMS.EnumData.PowerLevel.管理:
                    powerList = GetSetPowers(this.ddfAdminRole.UnderlyingValue.Split(','), DMS.EnumData.UserType.角色, DMS.EnumData.PowerLevel.管理);
                    break;
                default:
                    break;
            }

            //修改数据库
            if (_bllPublicDocument.ReplacePowers(this.hidDocumentID.Text, powerLevel, (int)DMS.EnumData.UserType.角色, powerList))
            {
                // A successful role save reloads only the role fields.
                ShowMsgHelper.ShowMessageBoxAlertNoResult("成功", "<font color='green'>设置成功！</font>");
                this.LoadRolePowers();
            }
            else
            {
                ShowMsgHelper.ShowMessageBoxAlertNoResult("失败", "<font color='red'>设置失败！</font>");
            }
        }
        /// <summary>
        /// 判断当前用户是否拥有该文件的管理权限
        /// </summary>
        /// <param name="documentID">文件ID</param>
        /// <returns></returns>
        private bool CanManageDocument(string documentID)
        {
            // Mirrors the Page_Load rule: the formatted ID ADMIN passes outright, and anyone else
            // needs a highest power of at least 管理.
            string userID = DocumentHelper.FormatUserID(new LoginUserInfo().UserID);
            if (userID.Equals("ADMIN"))
            {
                return true;
            }

            // Powers are re-read from the database on each call, so a change made after the page
            // loaded is taken into account.
            List<DMS_POWER> powers = _bllPublicDocument.GetUserAllPowersOfDocument(documentID, userID);
            decimal? maxPower = powers.Max(d => d.POWER_LEVEL);
            int initPower = (int)DMS.EnumData.PowerLevel.管理;
            // No power rows give a null maximum and therefore false.
            return maxPower != null && maxPower >= initPower;
        }
        /// <summary>
        /// 获取设置的权限列表
        /// </summary>
        /// <param name="userIDs">用户ID数组</param>
        /// <param name="userType">用户类型</param>
        /// <param name="powerLevel">权限级别</param>
        /// <returns></returns>
        private List<DMS_POWER> GetSetPowers(string[] userIDs, DMS.EnumData.UserType userType, DMS.EnumData.PowerLevel powerLevel)
        {
            List<DMS_POWER> powerList = new List<DMS_POWER>();
            // The ID of the user making the change is stamped as CREATE_USER on every new row.
            string userID = DocumentHelper.FormatUserID(new LoginUserInfo().UserID);

            for (int i = 0; i < userIDs.Length; i++)
            {
                DMS_POWER tempPwer = new DMS_POWER();
                tempPwer.P_ID = CommonHelper.GetGuid;
                tempPwer.OBJECT_ID = this.hidDocumentID.Text;
                if (!string.IsNullOrEmpty(userIDs[i]))
                {
                    tempPwer.USER_ID = userIDs[i];
                }
                else
                {
                    // Empty entries are skipped but still use up an index, so SEQ_NO follows the
                    // position in the split list. For example, u1,,u2 gives u1 with SEQ_NO 1 and
                    // u2 with SEQ_NO 3.
                    continue;
                }
                tempPwer.POWER_LEVEL = (int)powerLevel;
                tempPwer.USER_TYPE = (int)userType;
                // SEQ_NO records the pick order, which the loaders sort by when they rebuild the
                // fields.
                tempPwer.SEQ_NO = i + 1;
                tempPwer.CREATE_USER = userID;
                // CREATE_DATE uses the server's local time.
                tempPwer.CREATE_DATE = DateTime.Now;
                powerList.Add(tempPwer);
            }

            return powerList;
        }
        /// <summary>
        /// 根据数据视图获取用户ID及名称
        /// </summary>
        /// <param name="userTypePowers">数据视图</param>
        /// <param name="powerLevel">权限级别</param>
        /// <param name="userIDs">返回用户ID</param>
        /// <param name="userNames">返回用户名称</param>
        private void GetUserIDsAndNames(DataTable userTypePowers, DMS.EnumData.PowerLevel powerLevel, out string userIDs, out string userNames)
        {
            //初始化
            userIDs = "";
            userNames = "";

            DataView dv = new DataView(userTypePowers);
            // The filter compares POWER_LEVEL with the level written as a quoted string, and
            // sorting by SEQ_NO restores the saved order. Rows holding u2 with SEQ_NO 2 and u1
            // with SEQ_NO 1 give u1,u2.
            dv.RowFilter = "POWER_LEVEL= '" + ((int)powerLevel).ToString() + "'";
            dv.Sort = "SEQ_NO ASC";
            foreach (DataRowView rv in dv)
            {
                // IDs and names are appended in the same loop, so the nth entry in userIDs matches
                // the nth entry in userNames.
                userIDs += rv["USER_ID"].ToString();
                userIDs += ",";
                userNames += rv["USER_NAME"].ToString();
                userNames += ",";
            }

            // Only the trailing separator is removed; with no matching rows both outputs stay
            // empty strings.
            userIDs = userIDs.TrimEnd(',');
            userNames = userNames.TrimEnd(',');
             
        }
        /// <summary>
        /// 根据数据视图获取角色ID及名称
        /// </summary>
        /// <param name="roleTypePowers">数据视图</param>
        /// <param name="powerLevel">权限级别</param>
        /// <param name="roleIDs">返回角色ID</param>
        /// <param name="roleNames">返回角色名称</param>
        private void GetRoleIDsAndNames(DataTable roleTypePowers, DMS.EnumData.PowerLevel powerLevel, out string roleIDs, out string roleNames)
        {
            //初始化
            roleIDs = "";
            roleNames = "";

            DataView dv = new DataView(roleTypePowers);
            // Same filter and order as for users, applied to the role table.
            dv.RowFilter = "POWER_LEVEL= '" + ((int)powerLevel).ToString() + "'";
            dv.Sort = "SEQ_NO ASC";
            foreach (DataRowView rv in dv)
            {
                // The role's ID is read from the USER_ID column, matching how GetSetPowers stores
                // role IDs, while its label comes from ROLE_NAME.
                roleIDs += rv["USER_ID"].ToString();
                roleIDs += ",";
                roleNames += rv["ROLE_NAME"].ToString();
                roleNames += ",";
            }

            // As with users, only the trailing separator is removed, and no matching rows leave
            // both outputs empty.
            roleIDs = roleIDs.TrimEnd(',');
            roleNames = roleNames.TrimEnd(',');
        }
    }
}
