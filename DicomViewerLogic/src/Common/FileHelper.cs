/*
 * Reads and writes whole text files, as one string or as lines, using the system default encoding
 * in every method. Readers check that the file exists first; writers do not.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DicomViewer.Logic.Common
{
    public class FileHelper
    {
        public static string ReadAllStringFromFile(string filePath)
        {
            string contents = "";
            if (File.Exists(filePath))
            {
                // A missing file gives an empty string; read errors still throw.
                contents = File.ReadAllText(filePath, Encoding.Default);    
            }
            return contents;
        }

        public static void WriteStringToFile(string filePath, string contents)
        {
            File.WriteAllText(filePath, contents, Encoding.Default);
        }

        public static List<string> ReadAllLinesFromFile(string filePath)
        {
            // The list starts empty, so a missing file or a swallowed failure still returns a
            // non-null list.
            List<string> contents = new List<string>();
            try
            {
                if (File.Exists(filePath))
                {
                    // Any read failure gives an empty list.
                    contents = File.ReadAllLines(filePath, Encoding.Default).ToList();
                }
            }
            catch (Exception ex)
            {
                
            }
            return contents;
        }

        public static void WriteLinesToFile(string filePath, string[] lines)
        {
            // Creates the file or replaces its contents, with no exception handling, so write
            // failures reach the caller.
            File.WriteAllLines(filePath, lines, Encoding.Default);
        }
    }
}
