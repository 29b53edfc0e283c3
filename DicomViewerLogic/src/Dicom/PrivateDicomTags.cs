/*
 * Registers private DICOM tag definitions with the library's default dictionary and declares the
 * group 3001 tags that rely on them. Initialize first loads every XML file in a folder beside the
 * executable. It then loads an embedded copy of the bundled tag file, but only when that folder
 * has no file of the same name. Initialize swallows all exceptions, so a failure in the folder
 * step also skips the embedded step.
 */
using Dicom;
using System;
using System.IO;
using System.Reflection;

namespace DicomViewer.Logic.Dicom
{
    public class PrivateDicomTags
    {
        const string EntryDir    = @".\PrivateTagEntry";
        const string JalnoRenTagsFileName = "JalnoRenPrivateTags.xml";

        public const string CreatorName = "Bee DICOM Viewer Private Creator";

        #region Tags

        /// <summary>
        /// All three tags use CreatorName as their private creator in group 3001.
        /// </summary>
        public static DicomTag JalnoRenFusionPrivateCreator = new DicomTag(0x3001, 0x0010, PrivateDicomTags.CreatorName);

        public static DicomTag RegistrationMatrix = new DicomTag(0x3001, 0x0001, PrivateDicomTags.CreatorName); // 配准矩阵数据
        public static DicomTag ReferenceUID = new DicomTag(0x3001, 0x0002, PrivateDicomTags.CreatorName); // 参考影像UID
        #endregion


        #region StaticInit

        public static void Initialize()
        {
            try
            {
                InitializeFromEntryDir();
                InitializeFromResource();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// 从本机目录加载，主要用来动态更新标签文件
        /// </summary>
        public static void InitializeFromEntryDir()
        {
            // The relative path resolves against the executable's folder, wherever the program is
            // started from.
            string entryDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, EntryDir));
            // A missing folder is not treated as an error, and the embedded file is still loaded
            // afterwards.
            if (!Directory.Exists(entryDir))
            {
                return;
            }
            string[] files = Directory.GetFiles(entryDir, "*.xml");
            foreach (var file in files)
            {
                DicomDictionary.Default.Load(file, DicomDictionaryFormat.XML);
            }
        }

        /// <summary>
        /// 从资源文件加载
        /// </summary>
        public static void InitializeFromResource()
        {
            string entryDir = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, EntryDir));
            string jalnoRenFilePath = Path.Combine(entryDir, JalnoRenTagsFileName);
            // When the folder already holds this file, InitializeFromEntryDir has loaded it, so
            // the embedded copy is skipped to avoid loading the same definitions twice.
            if (!File.Exists(jalnoRenFilePath))
            {
                Assembly assembly = Assembly.GetExecutingAssembly();
                string baseNamespace = assembly.GetName().Name;
                using Stream stream = assembly.GetManifestResourceStream(baseNamespace + "." + JalnoRenTagsFileName);
                // Load takes a file path here, so the resource bytes pass through a temporary file
                // that is deleted after loading.
                string tempFileName = Path.GetTempFileName();
                byte[] bytes = new byte[stream.Length];
                stream.Read(bytes, 0, bytes.Length);
                File.WriteAllBytes(tempFileName, bytes);
                DicomDictionary.Default.Load(tempFileName, DicomDictionaryFormat.XML);
                File.Delete(tempFileName);
            }
        }
        #endregion
    }
}
