/*
 * Moves a file into a given directory under its own file name, and does nothing when the path it
 * builds equals the source path.
 */
using System.IO;

namespace PELTARO.MES.Component.Tools.DotNetFile
{
    /// <summary>
    /// 目录与文件操作帮助类
    /// </summary>
    public static class DirFileHelper
    {
        /// <summary>
        /// 将文件移动到目标目录，文件名不变
        /// </summary>
        /// <param name="file">源文件</param>
        /// <param name="dir">目标目录</param>
        public static void Move(string file, string dir)
        {
            string target = Path.Combine(dir, Path.GetFileName(file));
            // The paths are compared as text only, so two differently written paths to the same
            // place still reach File.Move.
            if (target != file)
            {
                File.Move(file, target);
            }
        }
    }
}
