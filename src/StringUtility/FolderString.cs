/*
 * Exposes the Windows and system folder paths through kernel32 calls. Each property read fills a
 * fresh 255-character buffer and returns its text.
 */
using System.Text;
using System.Runtime.InteropServices;

namespace Ixmebex.EnterpriseLibrary.Common.StringUtility
{
    public static class FolderString
    {
        [DllImport("kernel32")]//返回取得Windows文件夹的函数 
        static extern void GetWindowsDirectory([Out] StringBuilder window, int count);
        [DllImport("kernel32")]//返回取得System文件夹 
        static extern void GetSystemDirectory([Out] StringBuilder system, int count);
        /// <summary>
        /// 获取Windows文件夹路径
        /// </summary>
        public static string WindowsDirectory
        {
            get
            {
                StringBuilder lpBuffer = new StringBuilder(255);
                // The buffer's capacity is passed as its size, so the call writes no more than
                // that.
                GetWindowsDirectory(lpBuffer, lpBuffer.Capacity);
                return lpBuffer.ToString();
            }
        }
        /// <summary>
        /// 获取System文件夹路径
        /// </summary>
        public static string SystemDirectory
        {
            get
            {
                StringBuilder lpBuffer = new StringBuilder(255);
                // This follows the same pattern as WindowsDirectory, with its own fresh buffer.
                GetSystemDirectory(lpBuffer, lpBuffer.Capacity);
                return lpBuffer.ToString();
            }
        }

    }
}
