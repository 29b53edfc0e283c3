/*
 * Reads or writes the language setting kept in a per-user XML parameter file under the roaming
 * application-data folder. With no arguments it prints the stored language, or a default taken
 * from the user's locale when no file exists. With an argument it stores that argument as the
 * language, loading any existing file first so only that field changes. Errors are printed to the
 * console rather than ending the process.
 */
using DicomViewer.Common;
using DicomViewer.Data.Dtos;
using DicomViewer.Logic.Common;
using System;
using System.IO;

namespace DicomViewerSetup.ConfigFileMana
{
    class Program
    {
        public static readonly string ParaConfigPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\Config";
        public static readonly string ParaConfigFile = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\BeeViewer\Config\paraConfig.xml";

        static void Main(string[] args)
        {
            // Console.Write adds no newline, so the output is just the language text.
            if (args.Length == 0)
            {
                Console.Write(GetConfigLanguage());
            }
            else
            {
                // Only the first argument is used; any others are ignored.
                UpdateLanguage(args[0]);
            }
        }

        private static string GetConfigLanguage()
        {
            // This value remains only if the locale lookup itself throws.
            string lang = "en-US";
            try
            {
                // The locale default stays when there is no file or reading it throws; a readable
                // file's Language replaces it.
                lang = InitDefaultLanguage();
                if (File.Exists(ParaConfigFile))
                {
                    ParaConfigDto paraConfigDto = CommonXmlSerializer.DeserializeFromFile<ParaConfigDto>(ParaConfigFile);
                    lang = paraConfigDto.Language;
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
            return lang;
        }

        private static string InitDefaultLanguage()
        {
            ushort lcid = Win32Api.GetUserDefaultLCID();
            if (lcid == 0x804u) // 中文简体
            {
                return "zh-CN";
            }
            else if (lcid == 0x40Cu) // 法语
            {
                return "French";
            }
            // Any locale other than the two matched falls back to en-US.
            return "en-US";
        }

        private static void UpdateLanguage(string language)
        {
            try
            {
                if (!Directory.Exists(ParaConfigPath))
                {
                    Directory.CreateDirectory(ParaConfigPath);
                }

                // With no existing file, the new object has only Language set.
                ParaConfigDto paraConfigDto = new ParaConfigDto();
                if (File.Exists(ParaConfigFile))
                {
                    paraConfigDto = CommonXmlSerializer.DeserializeFromFile<ParaConfigDto>(ParaConfigFile);
                }
                paraConfigDto.Language = language;

                // The whole object is written back, replacing the file.
                CommonXmlSerializer.SerializeToFile(ParaConfigFile, paraConfigDto);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.ToString());
            }
        }
    }
}
