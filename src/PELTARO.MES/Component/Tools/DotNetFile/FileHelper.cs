/*
 * Copies a file and turns I/O and access errors into a false result instead of an exception.
 */
using System;
using System.IO;

namespace PELTARO.MES.Component.Tools.DotNetFile
{
    /// <summary>
    /// 文件操作帮助类
    /// </summary>
    public static class FileHelper
    {
        /// <summary>
        /// 复制文件，失败时返回false
        /// </summary>
        /// <param name="src">源文件</param>
        /// <param name="dst">目标文件</param>
        /// <param name="overwrite">是否覆盖已有文件</param>
        public static bool CopyFile(string src, string dst, bool overwrite)
        {
            try
            {
                // An existing dst with overwrite false, or a missing src (FileNotFoundException is
                // an IOException), gives false. Other exceptions, such as ArgumentException for a
                // malformed path, still propagate.
                File.Copy(src, dst, overwrite);
                return true;
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
