namespace DMS.EnumData
{
    /// <summary>
    /// 授权对象类型
    /// </summary>
    public enum UserType
    {
        /// <summary>用户</summary>
        用户 = 1,

        /// <summary>角色</summary>
        角色 = 2
    }
}
