/*
 * Builds an Ext.NET tree under a fixed root node ROLEROOT, with one leaf per sys_role row ordered
 * by role_id.
 */
using System.Data;
using Ext.Net;

namespace PELTARO.MES.Core.Bussiness
{
    /// <summary>
    /// 角色业务类
    /// </summary>
    public class bllRole
    {
        /// <summary>
        /// 生成角色树：一个“角色”根节点，其下每个角色为一个叶子节点
        /// </summary>
        /// <param name="nodes">树的节点集合</param>
        /// <param name="isExpanded">根节点是否展开</param>
        public void InitRoleTree(NodeCollection nodes, bool isExpanded)
        {
            Node root = new Node();
            root.NodeID = "ROLEROOT";
            root.Text = "角色";
            root.Expanded = isExpanded;
            // The upper-case keys match DbHelper.Query's renamed columns. With no roles, the root
            // is still added, with no children.
            foreach (DataRow dr in DbHelper.Query("select role_id, role_name from sys_role order by role_id").Rows)
            {
                Node node = new Node();
                node.NodeID = dr["ROLE_ID"].ToString();
                node.Text = dr["ROLE_NAME"].ToString();
                node.Leaf = true;
                root.Children.Add(node);
            }
            nodes.Add(root);
        }
    }
}
