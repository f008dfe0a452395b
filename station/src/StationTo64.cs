/*
 * Mirrors a document station's registry entry from the Wow6432Node branch into the native
 * IntellectService branch under HKLM. CheckAndCopyRegister uses GetRegistryByPath to find the
 * station whose PATH equals the executable's folder. It then derives the matching destination path
 * and hands both keys to CopyRegistry, which copies values and subkeys recursively. It returns
 * false only when a registry call throws; finding nothing to copy still returns true.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using System.IO;
using System.Windows.Forms;

namespace station
{
    internal static class StationTo64
    {
        #region Методы (3)

        // Открытые методы (1) 

        public static bool CheckAndCopyRegister()
        {
            try
            {
                string path32 = "software\\IntellectService"; // Реестр станции х32
                string path64 = "software\\Wow6432Node\\IntellectService"; // Реестр станции х64

                RegistryKey rk32 = Registry.LocalMachine.OpenSubKey(path32); // Реестр станции х32
                RegistryKey rk64 = Registry.LocalMachine.OpenSubKey(path64); // Реестр станции х64

                // Nothing is copied unless the Wow6432Node branch exists and holds an entry for
                // this executable's folder.
                if (rk64 != null)
                {
                    string path_exe = AppDomain.CurrentDomain.BaseDirectory; // Путь до станции 
                    string reg = GetRegistryByPath(rk64, path_exe);

                    if (reg != null)
                    {
                        // Зарегистрирован клиент в Wow6432Node
                        // Добавляеи такого же клиента и в обычный реестр для нормального захвата СШ 64
                        if (rk32 == null)
                            Registry.LocalMachine.CreateSubKey(path32).Close(); // Создаем ветку в обычном

                        // The key is reopened after the possible creation so rk32 refers to a key
                        // that exists now. It is opened read-only because writes go through newly
                        // created keys.
                        using (rk32 = Registry.LocalMachine.OpenSubKey(path32))
                        {
                            if (rk32 != null)
                            {
                                // Проверяем чтобы небыло такого-же клиента
                                if(GetRegistryByPath(rk32, path_exe) != null)
                                    return true;

                                // Keeps the found key's path relative to the Wow6432Node root and
                                // re-roots it. With reg =
                                // HKEY_LOCAL_MACHINE\software\Wow6432Node\IntellectService\Instance1\S
                                // and rk64.Name =
                                // HKEY_LOCAL_MACHINE\software\Wow6432Node\IntellectService,
                                // path_new becomes software\IntellectService\Instance1\S.
                                string path_new = rk32.Name.Replace("HKEY_LOCAL_MACHINE\\", "") + reg.Replace(rk64.Name, ""); 
                                // .. \Instance1 <- \Intellect\BusinessDocStation_{XXXXXXXXXXXXXXXXXX}

                                Registry.LocalMachine.CreateSubKey(path_new).Close();

                                // The source is opened by stripping the hive prefix from the full
                                // name that GetRegistryByPath returned. The destination is opened
                                // writable.
                                using (RegistryKey rk_src = Registry.LocalMachine.OpenSubKey(reg.Replace("HKEY_LOCAL_MACHINE\\","")))
                                {
                                    using (RegistryKey rk_dst = Registry.LocalMachine.OpenSubKey(path_new,true))
                                    {
                                        CopyRegistry(rk_src, rk_dst);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
                // Проблемы с реестром 
                return false;
            }

            return true;
        }

        #endregion Методы (3) 

        #region Методы (3) 

        // Закрытые методы (3) 

        private static string GetRegistryByPath(RegistryKey key, string path)
        {
            // Depth-first search that returns the full name, hive prefix included, of the first
            // matching station key, or null. PATH and the folder are compared ignoring case after
            // trimming trailing separators, so C:\App\ matches c:\app.
            string reestr_path = null;
            foreach (string item in key.GetSubKeyNames())
            {
                using (RegistryKey rk = key.OpenSubKey(item))
                {
                    // Поиск только станций документов; other keys are only searched for nested stations
                    string param = item.ToUpper().Contains("BUSINESSDOCSTATION") ? (string)rk.GetValue("PATH") : null;

                    if (param != null && param.ToUpper().TrimEnd(Path.DirectorySeparatorChar) == path.ToUpper().TrimEnd(Path.DirectorySeparatorChar))
                    {
                        return rk.Name;
                    }
                    else
                        //Проходим по все веткам рекурсивно
                        if (rk.SubKeyCount > 0)
                        {
                            // Any key that is not a match is searched further, including a station
                            // key with a different PATH. A non-empty result stops the scan of the
                            // remaining siblings.
                            reestr_path = GetRegistryByPath(rk, path);
                        }

                    if (!string.IsNullOrEmpty(reestr_path))
                        break;
                }
            }
            return reestr_path;
        }

        /// <summary>
        /// Copies every value of src into dst with its original kind, then recreates each subkey
        /// under dst and recurses into it. Values of the same name already in dst are overwritten.
        /// </summary>
        private static void CopyRegistry(RegistryKey src, RegistryKey dst)
        {
            foreach (string value_name in src.GetValueNames())
            {
                // DoNotExpandEnvironmentNames keeps expandable strings in their %VAR% form, so the
                // copy stays expandable rather than frozen to the current values.
                dst.SetValue(value_name, src.GetValue(value_name, null, RegistryValueOptions.DoNotExpandEnvironmentNames), src.GetValueKind(value_name));
            }

            foreach (string key_name in src.GetSubKeyNames())
            {
                // Рекурсивное копирование ветки реестра
                using (RegistryKey rk1 = src.OpenSubKey(key_name, false))
                {
                    using (RegistryKey rk2 = dst.CreateSubKey(key_name,RegistryKeyPermissionCheck.ReadWriteSubTree))
                    {
                        CopyRegistry(rk1, rk2);
                    }

                }
            }
        }

        #endregion Методы (3) 
    }

}
