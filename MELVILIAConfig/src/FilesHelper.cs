/*
 * Removes leftover program files from disk in three passes that run in sequence inside one method.
 * The first pass checks a fixed list of names against the app domain base directory. The second
 * deletes every .exe found anywhere under that directory's help folder. The third checks a fixed
 * list of certificate paths against a data folder taken from the global configuration's APPDATA
 * value, with fallbacks when that value is missing. Each deletion has its own guard, so one
 * failing file only skips itself, while an outer guard catches anything thrown between deletions;
 * nothing is returned and no state survives the call, so a second call only re-checks the same
 * paths.
 */
using System;
using System.IO;

namespace MELVILIA.Config
{
    /// <summary>
    /// Утиліта для очищення застарілих файлів програми, що більше не використовуються
    /// </summary>
    public static class FilesHelper
    {
        /// <summary>
        /// Видаляє застарілі файли програми (залишки від попередніх версій).
        /// Будь-які помилки ігноруються, щоб очищення не заважало запуску.
        /// </summary>
        public static void DeleteOldFiles()
        {
            // The per-file try blocks wrap only the Exists/Delete pairs, so anything thrown
            // outside them ends up in the final catch. Examples are Directory.GetFiles while it
            // walks help, building the assembly Uri, or the configuration calls. Such an exception
            // ends the method where it happens. A failure while listing help or while looking up
            // APPDATA therefore means the certificate pass never runs on that launch, even though
            // pass 1 has already finished.
            try
            {
                // --- 1) Видалити застарілі інструменти та DLL з каталогу програми ---
                string[] oldFileNames = new string[]
                {
                    "ezvitInfo.exe", "ezvitInfoService.dll", "ezvitInfoStation.dll",
                    "ezvitInfoService.XmlSerializers.dll", "ezvitInfo.XmlSerializers.dll",
                    "ZvitInfoIntf.dll", "Txt.exe", "LigaCln.dll", "DFData.dll", "DFInterface.dll",
                    "DFPublishedObjects.dll", "DFServerData.dll", "DFServerDataOra.dll",
                    "ZvitNBUStat.dll", "ZvitOleDb.dll", "ZvitOleDbCom.dll", "ZvitServerDataMS.dll",
                    "Accounting.dll", "QuickLib.exe", "ZvitClientBank.dll", "ZvitEDOIface.dll",
                    "ZvitTreasury.dll", "ZvitPostClient.dll", "ZvitPostClientST.dll", "ZvitPostClientUT.dll",
                    "MELVILIA.Native.dll", "ZvitFDMU.dll", "ZvitFinMon.dll", "ScriptType.dll", "updDataSv4.exe",
                    "PayGUI.resources.dll", "MELVILIA.Control.dll", "MELVILIA.Data.dll",
                    "MELVILIA.Report.Convertor.PDF.dll", "medoccom.dll", "MELVILIA.Server.dll",
                    "MELVILIA.SQLHelper.dll", "MELVILIA.SQLHelper.MSSQL.dll", "ZvDataFB.dll",
                    "ZvDataOra.dll", "ZvInterface.dll", "32\\LigaSrv.dll", "32\\MELVILIA.Native.dll",
                    "64\\LigaSrv.dll", "64\\MELVILIA.Native.dll", "VerInfo.txt",
                    "config\\listrootcertificates.xml", "ZvitFinAn.dll", "ZvitWK.dll", "ZvitInterop.dll",
                    "miveno1c.dll",
                    "Assistant\\assistant.exe", "assistant.exe", "consultant\\miveno-consultant.exe", "miveno-consultant.exe",
                    "TMPL\\J0100608.arj",
                    "Infragistics4.Documents.Core.v12.2.dll",
                    "Infragistics4.Documents.Excel.v12.2.dll",
                    "Infragistics4.Documents.IO.v12.2.dll",
                    "Infragistics4.Documents.Reports.v12.2.dll",
                    "Infragistics4.Shared.v12.2.dll",
                    "Infragistics4.Shared.v19.1.dll",
                    "Infragistics4.Win.AppStylistSupport.v12.2.dll",
                    "Infragistics4.Win.Misc.v12.2.dll",
                    "Infragistics4.Win.Misc.v19.1.dll",
                    "Infragistics4.Win.SupportDialogs.v12.2.dll",
                    "Infragistics4.Win.UltraWinCalcManager.v12.2.dll",
                    "Infragistics4.Win.UltraWinCalcManager.v12.2.FormulaBuilder.dll",
                    "Infragistics4.Win.UltraWinChart.v12.2.dll",
                    "Infragistics4.Win.UltraWinDataSource.v12.2.dll",
                    "Infragistics4.Win.UltraWinDock.v12.2.dll",
                    "Infragistics4.Win.UltraWinEditors.v12.2.dll",
                    "Infragistics4.Win.UltraWinEditors.v19.1.dll",
                    "Infragistics4.Win.UltraWinExplorerBar.v12.2.dll",
                    "Infragistics4.Win.UltraWinFormattedText.WordWriter.v12.2.dll",
                    "Infragistics4.Win.UltraWinGanttView.v12.2.dll",
                    "Infragistics4.Win.UltraWinGauge.v12.2.dll",
                    "Infragistics4.Win.UltraWinGrid.DocumentExport.v12.2.dll",
                    "Infragistics4.Win.UltraWinGrid.ExcelExport.v12.2.dll",
                    "Infragistics4.Win.UltraWinGrid.v12.2.dll",
                    "Infragistics4.Win.UltraWinGrid.WordWriter.v12.2.dll",
                    "Infragistics4.Win.UltraWinInkProvider.Ink17.v12.2.dll",
                    "Infragistics4.Win.UltraWinListBar.v12.2.dll",
                    "Infragistics4.Win.UltraWinListView.v12.2.dll",
                    "Infragistics4.Win.UltraWinMaskedEdit.v12.2.dll",
                    "Infragistics4.Win.UltraWinPrintPreviewDialog.v12.2.dll",
                    "Infragistics4.Win.UltraWinSchedule.v12.2.dll",
                    "Infragistics4.Win.UltraWinSpellChecker.v12.2.dll",
                    "Infragistics4.Win.UltraWinStatusBar.v12.2.dll",
                    "Infragistics4.Win.UltraWinTabbedMdi.v12.2.dll",
                    "Infragistics4.Win.UltraWinTabControl.v12.2.dll",
                    "Infragistics4.Win.UltraWinToolbars.v12.2.dll",
                    "Infragistics4.Win.UltraWinTree.v12.2.dll",
                    "Infragistics4.Win.v12.2.dll",
                    "Infragistics4.Win.v19.1.dll"
                };

                // BaseDirectory is the folder the app domain probes for assemblies, normally the
                // one holding the started executable. Every entry in oldFileNames is relative to
                // it, so "32\\LigaSrv.dll" reaches into a subfolder and
                // "config\\listrootcertificates.xml" into the config folder. The same root is
                // reused for the help folder in pass 2 and as the first value of appDataPath in
                // pass 3, so changing it shifts all three passes.
                string appRoot = AppDomain.CurrentDomain.BaseDirectory;

                // Names are processed in array order and each one independently. The try sits
                // inside the loop, so a locked or protected file skips only that entry and the
                // loop moves on to the next name. An entry whose file is already gone costs one
                // File.Exists call and has no other effect. The list can therefore keep names that
                // were removed on earlier launches without harm.
                foreach (string fileName in oldFileNames)
                {
                    // Path.Combine joins the root and the relative name and adds a separator only
                    // when the root lacks a trailing one. For example, root C:\Prog\ and
                    // "64\\MELVILIA.Native.dll" give C:\Prog\64\MELVILIA.Native.dll. If an entry
                    // were a rooted path, Combine would return that entry alone and ignore
                    // appRoot. This call sits outside the inner try, so on runtimes where Combine
                    // rejects invalid path characters, the exception reaches only the outer catch
                    // and stops the remaining passes.
                    string fullPath = Path.Combine(appRoot, fileName);
                    // The two catch clauses both swallow the error and move on; the typed one only
                    // singles out the permission case. UnauthorizedAccessException comes from
                    // File.Delete when the caller lacks rights or the file is read-only. A file
                    // held open by another process usually fails with IOException instead, which
                    // falls into the general catch. Either way the file stays on disk until a
                    // later launch can remove it.
                    try
                    {
                        // File.Exists returns false rather than throwing when the path is missing,
                        // is malformed, cannot be checked for lack of permission, or names a
                        // directory. All those cases skip the delete quietly, so a folder that
                        // happens to share one of these names is left in place. Nothing here
                        // removes directories, so subfolders such as 32 or 64 remain, possibly
                        // empty, after their files are deleted.
                        if (File.Exists(fullPath))
                        {
                            // File.Delete removes the file outright, without using the recycle
                            // bin. A read-only attribute makes it throw
                            // UnauthorizedAccessException, and nothing here clears that attribute,
                            // so such a file survives every launch. On Windows a DLL that is
                            // currently loaded into this or another process is locked and cannot
                            // be deleted. That failure is caught below, and the name is tried
                            // again on the next call.
                            File.Delete(fullPath);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Немає доступу до файлу — пропускаємо
                    }
                    catch
                    {
                        // Ігноруємо інші помилки видалення: помилка
                        // очищення не повинна заважати запуску
                    }
                }

                // --- 2) Видалити .exe у теці help та її підтеках ---
                string helpFolder = Path.Combine(appRoot, "help");
                // The help pass runs only when the folder exists. Directory.GetFiles throws
                // DirectoryNotFoundException for a missing folder, and that call sits outside any
                // per-file guard. Without this check the exception would reach the outer catch and
                // cancel the certificate pass as well.
                if (Directory.Exists(helpFolder))
                {
                    // GetFiles with AllDirectories walks help and all its subfolders and returns
                    // full paths as one array before the loop starts. Deleting files inside the
                    // loop therefore cannot disturb the listing. Unlike pass 1 there is no name
                    // list: any .exe under help is removed, whatever its name or depth. If any
                    // subfolder cannot be read, GetFiles throws before a single file is deleted,
                    // and the outer catch then ends the method, so pass 3 is skipped too. An empty
                    // help folder gives an empty array and the loop does nothing.
                    foreach (string exeInHelp in Directory.GetFiles(helpFolder, "*.exe", SearchOption.AllDirectories))
                    {
                        // This uses the same two-level catch as pass 1. Each listed path has its
                        // own guard, so one undeletable executable does not stop the rest, and
                        // both catch branches simply continue with the next path.
                        try
                        {
                            // There is no File.Exists check because the path came straight from
                            // the listing. If the file vanished between listing and deleting,
                            // File.Delete does not throw when only the file is missing, so the
                            // loop carries on. An executable that is running keeps its image
                            // locked and fails here; it stays on disk until a launch finds it
                            // closed.
                            File.Delete(exeInHelp);
                        }
                        catch (UnauthorizedAccessException)
                        {
                            // Немає доступу до файлу — пропускаємо
                        }
                        catch
                        {
                            // Ігноруємо помилки, оскільки файл може бути в процесі використання
                        }
                    }
                }

                // --- 3) Застарілі сертифікати у CRT\ROOT та rootcert теки даних APPDATA ---
                string[] oldCertNames = new string[]
                {
                    "CRT\\ROOT\\19355711_31032015.crt", "CRT\\ROOT\\21680000_06092014.crt",
                    "CRT\\ROOT\\25885944_21052014.crt", "CRT\\ROOT\\31406759_27052014.crt",
                    "CRT\\ROOT\\alfa_cmp3.cer", "CRT\\ROOT\\CA-34F39E7B1A6103F6020000000100000035640200.cer",
                    "CRT\\ROOT\\CA-41CDBEF7B7ADD731020000000300000003000000.cer",
                    "CRT\\ROOT\\CA-568D7635ADFFE962020000000100000001000000.cer",
                    "CRT\\ROOT\\CA-56C8165F7646BB2602000000010000000E000000.cer",
                    "CRT\\ROOT\\CA-ACSKUSS-0107141.cer", "CRT\\ROOT\\CA-CMP-1-IDDM.cer",
                    "CRT\\ROOT\\CA-CMP-DFS-1.cer", "CRT\\ROOT\\CACMPServer-3B16CF5F7660050202000000010000001F000000.cer",
                    "CRT\\ROOT\\CANBU-CMP-170317.cer", "CRT\\ROOT\\CMP.cer", "CRT\\ROOT\\CMP1-UZ-051217.cer",
                    "CRT\\ROOT\\CMP-KEP-USS-2017_2.cer", "CRT\\ROOT\\CMP-Server-Informjust.cer",
                    "CRT\\ROOT\\CMP-USS-2017_2.cer", "CRT\\ROOT\\IVK_18122017.cer",
                    "CRT\\ROOT\\IVK_27032013_2.cer", "CRT\\ROOT\\mk-2015-tsp.cer", "CRT\\ROOT\\MK-2020.cer",
                    "CRT\\ROOT\\mk-2020-cmp2.cer", "CRT\\ROOT\\ndu3.cer", "CRT\\ROOT\\OCSP_2015.cer",
                    "CRT\\ROOT\\OCSP_dps.cer", "CRT\\ROOT\\UkrSibbank.cer",
                    "CRT\\ROOT\\USB-ACSK-CMP-2017-SIGN.cer", "CRT\\ROOT\\USC_16082015.crt",
                    "CRT\\ROOT\\UZ1.cer", "CRT\\ROOT\\UZ-141212.cer", "CRT\\ROOT\\UZ-2022.cer",
                    "CRT\\ROOT\\UZ-2022-OCSP.cer", "CRT\\ROOT\\UZ-2022-TSP.cer",
                    "CRT\\ROOT\\ZC_NBU_OCSP-DSTU.cer", "CRT\\ROOT\\ZC_NBU_OCSP-ECDSA.cer",
                    "CRT\\ROOT\\ZC_NBU_OCSP-RSA.cer", "CRT\\ROOT\\ЦСК_000035.crt", "CRT\\ROOT\\ЦСК_000022.crt",
                    "CRT\\ROOT\\ЦСК_000007.crt", "CRT\\ROOT\\credit_tsp.cer", "CRT\\ROOT\\credit_tsp2.cer",
                    "CRT\\ROOT\\CZOOCSP.cer", "CRT\\ROOT\\CZO-OCSP-2017.cer", "CRT\\ROOT\\CZOROOT.cer",
                    "CRT\\ROOT\\CZO-ROOT-2017.cer", "CRT\\ROOT\\DPS_03112016.cer", "CRT\\ROOT\\DPS_18122017.cer",
                    "CRT\\ROOT\\DPS_29052017.cer", "CRT\\ROOT\\DPS-2022-CA.cer",
                    "CRT\\ROOT\\DPS-2022-OCSP.cer", "CRT\\ROOT\\DPS-2022-TSP.cer",
                    "CRT\\ROOT\\FSS_NEW_2015.crt", "CRT\\ROOT\\IDD.cer", "CRT\\ROOT\\IDD_stat_gate.cer",
                    "CRT\\ROOT\\IVK_27032013_1.cer", "CRT\\ROOT\\IVK_OCSP_2014.cer",
                    "CRT\\ROOT\\IVK_OCSP_2017.cer", "CRT\\ROOT\\Masterkey-OCSP.cer",
                    "CRT\\ROOT\\mk-2015-oscp.cer", "CRT\\ROOT\\mk-2020-cmp.cer",
                    "CRT\\ROOT\\MK-CA_2021-2026.cer", "CRT\\ROOT\\MK-CMP1_2021-2026.cer",
                    "CRT\\ROOT\\MK-CMP2_2021-2026.cer", "CRT\\ROOT\\MK-OCSP_2021-2026.cer",
                    "CRT\\ROOT\\MK-TSP_2021-2026.cer", "CRT\\ROOT\\MKY_01062016.cer",
                    "CRT\\ROOT\\MKY_11122017.cer", "CRT\\ROOT\\NBU-CA-2020-CMP-1.cer",
                    "CRT\\ROOT\\NBU-CA-2020-CMP-2.cer", "CRT\\ROOT\\NBU-CA-2020-ECDSA-CMP.cer",
                    "CRT\\ROOT\\NBU-CA-2020-ECDSA-OCSP.cer", "CRT\\ROOT\\NBU-CA-2020-ECDSA-TSP.cer",
                    "CRT\\ROOT\\NBU-CA-2020-OCSP.cer", "CRT\\ROOT\\NBU-CA-2020-TSP.cer",
                    "CRT\\ROOT\\NBU-CC-2019-ECDSA-OCSP.cer", "CRT\\ROOT\\NBU-CC-2019-OCSP.cer",
                    "CRT\\ROOT\\NBU-CC-2019-RSA-OCSP.cer", "CRT\\ROOT\\ndu1.cer",
                    "CRT\\ROOT\\ndu2.cer", "CRT\\ROOT\\ndu4.cer", "CRT\\ROOT\\OCSP.cer",
                    "CRT\\ROOT\\OCSP_2021.cer", "CRT\\ROOT\\ocsp_informjust.cer",
                    "CRT\\ROOT\\OCSP_Oschadbank.cer", "CRT\\ROOT\\OCSP_Patent1.cer",
                    "CRT\\ROOT\\OCSP_Patent2.cer", "CRT\\ROOT\\OCSP_Privat.cer",
                    "CRT\\ROOT\\ocsp_privatb.cer", "CRT\\ROOT\\OCSP_UZ.cer", "CRT\\ROOT\\OCSP2021.cer",
                    "CRT\\ROOT\\OCSP-2103.cer", "CRT\\ROOT\\OCSP-071117.crt", "CRT\\ROOT\\OCSP160616.crt",
                    "CRT\\ROOT\\OCSP-251019.crt", "CRT\\ROOT\\OCSP-21042022.cer",
                    "CRT\\ROOT\\OCSP-Altersign-2017.cer", "CRT\\ROOT\\OCSP-Altersign-2018.cer",
                    "CRT\\ROOT\\OCSP-CZO-ECDSA2020.cer", "CRT\\ROOT\\OCSP-CZO-RSA2020.cer",
                    "CRT\\ROOT\\OCSP-DPSU-020419.cer", "CRT\\ROOT\\OCSPDSTU.crt",
                    "CRT\\ROOT\\OCSP-DSTU-CZO2020.cer", "CRT\\ROOT\\OCSP-ECDSA-CZO2020.cer",
                    "CRT\\ROOT\\OCSP-eSign-2021.cer", "CRT\\ROOT\\OCSP-IDDDFS-080218.cer",
                    "CRT\\ROOT\\OCSP-IDDDPS-080822.cer", "CRT\\ROOT\\OCSP-KNEDP_MVS-060919.cer",
                    "CRT\\ROOT\\OCSP-KNEDP-EM-2019.cer", "CRT\\ROOT\\OCSP-RSA-2017.cer",
                    "CRT\\ROOT\\OCSP-RSA-2018.cer", "CRT\\ROOT\\OCSP-RSA-CZO2020.cer",
                    "CRT\\ROOT\\OCSP-Server Justice.cer", "CRT\\ROOT\\OCSP-server-CA-Justice-ECDSA.cer",
                    "CRT\\ROOT\\OCSP-server-CA-Justice-RSA.cer", "CRT\\ROOT\\OCSP-Server-Informjust.cer",
                    "CRT\\ROOT\\OCSP-USS-2017_2.cer", "CRT\\ROOT\\OCSP-UZ-051217.cer",
                    "CRT\\ROOT\\OCSP-UZ-DSTU2020.cer", "CRT\\ROOT\\OCSP-UZ-ECDSA2020.cer",
                    "CRT\\ROOT\\OCSP-UZ-RSA2020.cer", "CRT\\ROOT\\oscp.crt", "CRT\\ROOT\\oscp-dstu.crt",
                    "CRT\\ROOT\\oscp-dstu_prosecutor.crt", "CRT\\ROOT\\oscp-dstu_UKRAGASBANK.crt",
                    "CRT\\ROOT\\oscp-ecdsa.crt", "CRT\\ROOT\\oscp-ecdsa_UKRAGASBANK.crt",
                    "CRT\\ROOT\\oscp-rsa.crt", "CRT\\ROOT\\oscp-rsa_UKRAGASBANK.crt", "CRT\\ROOT\\PB.cer",
                    "CRT\\ROOT\\QLB_05_05_2019.cer", "CRT\\ROOT\\QTST-DPSU-020419.cer",
                    "CRT\\ROOT\\STAT-IDD-2018c.cer", "CRT\\ROOT\\TIMEDSTU.crt",
                    "CRT\\ROOT\\treasury_CADSTU-g2.crt", "CRT\\ROOT\\treasury_OCSPDSTU-g2.crt",
                    "CRT\\ROOT\\treasury_TIMEDSTU-g2.crt", "CRT\\ROOT\\TSA-ACSKREE-090818.cer",
                    "CRT\\ROOT\\TSA-DKSU-170518.cer", "CRT\\ROOT\\TSA-IDDDFS-140218.cer",
                    "CRT\\ROOT\\TSA-Justice-ECDSA-261217.cer", "CRT\\ROOT\\TSA-Ukrpatent-270918.cer",
                    "CRT\\ROOT\\TSP.cer", "CRT\\ROOT\\tsp.crt", "CRT\\ROOT\\TSP_2021.cer",
                    "CRT\\ROOT\\tsp_informjust.cer", "CRT\\ROOT\\tsp_privat.cer", "CRT\\ROOT\\TSP_UZ.cer",
                    "CRT\\ROOT\\TSP2021.cer", "CRT\\ROOT\\TSP-21042022.cer",
                    "CRT\\ROOT\\TSP-ACSKUkraina-011117.cer", "CRT\\ROOT\\TSP-Altersign-2015.cer",
                    "CRT\\ROOT\\TSP-Altersign-2018.cer", "CRT\\ROOT\\tsp-dstu.crt",
                    "CRT\\ROOT\\tsp-dstu_prosecutor.crt", "CRT\\ROOT\\tsp-dstu_UKRAGASBANK.crt",
                    "CRT\\ROOT\\TSP-DSTU-UZ2020.cer", "CRT\\ROOT\\tsp-ecdsa.crt",
                    "CRT\\ROOT\\tsp-ecdsa_UKRAGASBANK.crt", "CRT\\ROOT\\TSP-ECDSA-UZ2020.cer",
                    "CRT\\ROOT\\TSP-eSign-2021.cer", "CRT\\ROOT\\TSP-IDDDPS-080822.cer",
                    "CRT\\ROOT\\TSP-KNEDP_MVS-040919.cer", "CRT\\ROOT\\TSP-KNEDP-EM-2019.cer",
                    "CRT\\ROOT\\tsp-rsa.crt", "CRT\\ROOT\\tsp-rsa_UKRAGASBANK.crt",
                    "CRT\\ROOT\\TSP-RSA_UZ2020.cer", "CRT\\ROOT\\TSP-RSA-2017.cer",
                    "CRT\\ROOT\\TSP-RSA-2018.cer", "CRT\\ROOT\\TSP-Server Justice.cer",
                    "CRT\\ROOT\\TSP-Server-Informjust.cer", "CRT\\ROOT\\TSP-UZ-051217.cer",
                    "CRT\\ROOT\\UA-00034051-2120_prosecutor.crt", "CRT\\ROOT\\UA-14360506-2110.crt",
                    "CRT\\ROOT\\UA-14360506-2120.crt", "CRT\\ROOT\\UA-14360506-2130.crt",
                    "CRT\\ROOT\\UA-23697280-2110.crt", "CRT\\ROOT\\UA-23697280-2120.crt",
                    "CRT\\ROOT\\UA-23697280-2130.crt", "CRT\\ROOT\\UkrSibbank OCSP-2018.cer",
                    "CRT\\ROOT\\UkrSibbank tsp-2018.cer", "CRT\\ROOT\\UkrSibbank-2018.cer",
                    "CRT\\ROOT\\USB-ACSK-CMP-2017-CRYPT.cer", "CRT\\ROOT\\USB-ACSK-CMP-2020-CRYPT.cer",
                    "CRT\\ROOT\\USB-ACSK-CMP-2020-SIGN.cer", "CRT\\ROOT\\USB-ACSK-OCSP-2017.cer",
                    "CRT\\ROOT\\USB-ACSK-OCSP-2020.cer", "CRT\\ROOT\\USB-ACSK-ROOT-2017.cer",
                    "CRT\\ROOT\\USB-ACSK-TSP-2017.cer", "CRT\\ROOT\\USB-ACSK-TSP-2020.cer",
                    "CRT\\ROOT\\USC_29_04_2019.cer", "CRT\\ROOT\\USS-2020-CMP-1.cer",
                    "CRT\\ROOT\\USS-2020-CMP-2.cer", "CRT\\ROOT\\USS-2020-OCSP.cer",
                    "CRT\\ROOT\\USS-2020-TSP.cer", "CRT\\ROOT\\UZ.cer", "CRT\\ROOT\\UZ-TSP-141212.cer",
                    "CRT\\ROOT\\ZC_NBU_root-DSTU.cer", "CRT\\ROOT\\ZC_NBU_root-ECDSA.cer",
                    "CRT\\ROOT\\ZC_NBU_root-RSA.cer", "CRT\\ROOT\\042BB7.cer",
                    "CRT\\ROOT\\25885944_C140610102209.crt", "CRT\\ROOT\\38516786-idd.cer",
                    "CRT\\ROOT\\39292197-idd.cer", "CRT\\ROOT\\acsk.crt", "CRT\\ROOT\\alfa_cmp4.cer",
                    "CRT\\ROOT\\alfa_ocsp.cer", "CRT\\ROOT\\alfa_tsp.cer", "CRT\\ROOT\\ca.crt",
                    "CRT\\ROOT\\CA-05E19E2CD92EA299010000000100000003010000.cer",
                    "CRT\\ROOT\\CA-05E19E2CD92EA299010000000100000025010000.cer",
                    "CRT\\ROOT\\CA-05E19E2CD92EA299020000000100000004010000.cer",
                    "CRT\\ROOT\\CA-05E19E2CD92EA299020000000100000026010000.cer",
                    "CRT\\ROOT\\CA-27F0CA960A2575950200000001000000CA060000.cer",
                    "CRT\\ROOT\\CA-27F0CA960A2575950200000001000000CB060000.cer",
                    "CRT\\ROOT\\CA-27F0CA960A2575950200000001000000CC060000.cer",
                    "CRT\\ROOT\\CA-34F39E7B1A6103F602000000010000003B640200.cer",
                    "CRT\\ROOT\\CA-34F39E7B1A6103F6020000000100000036640200.cer",
                    "CRT\\ROOT\\CA-41CDBEF7B7ADD731020000000300000004000000.cer",
                    "CRT\\ROOT\\CA-41CDBEF7B7ADD731020000000400000005000000.cer",
                    "CRT\\ROOT\\CA-56C8165F7646BB2602000000010000000F000000.cer",
                    "CRT\\ROOT\\CA-56C8165F7646BB26020000000100000010000000.cer",
                    "CRT\\ROOT\\CA-568D7635ADFFE962020000000100000002000000.cer",
                    "CRT\\ROOT\\CA-568D7635ADFFE962020000000100000003000000.cer",
                    "CRT\\ROOT\\CA-248197DDFAB977E50200000001000000B15A8103.cer",
                    "CRT\\ROOT\\CA-248197DDFAB977E50200000001000000B25A8103.cer",
                    "CRT\\ROOT\\CA-248197DDFAB977E50200000001000000595B8103.cer",
                    "CRT\\ROOT\\CA-21042022.cer", "CRT\\ROOT\\CA-ACSKDPSU-120416.cer",
                    "CRT\\ROOT\\CA-ACSKDPSU-TSP-120416.cer", "CRT\\ROOT\\CA-ACSKREE-090818.cer",
                    "CRT\\ROOT\\CA-ACSKREE-170316.cer", "CRT\\ROOT\\CA-ACSKREE-TSP-170316.cer",
                    "CRT\\ROOT\\CA-ACSKUkraina-011117.cer", "CRT\\ROOT\\CA-ACSKUSS-010714.cer",
                    "CRT\\ROOT\\CA-ACSKUSS-TSP-010714.cer", "CRT\\ROOT\\CA-Altersign-2015.cer",
                    "CRT\\ROOT\\CA-Altersign-2018.cer", "CRT\\ROOT\\CA-CMP1_2019-2024.cer",
                    "CRT\\ROOT\\CA-CMP-1depositsign.cer", "CRT\\ROOT\\CACMP1-KNEDP_MVS-130622.cer",
                    "CRT\\ROOT\\CA-CMP2_2019-2024.cer", "CRT\\ROOT\\CA-CMP-2depositsign.cer",
                    "CRT\\ROOT\\CA-CMP-2-IDDM.cer", "CRT\\ROOT\\CACMP2-KNEDP_MVS-130622.cer",
                    "CRT\\ROOT\\CA-CMP-3depositsign.cer", "CRT\\ROOT\\CA-CMP-4depositsign.cer",
                    "CRT\\ROOT\\CA-CMP-2018.cer", "CRT\\ROOT\\CA-CMP-DFS-2.cer", "CRT\\ROOT\\CA-CMP-KEP-2018.cer",
                    "CRT\\ROOT\\CACMPServer2-DIIA.cer", "CRT\\ROOT\\CACMPServer2-DPS.cer",
                    "CRT\\ROOT\\CACMPServer-3B16CF5F76600502020000000100000020000000.cer",
                    "CRT\\ROOT\\CACMPServer-5B44A5CE61920F83020000000100000003000000 .cer",
                    "CRT\\ROOT\\CACMPServer-5B44A5CE61920F83020000000100000004000000 .cer",
                    "CRT\\ROOT\\CACMPServer-D84EDA1BB9381E8020000000100000019000000.cer",
                    "CRT\\ROOT\\CACMPServer-DIIA.cer", "CRT\\ROOT\\CACMPServer-DPS.cer",
                    "CRT\\ROOT\\CA-DFS.cer", "CRT\\ROOT\\CADSTU.crt", "CRT\\ROOT\\CA-eSign-2021.cer",
                    "CRT\\ROOT\\CA-IDDDFS-080218.cer", "CRT\\ROOT\\CA-IDDDPS-080822.cer",
                    "CRT\\ROOT\\CA-IDDDPS-240919.cer", "CRT\\ROOT\\CA-IDDM-TSP.cer",
                    "CRT\\ROOT\\CA-Informjust_0804220.cer", "CRT\\ROOT\\CA-IVK-181212.cer",
                    "CRT\\ROOT\\CA-Justice.cer", "CRT\\ROOT\\CA-Justice-ECDSA-261217.cer",
                    "CRT\\ROOT\\CA-KNEDP_MVS-130622.cer", "CRT\\ROOT\\CA-Masterkey-181215.cer",
                    "CRT\\ROOT\\CA-Masterkey-TSP-181215.cer", "CRT\\ROOT\\CA-MVS-070217.cer",
                    "CRT\\ROOT\\CA-MVS-TSP-070217.cer", "CRT\\ROOT\\CANBU-170317.cer",
                    "CRT\\ROOT\\CANBU-CMP-KEP-170317.cer", "CRT\\ROOT\\CANBU-OCSP-170317.cer",
                    "CRT\\ROOT\\CANBU-TSP-170317.cer", "CRT\\ROOT\\CA-OCSP_2019-2024.cer",
                    "CRT\\ROOT\\CA-OCSP-2depositsign.cer", "CRT\\ROOT\\CA-OCSP-3depositsign.cer",
                    "CRT\\ROOT\\CA-OCSP-2018.cer", "CRT\\ROOT\\CAOCSP-ACSKUSS.cer",
                    "CRT\\ROOT\\CA-OCSPdepositsign.cer", "CRT\\ROOT\\CA-OCSP-DFS.cer",
                    "CRT\\ROOT\\CA-OCSP-IDDM.cer", "CRT\\ROOT\\CAOCSP-KNEDP_MVS-130622.cer",
                    "CRT\\ROOT\\CAOCSPServer-3B16CF5F76600502020000000100000005000000.cer",
                    "CRT\\ROOT\\CAOCSPServer-5B44A5CE61920F83020000000100000005000000 .cer",
                    "CRT\\ROOT\\CAOCSPServer-D84EDA1BB9381E802000000010000001A000000.cer",
                    "CRT\\ROOT\\CAOCSPServer-DIIA.cer", "CRT\\ROOT\\CAOCSPServer-DPS.cer",
                    "CRT\\ROOT\\CA-Oschadbank-TSP-201216.cer", "CRT\\ROOT\\CA-RSA-2depositsign.cer",
                    "CRT\\ROOT\\CA-RSA-2018.cer", "CRT\\ROOT\\CA-RSAdepositsign.cer",
                    "CRT\\ROOT\\CA-TSA-1depositsign.cer", "CRT\\ROOT\\CA-TSA-2depositsign.cer",
                    "CRT\\ROOT\\CA-TSP_2019-2024.cer", "CRT\\ROOT\\CA-TSP-2018.cer",
                    "CRT\\ROOT\\CA-TSPdepositsign.cer", "CRT\\ROOT\\CA-TSP-DFS.cer",
                    "CRT\\ROOT\\CATSP-KNEDP_MVS-130622.cer",
                    "CRT\\ROOT\\CATSPServer-2D8136B931012BA602000000010000001D000000 .cer",
                    "CRT\\ROOT\\CATSPServer-3004751DEF2C78AE02000000010000004A000000.cer",
                    "CRT\\ROOT\\CATSPServer-DIIA.cer", "CRT\\ROOT\\CATSPServer-DPS.cer",
                    "CRT\\ROOT\\CA-UIIV-300915.cer", "CRT\\ROOT\\CA-UIIV-TSP-300915.cer",
                    "CRT\\ROOT\\CA-Ukraina-291112.cer", "CRT\\ROOT\\CA-Ukrpatent-270918.cer",
                    "CRT\\ROOT\\CA-USC-080213.cer", "CRT\\ROOT\\CA-USC-271112.cer",
                    "CRT\\ROOT\\CA-USS-190617.cer", "CRT\\ROOT\\CA-USS-TSP-190617.cer",
                    "CRT\\ROOT\\CA-UZ-2015.cer", "CRT\\ROOT\\CA-UZ-051217.cer",
                    "CRT\\ROOT\\Cert_FSS_new_IDD.cer", "CRT\\ROOT\\cert_TSP.crt",
                    "CRT\\ROOT\\cert_TSPU.crt", "CRT\\ROOT\\cert14.crt", "CRT\\ROOT\\cert15.crt",
                    "CRT\\ROOT\\cmp_privat.cer", "CRT\\ROOT\\cmp_prosecutor.crt",
                    "CRT\\ROOT\\CMP1_2021.cer", "CRT\\ROOT\\CMP-1-21042022.cer",
                    "CRT\\ROOT\\CMP-1-DPSU-020419.cer", "CRT\\ROOT\\CMP1-IDDDFS-080218.cer",
                    "CRT\\ROOT\\CMP1-IDDDPS-080822.cer", "CRT\\ROOT\\CMP1-KNEDP_MVS-060919.cer",
                    "CRT\\ROOT\\CMP1-KNEDP-EM-2019.cer", "CRT\\ROOT\\CMP-1-UZ-DSTU2020.cer",
                    "CRT\\ROOT\\CMP2_2021.cer", "CRT\\ROOT\\CMP-2-21042022.cer",
                    "CRT\\ROOT\\CMP-2-DPSU-020419.cer", "CRT\\ROOT\\CMP2-IDDDFS-080218.cer",
                    "CRT\\ROOT\\CMP2-IDDDPS-080822.cer", "CRT\\ROOT\\CMP2-KNEDP_MVS-060919.cer",
                    "CRT\\ROOT\\CMP2-KNEDP-EM-2019.cer", "CRT\\ROOT\\CMP2-UZ-051217.cer",
                    "CRT\\ROOT\\CMP-2-UZ-DSTU2020.cer", "CRT\\ROOT\\CMP2021.cer",
                    "CRT\\ROOT\\CMP2021-KEP.cer", "CRT\\ROOT\\cmp-dstu.crt",
                    "CRT\\ROOT\\cmp-dstu_UKRAGASBANK.crt", "CRT\\ROOT\\cmp-ecdsa.crt",
                    "CRT\\ROOT\\cmp-ecdsa_UKRAGASBANK.crt", "CRT\\ROOT\\CMP-KEP.cer",
                    "CRT\\ROOT\\CMP-KEP-USS-2017_2 (1).cer", "CRT\\ROOT\\cmp-rsa.crt",
                    "CRT\\ROOT\\cmp-rsa_UKRAGASBANK.crt", "CRT\\ROOT\\CMP-RSA-2017.cer",
                    "CRT\\ROOT\\CMP-RSA-2018.cer", "CRT\\ROOT\\CMP-Server Justice KEP.cer",
                    "CRT\\ROOT\\CMP-server-CA-Justice-ECDSA.cer",
                    "CRT\\ROOT\\CMP-server-CA-Justice-RSA.cer", "CRT\\ROOT\\CMP-Server-Informjust-KEP.cer",
                    "CRT\\ROOT\\CMP-UZ-ECDSA2020.cer", "CRT\\ROOT\\CMP-UZ-RSA2020.cer",
                    "CRT\\ROOT\\credit_cmp.cer", "CRT\\ROOT\\credit_cmp2.cer",
                    "CRT\\ROOT\\credit_cmp3.cer", "CRT\\ROOT\\credit_ocsp.cer",
                    "CRT\\ROOT\\credit_ocsp2.cer", "CRT\\ROOT\\credit_qstp.cer",
                    "CRT\\ROOT\\ZC_NBU_OCSP-DSTU.cer", "CRT\\ROOT\\ZC_NBU_OCSP-ECDSA.cer",
                    "CRT\\ROOT\\ZC_NBU_OCSP-RSA.cer", "CRT\\ROOT\\CA-KS-160414.cer",
                    "CRT\\ROOT\\CA-KS-TSP-160414.cer", "CRT\\ROOT\\CA-KS-TSP-31102016.cer",
                    "CRT\\ROOT\\CMP1-UZ-051217.cer", "CRT\\ROOT\\UAKEY_TSP_2021-2023.cer",
                    "rootcert\\credit_tsp.cer", "rootcert\\credit_tsp2.cer", "rootcert\\CZOOCSP.cer",
                    "rootcert\\CZO-OCSP-2017.cer", "rootcert\\CZOROOT.cer",
                    "rootcert\\CZO-ROOT-2017.cer", "rootcert\\DPS_03112016.cer",
                    "rootcert\\DPS_18122017.cer", "rootcert\\DPS_29052017.cer",
                    "rootcert\\DPS-2022-CA.cer", "rootcert\\DPS-2022-OCSP.cer",
                    "rootcert\\DPS-2022-TSP.cer", "rootcert\\FSS_NEW_2015.crt", "rootcert\\IDD.cer",
                    "rootcert\\IDD_stat_gate.cer", "rootcert\\IVK_27032013_1.cer",
                    "rootcert\\IVK_OCSP_2014.cer", "rootcert\\IVK_OCSP_2017.cer",
                    "rootcert\\Masterkey-OCSP.cer", "rootcert\\mk-2015-oscp.cer",
                    "rootcert\\mk-2020-cmp.cer", "rootcert\\MK-CA_2021-2026.cer",
                    "rootcert\\MK-CMP1_2021-2026.cer", "rootcert\\MK-CMP2_2021-2026.cer",
                    "rootcert\\MK-OCSP_2021-2026.cer", "rootcert\\MK-TSP_2021-2026.cer",
                    "rootcert\\MKY_01062016.cer", "rootcert\\MKY_11122017.cer",
                    "rootcert\\NBU-CA-2020-CMP-1.cer", "rootcert\\NBU-CA-2020-CMP-2.cer",
                    "rootcert\\NBU-CA-2020-ECDSA-CMP.cer", "rootcert\\NBU-CA-2020-ECDSA-OCSP.cer",
                    "rootcert\\NBU-CA-2020-ECDSA-TSP.cer", "rootcert\\NBU-CA-2020-OCSP.cer",
                    "rootcert\\NBU-CA-2020-TSP.cer", "rootcert\\NBU-CC-2019-ECDSA-OCSP.cer",
                    "rootcert\\NBU-CC-2019-OCSP.cer", "rootcert\\NBU-CC-2019-RSA-OCSP.cer",
                    "rootcert\\ndu1.cer", "rootcert\\ndu2.cer", "rootcert\\ndu4.cer", "rootcert\\OCSP.cer",
                    "rootcert\\OCSP_2021.cer", "rootcert\\ocsp_informjust.cer",
                    "rootcert\\OCSP_Oschadbank.cer", "rootcert\\OCSP_Patent1.cer",
                    "rootcert\\OCSP_Patent2.cer", "rootcert\\OCSP_Privat.cer",
                    "rootcert\\ocsp_privatb.cer", "rootcert\\OCSP_UZ.cer", "rootcert\\OCSP2021.cer",
                    "rootcert\\OCSP-2103.cer", "rootcert\\OCSP-071117.crt", "rootcert\\OCSP160616.crt",
                    "rootcert\\OCSP-251019.crt", "rootcert\\OCSP-21042022.cer",
                    "rootcert\\OCSP-Altersign-2017.cer", "rootcert\\OCSP-Altersign-2018.cer",
                    "rootcert\\OCSP-CZO-ECDSA2020.cer", "rootcert\\OCSP-CZO-RSA2020.cer",
                    "rootcert\\OCSP-DPSU-020419.cer", "rootcert\\OCSPDSTU.crt",
                    "rootcert\\OCSP-DSTU-CZO2020.cer", "rootcert\\OCSP-ECDSA-CZO2020.cer",
                    "rootcert\\OCSP-eSign-2021.cer", "rootcert\\OCSP-IDDDFS-080218.cer",
                    "rootcert\\OCSP-IDDDPS-080822.cer", "rootcert\\OCSP-KNEDP_MVS-060919.cer",
                    "rootcert\\OCSP-KNEDP-EM-2019.cer", "rootcert\\OCSP-RSA-2017.cer",
                    "rootcert\\OCSP-RSA-2018.cer", "rootcert\\OCSP-RSA-CZO2020.cer",
                    "rootcert\\OCSP-Server Justice.cer", "rootcert\\OCSP-server-CA-Justice-ECDSA.cer",
                    "rootcert\\OCSP-server-CA-Justice-RSA.cer", "rootcert\\OCSP-Server-Informjust.cer",
                    "rootcert\\OCSP-USS-2017_2.cer", "rootcert\\OCSP-UZ-051217.cer",
                    "rootcert\\OCSP-UZ-DSTU2020.cer", "rootcert\\OCSP-UZ-ECDSA2020.cer",
                    "rootcert\\OCSP-UZ-RSA2020.cer", "rootcert\\oscp.crt", "rootcert\\oscp-dstu.crt",
                    "rootcert\\oscp-dstu_prosecutor.crt", "rootcert\\oscp-dstu_UKRAGASBANK.crt",
                    "rootcert\\oscp-ecdsa.crt", "rootcert\\oscp-ecdsa_UKRAGASBANK.crt",
                    "rootcert\\oscp-rsa.crt", "rootcert\\oscp-rsa_UKRAGASBANK.crt", "rootcert\\PB.cer",
                    "rootcert\\QLB_05_05_2019.cer", "rootcert\\QTST-DPSU-020419.cer",
                    "rootcert\\STAT-IDD-2018c.cer", "rootcert\\TIMEDSTU.crt",
                    "rootcert\\treasury_CADSTU-g2.crt", "rootcert\\treasury_OCSPDSTU-g2.crt",
                    "rootcert\\treasury_TIMEDSTU-g2.crt", "rootcert\\TSA-ACSKREE-090818.cer",
                    "rootcert\\TSA-DKSU-170518.cer", "rootcert\\TSA-IDDDFS-140218.cer",
                    "rootcert\\TSA-Justice-ECDSA-261217.cer", "rootcert\\TSA-Ukrpatent-270918.cer",
                    "rootcert\\TSP.cer", "rootcert\\tsp.crt", "rootcert\\TSP_2021.cer",
                    "rootcert\\tsp_informjust.cer", "rootcert\\tsp_privat.cer", "rootcert\\TSP_UZ.cer",
                    "rootcert\\TSP2021.cer", "rootcert\\TSP-21042022.cer",
                    "rootcert\\TSP-ACSKUkraina-011117.cer", "rootcert\\TSP-Altersign-2015.cer",
                    "rootcert\\TSP-Altersign-2018.cer", "rootcert\\tsp-dstu.crt",
                    "rootcert\\tsp-dstu_prosecutor.crt", "rootcert\\tsp-dstu_UKRAGASBANK.crt",
                    "rootcert\\TSP-DSTU-UZ2020.cer", "rootcert\\tsp-ecdsa.crt",
                    "rootcert\\tsp-ecdsa_UKRAGASBANK.crt", "rootcert\\TSP-ECDSA-UZ2020.cer",
                    "rootcert\\TSP-eSign-2021.cer", "rootcert\\TSP-IDDDPS-080822.cer",
                    "rootcert\\TSP-KNEDP_MVS-040919.cer", "rootcert\\TSP-KNEDP-EM-2019.cer",
                    "rootcert\\tsp-rsa.crt", "rootcert\\tsp-rsa_UKRAGASBANK.crt",
                    "rootcert\\TSP-RSA_UZ2020.cer", "rootcert\\TSP-RSA-2017.cer",
                    "rootcert\\TSP-RSA-2018.cer", "rootcert\\TSP-Server Justice.cer",
                    "rootcert\\TSP-Server-Informjust.cer", "rootcert\\TSP-UZ-051217.cer",
                    "rootcert\\UA-00034051-2120_prosecutor.crt", "rootcert\\UA-14360506-2110.crt",
                    "rootcert\\UA-14360506-2120.crt", "rootcert\\UA-14360506-2130.crt",
                    "rootcert\\UA-23697280-2110.crt", "rootcert\\UA-23697280-2120.crt",
                    "rootcert\\UA-23697280-2130.crt", "rootcert\\UkrSibbank OCSP-2018.cer",
                    "rootcert\\UkrSibbank tsp-2018.cer", "rootcert\\UkrSibbank-2018.cer",
                    "rootcert\\USB-ACSK-CMP-2017-CRYPT.cer", "rootcert\\USB-ACSK-CMP-2020-CRYPT.cer",
                    "rootcert\\USB-ACSK-CMP-2020-SIGN.cer", "rootcert\\USB-ACSK-OCSP-2017.cer",
                    "rootcert\\USB-ACSK-OCSP-2020.cer", "rootcert\\USB-ACSK-ROOT-2017.cer",
                    "rootcert\\USB-ACSK-TSP-2017.cer", "rootcert\\USB-ACSK-TSP-2020.cer",
                    "rootcert\\USC_29_04_2019.cer", "rootcert\\USS-2020-CMP-1.cer",
                    "rootcert\\USS-2020-CMP-2.cer", "rootcert\\USS-2020-OCSP.cer",
                    "rootcert\\USS-2020-TSP.cer", "rootcert\\UZ.cer", "rootcert\\UZ-TSP-141212.cer",
                    "rootcert\\ZC_NBU_root-DSTU.cer", "rootcert\\ZC_NBU_root-ECDSA.cer",
                    "rootcert\\ZC_NBU_root-RSA.cer", "rootcert\\042BB7.cer",
                    "rootcert\\25885944_C140610102209.crt", "rootcert\\38516786-idd.cer",
                    "rootcert\\39292197-idd.cer", "rootcert\\acsk.crt", "rootcert\\alfa_cmp4.cer",
                    "rootcert\\alfa_ocsp.cer", "rootcert\\alfa_tsp.cer", "rootcert\\ca.crt",
                    "rootcert\\CA-05E19E2CD92EA299010000000100000003010000.cer",
                    "rootcert\\CA-05E19E2CD92EA299010000000100000025010000.cer",
                    "rootcert\\CA-05E19E2CD92EA299020000000100000004010000.cer",
                    "rootcert\\CA-05E19E2CD92EA299020000000100000026010000.cer",
                    "rootcert\\CA-27F0CA960A2575950200000001000000CA060000.cer",
                    "rootcert\\CA-27F0CA960A2575950200000001000000CB060000.cer",
                    "rootcert\\CA-27F0CA960A2575950200000001000000CC060000.cer",
                    "rootcert\\CA-34F39E7B1A6103F602000000010000003B640200.cer",
                    "rootcert\\CA-34F39E7B1A6103F6020000000100000036640200.cer",
                    "rootcert\\CA-41CDBEF7B7ADD731020000000300000004000000.cer",
                    "rootcert\\CA-41CDBEF7B7ADD731020000000400000005000000.cer",
                    "rootcert\\CA-56C8165F7646BB2602000000010000000F000000.cer",
                    "rootcert\\CA-56C8165F7646BB26020000000100000010000000.cer",
                    "rootcert\\CA-568D7635ADFFE962020000000100000002000000.cer",
                    "rootcert\\CA-568D7635ADFFE962020000000100000003000000.cer",
                    "rootcert\\CA-248197DDFAB977E50200000001000000B15A8103.cer",
                    "rootcert\\CA-248197DDFAB977E50200000001000000B25A8103.cer",
                    "rootcert\\CA-248197DDFAB977E50200000001000000595B8103.cer",
                    "rootcert\\CA-21042022.cer", "rootcert\\CA-ACSKDPSU-120416.cer",
                    "rootcert\\CA-ACSKDPSU-TSP-120416.cer", "rootcert\\CA-ACSKREE-090818.cer",
                    "rootcert\\CA-ACSKREE-170316.cer", "rootcert\\CA-ACSKREE-TSP-170316.cer",
                    "rootcert\\CA-ACSKUkraina-011117.cer", "rootcert\\CA-ACSKUSS-010714.cer",
                    "rootcert\\CA-ACSKUSS-TSP-010714.cer", "rootcert\\CA-Altersign-2015.cer",
                    "rootcert\\CA-Altersign-2018.cer", "rootcert\\CA-CMP1_2019-2024.cer",
                    "rootcert\\CA-CMP-1depositsign.cer", "rootcert\\CACMP1-KNEDP_MVS-130622.cer",
                    "rootcert\\CA-CMP2_2019-2024.cer", "rootcert\\CA-CMP-2depositsign.cer",
                    "rootcert\\CA-CMP-2-IDDM.cer", "rootcert\\CACMP2-KNEDP_MVS-130622.cer",
                    "rootcert\\CA-CMP-3depositsign.cer", "rootcert\\CA-CMP-4depositsign.cer",
                    "rootcert\\CA-CMP-2018.cer", "rootcert\\CA-CMP-DFS-2.cer",
                    "rootcert\\CA-CMP-KEP-2018.cer", "rootcert\\CACMPServer2-DIIA.cer",
                    "rootcert\\CACMPServer2-DPS.cer",
                    "rootcert\\CACMPServer-3B16CF5F76600502020000000100000020000000.cer",
                    "rootcert\\CACMPServer-5B44A5CE61920F83020000000100000003000000 .cer",
                    "rootcert\\CACMPServer-5B44A5CE61920F83020000000100000004000000 .cer",
                    "rootcert\\CACMPServer-D84EDA1BB9381E8020000000100000019000000.cer",
                    "rootcert\\CACMPServer-DIIA.cer", "rootcert\\CACMPServer-DPS.cer",
                    "rootcert\\CA-DFS.cer", "rootcert\\CADSTU.crt", "rootcert\\CA-eSign-2021.cer",
                    "rootcert\\CA-IDDDFS-080218.cer", "rootcert\\CA-IDDDPS-080822.cer",
                    "rootcert\\CA-IDDDPS-240919.cer", "rootcert\\CA-IDDM-TSP.cer",
                    "rootcert\\CA-Informjust_0804220.cer", "rootcert\\CA-IVK-181212.cer",
                    "rootcert\\CA-Justice.cer", "rootcert\\CA-Justice-ECDSA-261217.cer",
                    "rootcert\\CA-KNEDP_MVS-130622.cer", "rootcert\\CA-Masterkey-181215.cer",
                    "rootcert\\CA-Masterkey-TSP-181215.cer", "rootcert\\CA-MVS-070217.cer",
                    "rootcert\\CA-MVS-TSP-070217.cer", "rootcert\\CANBU-170317.cer",
                    "rootcert\\CANBU-CMP-KEP-170317.cer", "rootcert\\CANBU-OCSP-170317.cer",
                    "rootcert\\CANBU-TSP-170317.cer", "rootcert\\CA-OCSP_2019-2024.cer",
                    "rootcert\\CA-OCSP-2depositsign.cer", "rootcert\\CA-OCSP-3depositsign.cer",
                    "rootcert\\CA-OCSP-2018.cer", "rootcert\\CAOCSP-ACSKUSS.cer",
                    "rootcert\\CA-OCSPdepositsign.cer", "rootcert\\CA-OCSP-DFS.cer",
                    "rootcert\\CA-OCSP-IDDM.cer", "rootcert\\CAOCSP-KNEDP_MVS-130622.cer",
                    "rootcert\\CAOCSPServer-3B16CF5F76600502020000000100000005000000.cer",
                    "rootcert\\CAOCSPServer-5B44A5CE61920F83020000000100000005000000 .cer",
                    "rootcert\\CAOCSPServer-D84EDA1BB9381E802000000010000001A000000.cer",
                    "rootcert\\CAOCSPServer-DIIA.cer", "rootcert\\CAOCSPServer-DPS.cer",
                    "rootcert\\CA-Oschadbank-TSP-201216.cer", "rootcert\\CA-RSA-2depositsign.cer",
                    "rootcert\\CA-RSA-2018.cer", "rootcert\\CA-RSAdepositsign.cer",
                    "rootcert\\CA-TSA-1depositsign.cer", "rootcert\\CA-TSA-2depositsign.cer",
                    "rootcert\\CA-TSP_2019-2024.cer", "rootcert\\CA-TSP-2018.cer",
                    "rootcert\\CA-TSPdepositsign.cer", "rootcert\\CA-TSP-DFS.cer",
                    "rootcert\\CATSP-KNEDP_MVS-130622.cer",
                    "rootcert\\CATSPServer-2D8136B931012BA602000000010000001D000000 .cer",
                    "rootcert\\CATSPServer-3004751DEF2C78AE02000000010000004A000000.cer",
                    "rootcert\\CATSPServer-DIIA.cer", "rootcert\\CATSPServer-DPS.cer",
                    "rootcert\\CA-UIIV-300915.cer", "rootcert\\CA-UIIV-TSP-300915.cer",
                    "rootcert\\CA-Ukraina-291112.cer", "rootcert\\CA-Ukrpatent-270918.cer",
                    "rootcert\\CA-USC-080213.cer", "rootcert\\CA-USC-271112.cer",
                    "rootcert\\CA-USS-190617.cer", "rootcert\\CA-USS-TSP-190617.cer",
                    "rootcert\\CA-UZ-2015.cer", "rootcert\\CA-UZ-051217.cer",
                    "rootcert\\Cert_FSS_new_IDD.cer", "rootcert\\cert_TSP.crt",
                    "rootcert\\cert_TSPU.crt", "rootcert\\cert14.crt", "rootcert\\cert15.crt",
                    "rootcert\\cmp_privat.cer", "rootcert\\cmp_prosecutor.crt",
                    "rootcert\\CMP1_2021.cer", "rootcert\\CMP-1-21042022.cer",
                    "rootcert\\CMP-1-DPSU-020419.cer", "rootcert\\CMP1-IDDDFS-080218.cer",
                    "rootcert\\CMP1-IDDDPS-080822.cer", "rootcert\\CMP1-KNEDP_MVS-060919.cer",
                    "rootcert\\CMP1-KNEDP-EM-2019.cer", "rootcert\\CMP-1-UZ-DSTU2020.cer",
                    "rootcert\\CMP2_2021.cer", "rootcert\\CMP-2-21042022.cer",
                    "rootcert\\CMP-2-DPSU-020419.cer", "rootcert\\CMP2-IDDDFS-080218.cer",
                    "rootcert\\CMP2-IDDDPS-080822.cer", "rootcert\\CMP2-KNEDP_MVS-060919.cer",
                    "rootcert\\CMP2-KNEDP-EM-2019.cer", "rootcert\\CMP2-UZ-051217.cer",
                    "rootcert\\CMP-2-UZ-DSTU2020.cer", "rootcert\\CMP2021.cer",
                    "rootcert\\CMP2021-KEP.cer", "rootcert\\cmp-dstu.crt",
                    "rootcert\\cmp-dstu_UKRAGASBANK.crt", "rootcert\\cmp-ecdsa.crt",
                    "rootcert\\cmp-ecdsa_UKRAGASBANK.crt", "rootcert\\CMP-KEP.cer",
                    "rootcert\\CMP-KEP-USS-2017_2 (1).cer", "rootcert\\cmp-rsa.crt",
                    "rootcert\\cmp-rsa_UKRAGASBANK.crt", "rootcert\\CMP-RSA-2017.cer",
                    "rootcert\\CMP-RSA-2018.cer", "rootcert\\CMP-Server Justice KEP.cer",
                    "rootcert\\CMP-server-CA-Justice-ECDSA.cer",
                    "rootcert\\CMP-server-CA-Justice-RSA.cer", "rootcert\\CMP-Server-Informjust-KEP.cer",
                    "rootcert\\CMP-UZ-ECDSA2020.cer", "rootcert\\CMP-UZ-RSA2020.cer",
                    "rootcert\\credit_cmp.cer", "rootcert\\credit_cmp2.cer",
                    "rootcert\\credit_cmp3.cer", "rootcert\\credit_ocsp.cer",
                    "rootcert\\credit_ocsp2.cer", "rootcert\\credit_qstp.cer",
                    "rootcert\\ZC_NBU_OCSP-DSTU.cer", "rootcert\\ZC_NBU_OCSP-ECDSA.cer",
                    "rootcert\\ZC_NBU_OCSP-RSA.cer", "rootcert\\CA-KS-160414.cer",
                    "rootcert\\CA-KS-TSP-160414.cer", "rootcert\\CA-KS-TSP-31102016.cer",
                    "rootcert\\CMP1-UZ-051217.cer", "rootcert\\ЦСК_000007.crt",
                    "rootcert\\ЦСК_000022.crt", "rootcert\\19355711_31032015.crt",
                    "rootcert\\21680000_06092014.crt", "rootcert\\25885944_21052014.crt",
                    "rootcert\\31406759_27052014.crt", "rootcert\\alfa_cmp3.cer",
                    "rootcert\\CA-34F39E7B1A6103F6020000000100000035640200.cer",
                    "rootcert\\CA-41CDBEF7B7ADD731020000000300000003000000.cer",
                    "rootcert\\CA-568D7635ADFFE962020000000100000001000000.cer",
                    "rootcert\\CA-56C8165F7646BB2602000000010000000E000000.cer",
                    "rootcert\\CA-ACSKUSS-0107141.cer", "rootcert\\CA-CMP-1-IDDM.cer",
                    "rootcert\\CA-CMP-DFS-1.cer",
                    "rootcert\\CACMPServer-3B16CF5F7660050202000000010000001F000000.cer",
                    "rootcert\\CANBU-CMP-170317.cer", "rootcert\\CMP.cer",
                    "rootcert\\CMP1-UZ-051217.cer", "rootcert\\CMP-KEP-USS-2017_2.cer",
                    "rootcert\\CMP-Server-Informjust.cer", "rootcert\\CMP-USS-2017_2.cer",
                    "rootcert\\IVK_18122017.cer", "rootcert\\IVK_27032013_2.cer",
                    "rootcert\\mk-2015-tsp.cer", "rootcert\\MK-2020.cer",
                    "rootcert\\mk-2020-cmp2.cer", "rootcert\\ndu3.cer", "rootcert\\OCSP_2015.cer",
                    "rootcert\\OCSP_dps.cer", "rootcert\\UkrSibbank.cer",
                    "rootcert\\USB-ACSK-CMP-2017-SIGN.cer", "rootcert\\USC_16082015.crt",
                    "rootcert\\UZ1.cer", "rootcert\\UZ-141212.cer", "rootcert\\UZ-2022.cer",
                    "rootcert\\UZ-2022-OCSP.cer", "rootcert\\UZ-2022-TSP.cer",
                    "rootcert\\ZC_NBU_OCSP-DSTU.cer", "rootcert\\ZC_NBU_OCSP-ECDSA.cer",
                    "rootcert\\ZC_NBU_OCSP-RSA.cer", "rootcert\\ЦСК_000035.crt",
                    "rootcert\\UAKEY_TSP_2021-2023.cer"
                };

                string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config\\global_client.config");

                // Тека даних береться з параметра APPDATA глобальної конфігурації
                string appDataPath = AppDomain.CurrentDomain.BaseDirectory;
                Uri urlLocalPath = new Uri(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
                // GetDirectoryName drops the file name, so the example above yields "C:\Prog"
                // without a trailing separator. Path.Combine in the loop below adds the separator
                // when it joins this folder with a certificate entry.
                string strFolder = Path.GetDirectoryName(urlLocalPath.LocalPath);

                // ZvitConfig.GetGblConfig supplies the global configuration as an XmlDocument. The
                // code treats null as "no configuration available". In that case appDataPath keeps
                // the BaseDirectory value assigned just above, and the assembly-folder fallback is
                // not used.
                System.Xml.XmlDocument doc = ZvitConfig.GetGblConfig();
                // The data folder ends up as one of three values. With no configuration (null) it
                // is BaseDirectory. With configuration whose APPDATA is D:\Data it is D:\Data.
                // With configuration whose APPDATA is null or empty it is strFolder. So the
                // assembly folder is chosen only when configuration loads but does not provide the
                // value.
                if (doc != null)
                {
                    // The result of GetGblValue replaces the BaseDirectory default
                    // unconditionally, so a null or empty result has to be caught by the check
                    // that follows. A non-empty value is used exactly as returned. A relative
                    // value stays relative after Path.Combine and is resolved against the
                    // process's current directory when the files are checked and deleted. A
                    // whitespace-only value also counts as non-empty, so IsNullOrEmpty does not
                    // replace it.
                    appDataPath = ZvitConfig.GetGblValue(doc, "APPDATA");
                }

                // Якщо APPDATA не задано, використовуємо теку збірки
                if (string.IsNullOrEmpty(appDataPath))
                {
                    // This is the fallback for a loaded configuration whose APPDATA is null or
                    // empty. With the earlier example the certificate entries are then resolved
                    // under C:\Prog, the folder of the assembly containing this code. That folder
                    // is not necessarily the BaseDirectory that pass 1 used.
                    appDataPath = strFolder;
                }

                // Entries are relative to the data folder and sit under its CRT\ROOT and rootcert
                // subfolders, checked in array order. Some names appear more than once in the
                // array. A repeat finds the file already gone and costs only one File.Exists call,
                // so adding or removing duplicates does not change the result. If neither
                // subfolder exists, every check returns false without throwing, and the loop
                // finishes having deleted nothing.
                foreach (string certName in oldCertNames)
                {
                    // For example, a data folder D:\Data and the entry "rootcert\\CMP.cer" give
                    // D:\Data\rootcert\CMP.cer. As in pass 1, Combine sits outside the per-file
                    // try. An entry Combine rejects therefore ends the method through the outer
                    // catch and leaves the later entries in the list unchecked.
                    string fullPath = Path.Combine(appDataPath, certName);
                    // Each certificate path gets its own guard, so a protected or locked file
                    // skips only itself. Both catch branches continue with the next entry, and
                    // since this is the last pass, a failure caught here has no later step left to
                    // cancel.
                    try
                    {
                        // File.Exists returns false without throwing for a missing file, a missing
                        // CRT\ROOT or rootcert folder, a malformed path, or a path it cannot check
                        // for lack of rights. Every one of those cases simply skips to the next
                        // name. A directory that happens to bear one of these names is also left
                        // in place, because File.Exists does not report directories.
                        if (File.Exists(fullPath))
                        {
                            // File.Delete removes the certificate file permanently. A read-only
                            // file throws UnauthorizedAccessException, and a file held open by
                            // another process usually throws IOException. Both are swallowed, so
                            // such a file remains and is retried on the next call. Deleting a file
                            // here only affects what later code finds in these folders; no
                            // certificate store is touched, only files on disk.
                            File.Delete(fullPath);
                        }
                    }
                    catch (UnauthorizedAccessException)
                    {
                        // Немає доступу до файлу — пропускаємо
                    }
                    catch
                    {
                        // Помилка видалення != помилка запуску програми
                    }
                }
            }
            catch
            {
                // Помилка очищення не повинна заважати запуску
            }
        }
    }
}
