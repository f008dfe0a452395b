/*
 * Resolves assemblies the runtime could not find by looking in a subfolder of the application base
 * directory chosen by process bitness, and deletes leftover files and folders given relative to
 * that base directory. The resolver fits an AssemblyResolve handler's signature. Each delete
 * helper returns an empty string on success, or the message of the first exception it hits.
 */
using System;
using System.IO;
using System.Reflection;

namespace MELVILIA.Config
{
    /// <summary>
    /// 用于动态加载plugins中的第三方库
    /// </summary>
    public static class AppDomainUtils
    {
        public static Assembly AppDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The first comma-separated part of the display name is the simple name: for "Foo.Bar,
            // Version=..." that is "Foo.Bar", whose extension ".Bar" is not .DLL, so it becomes
            // "Foo.Bar.dll".
            var libName = args.Name.Split(',');
            var ext = Path.GetExtension(libName[0]);
            if (string.IsNullOrEmpty(ext) || ext.ToUpper() != ".DLL")
            {
                libName[0] += ".dll";
            }
            string path;
            // A 4-byte pointer means a 32-bit process, so the "32" folder is searched; otherwise
            // the "64" folder is searched.
            if (IntPtr.Size == 4)
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "32");
            }
            else
            {
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "64");
            }
            path = Path.Combine(path, libName[0]);
            // Returning null tells the runtime that this handler could not supply the assembly.
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }

        /// <summary>
        /// 删除废弃的文件
        /// </summary>
        /// <param name="files">相对于应用目录的文件相对路径</param>
        public static string DeleteUnusedFiles(params string[] files)
        {
            if (files == null)
            {
                return string.Empty;
            }

            foreach (var file in files)
            {
                var p = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
                try
                {
                    if (File.Exists(p))
                    {
                        File.Delete(p);
                    }
                }
                catch (Exception ex)
                {
                    // Once one deletion throws, the remaining files in the list are not attempted.
                    return ex.Message;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 删除废弃的目录
        /// </summary>
        /// <param name="folders">相对于应用目录的文件相对路径</param>
        public static string DeleteUnusedFolders(params string[] folders)
        {
            if (folders == null)
            {
                return string.Empty;
            }

            foreach (var file in folders)
            {
                try
                {
                    var p = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);
                    if (Directory.Exists(p))
                    {
                        // The recursive flag removes the folder's contents along with it.
                        Directory.Delete(p, true);
                    }
                }
                catch (Exception ex)
                {
                    return ex.Message;
                }
            }
            return string.Empty;
        }
    }
}
