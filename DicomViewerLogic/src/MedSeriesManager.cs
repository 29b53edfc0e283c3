/*
 * Shares loaded DICOM series between callers by key, so a series that is opened twice is loaded by
 * the native wrapper only once. LoadSeries derives a key from the first file given, or the first
 * file in a folder. It either reuses and reference-counts an existing entry with that key, or
 * loads the series through ImageViewerWrapper and records the native pointer. ReleaseSeries finds
 * the entry by pointer, drops one reference, and frees the native series and its entry only when
 * no references remain. Each LoadSeries call therefore needs one matching ReleaseSeries before the
 * memory is freed.
 */
using Dicom;
using DicomViewerInterop;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace DicomViewer.Logic
{
    public class MedSeriesManager
    {
        public static MedSeriesManager Instance { get; set; }

        /// <summary>
        /// key=患者姓名+SeriesInstanceUID，value为序列的指针
        /// </summary>
        private Dictionary<string,SeriesInfo>AllSeries { get; set; }

        static MedSeriesManager()
        {
            Instance = new MedSeriesManager();
        }

        public MedSeriesManager()
        {
            AllSeries = new Dictionary<string,SeriesInfo>();
        }

        /// <summary>
        /// 加载文件夹中的dicom文件生成医学数据
        /// </summary>
        public IntPtr LoadSeries(string folder)
        {
            SeriesInfo info = null;
            string seriesKey = this.GetPatientNameAndSeriesInstanceUidFromFolder(folder);

            //如果已有该序列
            if (this.AllSeries.ContainsKey(seriesKey))
            {
                info = this.AllSeries[seriesKey];
                info.AddRef();
                return info.SeriesPtr;
            }
            else
            {
                IntPtr seriesPtr = ImageViewerWrapper.LoadDicomSeries(folder);
                // A new entry starts at one reference, which belongs to this caller.
                info = new SeriesInfo() {PatientNameAndSeriesInstanceUid = seriesKey,SeriesPtr = seriesPtr};
                this.AllSeries[seriesKey] = info;
                return info.SeriesPtr;
            }
        }

        public IntPtr LoadSeries(IEnumerable<string>filePaths)
        {
            SeriesInfo info = null;
            string seriesKey = this.GetPatientNameAndSeriesInstanceUidFromFiles(filePaths);

            //如果已有该序列
            if (this.AllSeries.ContainsKey(seriesKey))
            {
                info = this.AllSeries[seriesKey];
                info.AddRef();
                return info.SeriesPtr;
            }
            else
            {
                IntPtr seriesPtr = ImageViewerWrapper.LoadDicomFileList(filePaths.ToArray());
                info = new SeriesInfo() {PatientNameAndSeriesInstanceUid = seriesKey,SeriesPtr = seriesPtr};
                this.AllSeries[seriesKey] = info;
                return info.SeriesPtr;
            }
        }

        /// <summary>
        /// 释放指定序列
        /// </summary>
        /// <param name="seriesPtr">序列指针</param>
        public void ReleaseSeries(IntPtr seriesPtr)
        {
            // Entries are found by pointer with a linear search over all stored values.
            SeriesInfo info = this.AllSeries.Values.FirstOrDefault(s=>s.SeriesPtr==seriesPtr);

            //如果没找到对应的序列，可能不是windows平台加载的序列,程序无法处理
            if (info == null) return;

            //如果引用次数大于0则不释放序列
            if(!info.Unref()) return;

            // For example, two loads of one key give RefTimes 2: the first release leaves 1 and
            // returns, and the second reaches 0, frees the native series and removes the entry.
            if (this.AllSeries.ContainsKey(info.PatientNameAndSeriesInstanceUid))
            {
                ImageViewerWrapper.ReleaseMedSeries(info.SeriesPtr);
                this.AllSeries.Remove(info.PatientNameAndSeriesInstanceUid);
            }
        }

        /// <summary>
        /// 获取指定文件夹下的第一个图像的SeriesInstanceUid
        /// </summary>
        /// <param name="folder">文件夹</param>
        /// <returns>序列UID</returns>
        private string GetSeriesInstanceUidFromFolder(string folder)
        {
            // Directory.GetFiles lists only the folder's top level, not its subfolders.
            string[] allFiles = Directory.GetFiles(folder);
            return this.GetSeriesInstanceUidFromFiles(allFiles);
        }

        /// <summary>
        /// 获取指定文件的SeriesInstanceUid
        /// </summary>
        /// <param name="filesPath">文件列表</param>
        /// <returns>序列UID</returns>
        private string GetSeriesInstanceUidFromFiles(IEnumerable<string>filesPath)
        {
            // Files that fail to open or parse are skipped, so the UID comes from the first
            // readable file. No files, or none readable, gives string.Empty.
            foreach (string filePath in filesPath)
            {
                try
                {
                    DicomFile dicomFile = DicomFile.Open(filePath);
                    string seriesUID = dicomFile.Dataset.GetString(DicomTag.SeriesInstanceUID);

                    return seriesUID;
                }
                catch(Exception ex)
                {
                    continue;
                }
            }

            return string.Empty;
        }

        private string GetPatientNameAndSeriesInstanceUidFromFolder(string folder)
        {
            string[] allFiles = Directory.GetFiles(folder);
            return this.GetPatientNameAndSeriesInstanceUidFromFiles(allFiles);
        }

        private string GetPatientNameAndSeriesInstanceUidFromFiles(IEnumerable<string>filesPath)
        {
            // The loop returns on its first file either way, so only the first path decides the
            // key. An empty list falls through to string.Empty, which every such load then shares.
            foreach (string filePath in filesPath)
            {
                try
                {
                    DicomFile dicomFile = DicomFile.Open(filePath);
                    string patientName = dicomFile.Dataset.GetString(DicomTag.PatientName);
                    string seriesDescription = dicomFile.Dataset.GetString(DicomTag.SeriesDescription);
                    string seriesUID = dicomFile.Dataset.GetString(DicomTag.SeriesInstanceUID);
                    string height = dicomFile.Dataset.GetString(DicomTag.Rows);
                    // A null or empty Rows value becomes an empty string in the key, and the same
                    // holds for Columns below.
                    height = string.IsNullOrEmpty(height) ? "" : height;
                    string width = dicomFile.Dataset.GetString(DicomTag.Columns);
                    width = string.IsNullOrEmpty(width) ? "" : width;
                    int instanceNumber = 0;
                    try
                    {
                        string instanceNumberText = dicomFile.Dataset.GetString(DicomTag.InstanceNumber);
                        // An empty instance number counts as 0, and the inner catch also leaves 0
                        // when the text is not an integer.
                        instanceNumberText = string.IsNullOrEmpty(instanceNumberText) ? "0" : instanceNumberText;
                        instanceNumber = Convert.ToInt32(instanceNumberText);
                    }
                    catch { }
                    string modality = dicomFile.Dataset.GetString(DicomTag.Modality);
                    // XA is matched in any case, with surrounding spaces ignored, and gets a new
                    // GUID, so every XA load becomes a separate entry.
                    if (modality.Trim().ToLower() == "xa")
                    {
                        return Guid.NewGuid().ToString();
                    }
                    else
                    {
                        // The parts are joined without separators, e.g. name P, description D, UID
                        // 1.2.3, 512 rows, 512 columns and instance 7 give PD1.2.35125127.
                        return patientName + seriesDescription + seriesUID + height + width + instanceNumber.ToString();
                    }
                }
                catch (Exception ex)
                {
                    // Any failure on the first file, including in the tag reads above, yields a
                    // fresh GUID instead of trying the next file.
                    return Guid.NewGuid().ToString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 序列信息
        /// </summary>
        internal class SeriesInfo
        {
            public int RefTimes { get; set; }
            public string PatientNameAndSeriesInstanceUid { get; set; } //该序列的key:患者姓名+SeriesInstanceUID
            public IntPtr SeriesPtr { get; set; }

            public SeriesInfo()
            {
                this.RefTimes = 1;//创建后引用增加1
            }

            /// <summary>
            /// 该序列的引用关系有改变
            /// </summary>
            public void AddRef()
            {
                ++this.RefTimes;
            }

            /// <summary>
            /// 该序列的引用关系有改变
            /// </summary>
            public bool Unref()
            {
                --this.RefTimes;
                // Returns true once the count drops below 1, which tells ReleaseSeries to free the
                // series.
                return this.RefTimes < 1;
            }
        }
    }
}
