/*
 * Loads DICOM images from folders on disk and reports them to a caller through callbacks while the
 * scan runs. Both directory methods list files, cut the list into chunks of 200, and check and
 * parse each chunk in parallel with DicomUtil. After each chunk they send a progress call carrying
 * the chunk count and the finished-chunk number. They return the parsed images and report a format
 * failure through a ref argument. GetAllDicomTags reads every tag of one file, and DicomAddModel
 * bundles the callback arguments so that DicomAdd can raise them from a single object.
 */
using DicomViewer.Data.Dicom;
using DicomViewer.Data.Dtos;
using DicomViewer.Logic.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace DicomViewer.Logic.Dicom
{
    /// <summary>
    /// DICOM影像数据加载，数据解析，数据整理
    /// </summary>
    public class DicomLoader
    {
        /// <summary>
        /// 解析文件夹，将解析出的DICOM影像数据，传到业务逻辑层
        /// </summary>
        /// <param name="dir">文件夹路径</param>
        /// <param name="newDicomAdded">逻辑层传来的操作</param>
        /// <param name="error">是否有DICOM文件格式错误</param>
        /// <returns>解析出的DICOM影像列表</returns>
        public List<DicomInfo> AnalyzeDirectory(string dir, Action<DicomInfo, string,int,int> newDicomAdded, ref  ErrorType error)
        {
            // Parallel workers write to this list and to allDicoms, so each Add is done under a
            // lock on the list itself.
            List<ErrorType> errors = new List<ErrorType>();
            List<DicomInfo> allDicoms = new List<DicomInfo>();
            //递归获取文件夹中的所有文件
            var paths = Directory.GetFiles(dir, "*.*", SearchOption.AllDirectories);

            //多线程优化
            //逻辑梳理，将路径按200划分，依此对每个200的string[]单独操作，在每个操作完成后给出回调给逻辑层，以便于显示进度条
            var max = paths.Length;
            // Gives the number of 200-file chunks. For example, 450 files give Ceiling(2.25) = 3
            // chunks of 200, 200 and 50 files, and an empty folder gives 0 chunks.
            var step = (int)Math.Ceiling(max / 200d);
            //将文件夹传过来，便于在窗体上创建文件夹图标
            newDicomAdded?.BeginInvoke(null, dir, 0, step, null, null);
            for (int i = 0; i < step; i++)
            {
                var chunk = paths.Skip(i * 200).Take(200).ToArray();
                Parallel.ForEach(chunk, (filePath) =>
                {
                    ErrorType errorType = ErrorType.None;
                    // Only files that IsDicom accepts add their error type to the list, so
                    // non-DICOM files never count toward the reported error.
                    if (DicomUtil.IsDicom(filePath, ref errorType))
                    {
                        lock (errors)
                        {
                            errors.Add(errorType);
                        }

                        try
                        {
                            var dicomInfo = DicomUtil.ParseDicom(filePath);
                            // Images that report three samples per pixel are parsed but are
                            // neither sent to the callback nor returned.
                            if (dicomInfo.SamplesPerPixel.Trim() == "3")
                            {
                                max--;
                            }
                            else
                            {
                                // The callback is asynchronous, so scans can reach the caller
                                // after this method has returned and in any order; the batch
                                // number is taken now, before the loop moves on.
                                int batch = i + 1;
                                Task.Factory.StartNew(() =>
                                {
                                    // The callback is raised from another task through
                                    // BeginInvoke, so the caller must not expect images in file
                                    // order.
                                    newDicomAdded?.BeginInvoke(dicomInfo, dir, batch, step, null, null);
                                });
                                lock (allDicoms)
                                {
                                    allDicoms.Add(dicomInfo);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A file that fails to parse is written to the console and skipped,
                            // and the rest of the chunk goes on.
                            Console.WriteLine(ex);
                        }
                    }
                    else
                    {
                        max--;
                    }
                
                });
                // Parallel.ForEach blocks until the chunk is done, so this progress call always
                // follows that chunk's parsing, though not its asynchronous image callbacks.
                newDicomAdded?.BeginInvoke(null, dir, i + 1, step, null, null);
            }
            // If no FormatFailure was recorded, FirstOrDefault yields the enum's default value.
            error = errors.FirstOrDefault(x => x == ErrorType.FormatFailure);
            return allDicoms;
        }

        /// <summary>
        /// Works like AnalyzeDirectory, but it gathers files from several folders, each with its
        /// own search option. It reports images through one callback and progress through another,
        /// with both calls tied to a fresh GUID for this run. It also returns every parsed image,
        /// including those with three samples per pixel.
        /// </summary>
        public List<DicomInfo> AnalyzeDirectoryList(List<LoadDataDto> dirs, Action<DicomInfo> newDicomAddAction,Action<AnalyzeDicomProcessDto> loadDicomProcessAction, ref ErrorType error)
        {
            DateTime start = DateTime.Now;
            string id = Guid.NewGuid().ToString();

            // Concurrent bags replace the locks, because parallel workers add to both collections.
            ConcurrentBag<ErrorType> errors = new ConcurrentBag<ErrorType>();
            ConcurrentBag<DicomInfo> allDicoms = new ConcurrentBag<DicomInfo>();

            List<string> paths = new List<string>();
            //获取文件夹中的所有文件

            for (int i = 0; i < dirs.Count; i++)
            {
                string[] files = Directory.GetFiles(dirs[i].Path, "*.*", dirs[i].SearchOption);
                paths.AddRange(files);
            }

            int pathsNum = paths.Count;

            //多线程优化
            //逻辑梳理，将路径按200划分，依此对每个200的string[]单独操作，在每个操作完成后给出回调给逻辑层，以便于显示进度条
            var step = (int)Math.Ceiling(pathsNum / 200d);

            AnalyzeDicomProcessDto processDto = new AnalyzeDicomProcessDto() { id = id, i = 0, step = step };
            // The first progress call carries i = 0 before any chunk is scanned. Each later call
            // carries the number of chunks finished.
            loadDicomProcessAction?.BeginInvoke(processDto, null, null);
            List<AnalyzeDicomProcessDto> processDtos = new List<AnalyzeDicomProcessDto>();
            for (int i = 0; i < step; i++)
            {
                var chunk = paths.Skip(i * 200).Take(200).ToArray();
                Parallel.ForEach(chunk, (filePath) =>
                {
                    try
                    {
                        ErrorType errorType = ErrorType.None;
                        if (DicomUtil.IsDicom(filePath, ref errorType))
                        {
                            var dicomInfo = DicomUtil.ParseDicom(filePath);

                            newDicomAddAction?.BeginInvoke(dicomInfo, null, null);

                            allDicoms.Add(dicomInfo);
                        }
                        // Every file that does not throw adds its error type here, including files
                        // that IsDicom rejects.
                        errors.Add(errorType);
                    }
                    catch (Exception ex)
                    {
                        // A failing file is logged with its path and skipped, so its error type is
                        // not recorded.
                        LogHelper.WriteErrorLog("解析DICOM出错：file：" + filePath + "  " + ex.ToString());
                    }
                });
                processDto = new AnalyzeDicomProcessDto() { id = id, i = i + 1, step = step };
                loadDicomProcessAction?.BeginInvoke(processDto, null, null);
            }
            error = errors.FirstOrDefault(x => x == ErrorType.FormatFailure);
            List<DicomInfo> allDicomInfos = new List<DicomInfo>();

            // The bag is copied to a List for the caller, and its order does not follow file
            // order.
            foreach (DicomInfo info in allDicoms)
            {
                allDicomInfos.Add(info);
            }
            return allDicomInfos;
        }

        /// <summary>
        /// 根据dicom文件的路径获取文件中的所有dicom信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public List<DicomTagInfo> GetAllDicomTags(string filePath)
        {
            if (File.Exists(filePath))
            {
                // ReadLargeOnDemand keeps large element values on disk until they are read.
                var file = global::Dicom.DicomFile.Open(filePath, global::Dicom.FileReadOption.ReadLargeOnDemand);
                var dataSet = file.Dataset;
                // The file's SpecificCharacterSet, or an empty string if absent, picks the loader
                // that decodes the tag text.
                string characterSet = dataSet.Contains(global::Dicom.DicomTag.SpecificCharacterSet) ? dataSet.GetString(global::Dicom.DicomTag.SpecificCharacterSet) : string.Empty;
                DicomInfoLoader dicomLoader = DicomLoaderFactory.CreateDicomLoader(characterSet);
                List<DicomTagInfo> dicomInfos = dicomLoader.GetAllTagInfo(dataSet);
                return dicomInfos;
            }
            else
            {
                // A missing path gives an empty list rather than an exception.
                return new List<DicomTagInfo>();
            }
        }


        /// <summary>
        /// Takes object so that it fits delegates that pass one object argument. It casts the
        /// argument to DicomAddModel and raises its callback asynchronously with the stored image,
        /// id, batch and chunk count. Any argument of another type throws at the cast.
        /// </summary>
        public void DicomAdd(object model)
        {

            DicomAddModel dicomAddModel = (DicomAddModel)model;
            dicomAddModel.newDicomAdded?.BeginInvoke(dicomAddModel.dicomInfo, dicomAddModel.id, dicomAddModel.i,dicomAddModel.step, null, null);

        }
    }

    /// <summary>
    /// Holds the four arguments of the image callback, together with the callback itself, so that
    /// DicomAdd can receive them as one object.
    /// </summary>
    public class DicomAddModel 
    {
        public DicomInfo dicomInfo { set; get; }

        public Action<DicomInfo, string, int, int> newDicomAdded;

        public string id { set; get; }

        public int i { set; get; }

        public int step { set; get; }
    }
}
