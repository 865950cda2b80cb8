/*
 * Provides a property whose every read returns a newly generated GUID as a 36-character lowercase
 * hyphenated string.
 */
using System;

namespace PELTARO.MES.Component.Tools.DotNetCode
{
    /// <summary>
    /// 通用帮助类
    /// </summary>
    public static class CommonHelper
    {
        /// <summary>
        /// 获取一个新的GUID字符串
        /// </summary>
        public static string GetGuid
        {
            get { return Guid.NewGuid().ToString(); }
        }
    }
}
