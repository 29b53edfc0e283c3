/*
 * A command-line tool that either records or deletes the contents of its own base directory. Given
 * "whitefile", it writes the names of the files and folders directly in that directory into
 * WhiteList.txt there. Given "uninstallfile", it reads that list back and deletes each named
 * entry. The list must be generated before deleting. While generating, GetFiles overwrites the
 * list, GetFolders appends to it, and the list's own name is appended last, so the list is deleted
 * along with everything else.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;

namespace DicomViewerSetup.UninstallFile
{
    class Program
    {
        /// <summary>
        /// The argument keywords are expected in lower case, because the first argument is lowered
        /// before it is compared.
        /// </summary>
        const string argWhiteFile = "whitefile";
        const string argUninstallFile = "uninstallfile";
        const string whiteFileName = "WhiteList.txt";
        static void Main(String[] args)
        {
            try
            {
                ArgsManage(args);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }

        private static void ArgsManage(string[] args)
        {
            if (args.Length>0)
            {
                // Only the first argument is read, so "WhiteFile" also matches. Extra arguments,
                // or an unknown first argument, do nothing.
                string argsLower = args[0].ToLower();
                if (argsLower == argWhiteFile)
                {
                    GenerateWhitelist();
                }
                else if (argsLower == argUninstallFile)
                {
                    DeleteByWhiteFile();
                }
            }
        }

        private static string GetWhiteFilePath()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            return Path.Combine(path, whiteFileName);
        }
        private static void GenerateWhitelist()
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;

            try
            {
                // The order matters: GetFiles truncates any old list with WriteAllLines, and
                // GetFolders then appends. Swapping the two calls would erase the folder names.
                GetFiles(path);
                GetFolders(path);
                // Appended without a newline; every line written before ends in one, so the list's
                // own name stands on the last line.
                File.AppendAllText(GetWhiteFilePath(), whiteFileName);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
        public static void GetFiles(string path)
        {

            // Only the top level is listed. If WhiteList.txt already exists, it appears here and
            // again at the end, which is harmless because a missing entry is skipped during
            // deletion.
            string[] files = Directory.GetFiles(path);
            ArrayList fileContent = new ArrayList();

            foreach (string filepath in files)
            {
                fileContent.Add(Path.GetFileName(filepath));
            }
            File.WriteAllLines(GetWhiteFilePath(), (string[])fileContent.ToArray(typeof(string)));
        }

        public static void GetFolders(string path)
        {
            string[] filePaths = System.IO.Directory.GetDirectories(path);
            ArrayList folderContent = new ArrayList();
            foreach (var folderpath in filePaths)
            {
                // For a directory path, GetFileName returns the folder's last segment, giving a
                // name relative to the base directory.
                folderContent.Add(Path.GetFileName(folderpath));
               
            }
            File.AppendAllLines(GetWhiteFilePath(), (string[])folderContent.ToArray(typeof(string)));
        }

        private static void DeleteByWhiteFile()
        {
            try
            {
                string whiteFilePath = GetWhiteFilePath();
                // Without a list, nothing is deleted.
                if (File.Exists(whiteFilePath))
                {
                    DeleteFilesOrDirectory(File.ReadAllLines(whiteFilePath));
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
        }
        
        public static void DeleteFilesOrDirectory(string[] WhiteListFiles)
        {
            string path = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var item in WhiteListFiles)
            {
                // Each line is taken as a name relative to the base directory.
                string fullFilePath = Path.Combine(path, item);
                // Directories are checked first and deleted recursively, together with their
                // contents.
                if (Directory.Exists(fullFilePath))
                {
             
                    // Each entry has its own try block, so one failed delete is logged and the
                    // remaining entries are still processed.
                    try
                    {
                     
                        Directory.Delete(fullFilePath,true);   
                     }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }

                }
                else if (File.Exists(fullFilePath))
                {
                    try
                    {

                      
                        File.Delete(fullFilePath);
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine(e.ToString());
                    }

                }
            }
        }
    }
}
