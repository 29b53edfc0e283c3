/*
 * Checks whether a path looks like a DICOM file, extracts patient, study, series and image fields
 * into a DicomInfo, and rewrites tag values in files. ParseDicom2 reads the dataset directly,
 * while ParseDicom reads almost every field through the loader that DicomLoaderFactory picks from
 * the Specific Character Set, applies text fallbacks and derives PET frame and diffusion values.
 * AnonymousDicomFile and both AddOrUpdateDicomTag overloads copy the source into memory, edit the
 * dataset there and then save, so the source file is closed before any output is written.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DicomViewer.Data.Dicom;
using DicomViewer.Data.Dtos;
using DicomViewer.Logic.Common;
using Dicom;
using Dicom.IO.Reader;

namespace DicomViewer.Logic.Dicom
{
    public class DicomUtil
    {
        /// <summary>
        /// Reads only the first 132 bytes, which are the 128-byte preamble plus the 4-byte prefix
        /// tested below. error is reset to 0 and set only for an over-long path; every other
        /// failure is logged and gives false.
        /// </summary>
        public static bool IsDicom(string filePath, ref ErrorType error)
        {
            error = 0;
            try
            {
                var fileName = Path.GetFileNameWithoutExtension(filePath);
                // A file named DICOMDIR, in any letter case and with any extension, is rejected
                // before it is opened.
                if (fileName.ToUpper() == "DICOMDIR")
                {
                    return false;
                }
                var buffer = new byte[132];
                using (var file = File.OpenRead(filePath))
                {
                    // A single Read is used; a file shorter than 132 bytes leaves the rest of the
                    // buffer zero, so the prefix test fails and only the leading-byte test can
                    // pass.
                    file.Read(buffer, 0, buffer.Length);
                }
                var a = buffer[0];
                var b = buffer[1];
                var d = buffer[3];
                if (buffer[128] == 68 &&
                    buffer[129] == 73 &&
                    buffer[130] == 67 &&
                    buffer[131] == 77) //是否已DICM文件头开始
                {
                    return true;
                }

                // Byte 2 is not checked, so a file starting 08 00 xx 00 or 02 00 xx 00 is accepted
                // whatever xx is.
                if (((a == 8 || a == 2) && b == 0 && d == 0)) //判断Dicom是否除了128位空白头还用过8或2开头。
                {
                    return true;
                }

                return false;
            }
            catch (PathTooLongException pex)
            {
                error = ErrorType.PathTooLongError;
                LogHelper.WriteErrorLog($"IsDicom Errror-file PathTooLongException:{filePath} {pex}");
                return false;
            }
            catch (Exception ex)
            {
                LogHelper.WriteErrorLog($"IsDicom Errror-file:{filePath} {ex}");
                return false;
            }
        }

        /// <summary>
        /// Reads every field straight from the dataset with fixed fallbacks; unlike ParseDicom it
        /// re-decodes only the patient name and reads no acquisition, frame, position or diffusion
        /// fields.
        /// </summary>
        public static DicomInfo ParseDicom2(string filePath)
        {
            // SkipLargeTags keeps large values such as pixel data from being loaded; only header
            // fields are needed here.
            var dicomfile = DicomFile.Open(filePath, FileReadOption.SkipLargeTags);
            var d = dicomfile.Dataset;
            var characterSet = d.Contains(DicomTag.SpecificCharacterSet)
                ? d.GetString(DicomTag.SpecificCharacterSet)
                : string.Empty;
            var loader = DicomLoaderFactory.CreateDicomLoader(characterSet);
            var patientName = dicomfile.Dataset.Contains(DicomTag.PatientName)
                ? dicomfile.Dataset.GetString(DicomTag.PatientName)
                : string.Empty;
            var nameBytes = dicomfile.Dataset.Contains(DicomTag.PatientName)
                ? dicomfile.Dataset.GetValues<byte>(DicomTag.PatientName)
                : new byte[0];
            var isUtf8 = nameBytes.IsUTF8Code();
            // The raw name bytes replace the library string only when they are flagged as GBK and
            // not as UTF-8; a missing name gives empty bytes and keeps the empty string.
            if (nameBytes.IsGBKCode() && !isUtf8)
            {
                patientName = System.Text.Encoding.Default.GetString(nameBytes);
            }

            // Component separators become spaces, e.g. "A^B" gives "A B".
            patientName = patientName.Replace("^", " ");

            var patientAge = dicomfile.Dataset.Contains(DicomTag.PatientAge)
                ? dicomfile.Dataset.GetString(DicomTag.PatientAge)
                : string.Empty;
            // Drops one leading zero only: "045Y" becomes "45Y", and "005Y" becomes "05Y".
            if (patientAge.StartsWith("0"))
            {
                patientAge = patientAge.Substring(1);
            }

            var seriesInstanceUid = dicomfile.Dataset.Contains(DicomTag.SeriesInstanceUID)
                ? dicomfile.Dataset.GetString(DicomTag.SeriesInstanceUID)
                : string.Empty;
            var studyInstanceUid = dicomfile.Dataset.Contains(DicomTag.StudyInstanceUID)
                ? dicomfile.Dataset.GetString(DicomTag.StudyInstanceUID)
                : string.Empty;
            var sopInstanceUid = dicomfile.Dataset.Contains(DicomTag.SOPInstanceUID)
                ? dicomfile.Dataset.GetString(DicomTag.SOPInstanceUID)
                : string.Empty;
            // ImageIndex and InstanceNumber default to 0 when missing.
            var imageIndex = dicomfile.Dataset.Contains(DicomTag.ImageIndex)
                ? dicomfile.Dataset.GetSingleValueOrDefault<ushort>(DicomTag.ImageIndex, 0)
                : (ushort)0;

            var instanceNumber = dicomfile.Dataset.Contains(DicomTag.InstanceNumber)
                ? dicomfile.Dataset.GetSingleValueOrDefault<int>(DicomTag.InstanceNumber, 0)
                : 0;
            var patientId = dicomfile.Dataset.Contains(DicomTag.PatientID)
                ? dicomfile.Dataset.GetString(DicomTag.PatientID)
                : string.Empty;
            // A missing or whitespace-only description becomes the localized placeholder in square
            // brackets.
            var seriesDescription = dicomfile.Dataset.Contains(DicomTag.SeriesDescription)
                ? dicomfile.Dataset.GetString(DicomTag.SeriesDescription)
                : $"[{SwitchLangsHelper.SwitchLangs("ANONYMOUS_NoDesc")}]";
            if (string.IsNullOrEmpty(seriesDescription.Trim()))
            {
                seriesDescription = $"[{SwitchLangsHelper.SwitchLangs("ANONYMOUS_NoDesc")}]";
            }

            var patientBirthday = dicomfile.Dataset.Contains(DicomTag.PatientBirthDate)
                ? dicomfile.Dataset.GetString(DicomTag.PatientBirthDate)
                : "00010101";
            DateTime? birthday = null;
            // A missing or unparsable birth date falls back to DateTime.MinValue, so birthday is
            // never null.
            try
            {
                birthday = DateTime.ParseExact(patientBirthday, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            catch
            {
                birthday = DateTime.ParseExact("00010101", "yyyyMMdd", CultureInfo.InvariantCulture);
            }

            var seriesDateStr = dicomfile.Dataset.Contains(DicomTag.SeriesDate)
                ? dicomfile.Dataset.GetString(DicomTag.SeriesDate)
                : "00010101";
            // A missing date falls back to "00010101", but an empty one falls back to "20000101".
            seriesDateStr = string.IsNullOrEmpty(seriesDateStr) ? "20000101" : seriesDateStr;
            var seriesTimeStr = dicomfile.Dataset.Contains(DicomTag.SeriesTime)
                ? dicomfile.Dataset.GetString(DicomTag.SeriesTime)
                : "000000";
            // An empty time becomes "101010"; otherwise fractional seconds are cut, e.g.
            // "143015.123" gives "143015". A time with fewer than six digits, such as "1430", then
            // fails the exact parse below.
            seriesTimeStr = string.IsNullOrEmpty(seriesTimeStr) ? "101010" : seriesTimeStr.Split('.')[0];
            var seriesDateTimeStr = string.Format("{0}-{1}", seriesDateStr, seriesTimeStr);
            DateTime? seriesTime = null;
            try
            {
                // Parses strings such as "20000101-101010"; on any failure seriesTime stays null.
                seriesTime = DateTime.ParseExact(seriesDateTimeStr, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            var studyDateStr = dicomfile.Dataset.Contains(DicomTag.StudyDate)
                ? dicomfile.Dataset.GetString(DicomTag.StudyDate)
                : "00010101";
            studyDateStr = string.IsNullOrEmpty(studyDateStr) ? "20000101" : studyDateStr;
            var studyTimeStr = dicomfile.Dataset.Contains(DicomTag.StudyTime)
                ? dicomfile.Dataset.GetString(DicomTag.StudyTime)
                : "000000";
            // Uses the same fallbacks and parse as the series date and time; a failed parse leaves
            // studyTime null.
            studyTimeStr = string.IsNullOrEmpty(studyTimeStr) ? "101010" : studyTimeStr.Split('.')[0];
            var studyDateTimeStr = $"{studyDateStr}-{studyTimeStr}";
            DateTime? studyTime = null;
            try
            {
                studyTime = DateTime.ParseExact(studyDateTimeStr, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            // A missing sex gives "O", and the value is trimmed of padding.
            var sex = dicomfile.Dataset.Contains(DicomTag.PatientSex)
                ? dicomfile.Dataset.GetString(DicomTag.PatientSex)
                : "O";
            sex = sex.Trim();

            var modality = dicomfile.Dataset.Contains(DicomTag.Modality)
                ? dicomfile.Dataset.GetString(DicomTag.Modality)
                : string.Empty;

            var spp = dicomfile.Dataset.Contains(DicomTag.SamplesPerPixel) ? dicomfile.Dataset.GetString(DicomTag.SamplesPerPixel) : "1";
            var pi = dicomfile.Dataset.Contains(DicomTag.PhotometricInterpretation) ? dicomfile.Dataset.GetString(DicomTag.PhotometricInterpretation) : "";
            // NumberOfFrames defaults to 1 when it is missing.
            var count = dicomfile.Dataset.Contains(DicomTag.NumberOfFrames) ? dicomfile.Dataset.GetSingleValueOrDefault<int>(DicomTag.NumberOfFrames, 1) : 1;

            var dicomInfo = new DicomInfo
            {
                ImageIndex = imageIndex,
                InstanceNumber = instanceNumber,
                Path = filePath,
                PatientId = patientId,
                PatientName = patientName,
                PatientAge = patientAge,
                SeriesInstanceUid = seriesInstanceUid,
                StudyInstanceUid = studyInstanceUid,
                SeriesDescription = seriesDescription,
                SopInstanceUid = sopInstanceUid,
                PatientBirthday = birthday,
                SeriesDateTime = seriesTime,
                StudyDateTime = studyTime,
                Sex = sex,
                Modality = modality,
                SamplesPerPixel = spp,
                PhotometricInterpretation = pi,
                NumberOfFrames = count
            };
            return dicomInfo;
        }
        /// <summary>
        /// Reads fields as text through the loader chosen by Specific Character Set, so that
        /// loader's GetTagInfoByTag decides how names and descriptions are decoded, and numbers are
        /// parsed from that text. Bad ImageIndex (after its retry), InstanceNumber and
        /// NumberOfFrames text throws out of this method; bad dates, times, b-values and
        /// acquisition numbers fall back without throwing.
        /// </summary>
        public static DicomInfo ParseDicom(string filePath)
        {
            var dicomfile = DicomFile.Open(filePath, FileReadOption.SkipLargeTags);
            var d = dicomfile.Dataset;
            var characterSet = d.Contains(DicomTag.SpecificCharacterSet)
                ? d.GetString(DicomTag.SpecificCharacterSet)
                : string.Empty;
            var loader = DicomLoaderFactory.CreateDicomLoader(characterSet);
            var patientName = loader.GetTagInfoByTag(d, DicomTag.PatientName);
            patientName = patientName.Replace("^", " ");
            // A name that is blank once separators are replaced gets the localized placeholder.
            if (string.IsNullOrEmpty(patientName.Trim()))
            {
                patientName = $"[{SwitchLangsHelper.SwitchLangs("ANONYMOUS_NoDesc")}]";
            }

            var patientAge = loader.GetTagInfoByTag(d, DicomTag.PatientAge);
            if (patientAge.StartsWith("0"))
            {
                patientAge = patientAge.Substring(1);
            }
            var seriesInstanceUid = loader.GetTagInfoByTag(d, DicomTag.SeriesInstanceUID);
            var studyInstanceUid = loader.GetTagInfoByTag(d, DicomTag.StudyInstanceUID);
            var sopInstanceUid = loader.GetTagInfoByTag(d, DicomTag.SOPInstanceUID);
            ushort imageIndex = 0;
            var imageIndexStr = loader.GetTagInfoByTag(d, DicomTag.ImageIndex);
            imageIndexStr = string.IsNullOrEmpty(imageIndexStr) ? "0" : imageIndexStr;
            // If the text does not parse as a ushort, e.g. a multi-valued "1\2" or an out-of-range
            // 70000, GetTagInfoByTag2 is read and parsed instead; where the loader is a
            // DicomInfoLoader_Empty, that is the base method without GBK re-decoding. A second
            // failure throws.
            try
            {
                imageIndex = UInt16.Parse(imageIndexStr);
            }
            catch
            {
                imageIndexStr = loader.GetTagInfoByTag2(d, DicomTag.ImageIndex);
                imageIndexStr = string.IsNullOrEmpty(imageIndexStr) ? "0" : imageIndexStr;
                imageIndex = UInt16.Parse(imageIndexStr);
            }

            var instanceNumberStr = loader.GetTagInfoByTag(d, DicomTag.InstanceNumber);
            instanceNumberStr = string.IsNullOrEmpty(instanceNumberStr) ? "0" : instanceNumberStr;
            // Empty text becomes 0; non-numeric text makes Convert.ToInt32 throw out of
            // ParseDicom.
            var instanceNumber = Convert.ToInt32(instanceNumberStr);
            var patientId = loader.GetTagInfoByTag(d, DicomTag.PatientID);
            var seriesDescription = loader.GetTagInfoByTag(d, DicomTag.SeriesDescription);
            if (string.IsNullOrEmpty(seriesDescription.Trim()))
            {
                seriesDescription = $"[{SwitchLangsHelper.SwitchLangs("ANONYMOUS_NoDesc")}]";
            }
            var patientBirthday = loader.GetTagInfoByTag(d, DicomTag.PatientBirthDate);
            // A missing birth date and an unparsable one both end up as DateTime.MinValue.
            patientBirthday = string.IsNullOrEmpty(patientBirthday) ? "00010101" : patientBirthday;
            DateTime? birthday = null;
            try
            {
                birthday = DateTime.ParseExact(patientBirthday, "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            catch
            {
                birthday = DateTime.ParseExact("00010101", "yyyyMMdd", CultureInfo.InvariantCulture);
            }
            var seriesDateStr = loader.GetTagInfoByTag(d, DicomTag.SeriesDate);
            // When the loader returns an empty string for a missing tag, a missing date here
            // becomes "20000101" and a missing time becomes "101010", so the parse gives a value
            // rather than null.
            seriesDateStr = string.IsNullOrEmpty(seriesDateStr) ? "20000101" : seriesDateStr;
            var seriesTimeStr = loader.GetTagInfoByTag(d, DicomTag.SeriesTime);
            seriesTimeStr = string.IsNullOrEmpty(seriesTimeStr) ? "101010" : seriesTimeStr.Split('.')[0];
            var seriesDateTimeStr = string.Format("{0}-{1}", seriesDateStr, seriesTimeStr);
            DateTime? seriesTime = null;
            try
            {
                seriesTime = DateTime.ParseExact(seriesDateTimeStr, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            // The acquisition date and time get the same fallbacks; a failed parse leaves
            // acquisitionTime null.
            var acquisitionDateStr = loader.GetTagInfoByTag(d, DicomTag.AcquisitionDate);
            acquisitionDateStr = string.IsNullOrEmpty(acquisitionDateStr) ? "20000101" : acquisitionDateStr;
            var acquisitionTimeStr = loader.GetTagInfoByTag(d, DicomTag.AcquisitionTime);
            acquisitionTimeStr = string.IsNullOrEmpty(acquisitionTimeStr) ? "101010" : acquisitionTimeStr.Split('.')[0];
            var acquisitionDateTimeStr = $"{acquisitionDateStr}-{acquisitionTimeStr}";
            DateTime? acquisitionTime = null;
            try
            {
                acquisitionTime = DateTime.ParseExact(acquisitionDateTimeStr, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            var studyDateStr = loader.GetTagInfoByTag(d, DicomTag.StudyDate);
            studyDateStr = string.IsNullOrEmpty(studyDateStr) ? "20000101" : studyDateStr;
            var studyTimeStr = loader.GetTagInfoByTag(d, DicomTag.StudyTime);
            studyTimeStr = string.IsNullOrEmpty(studyTimeStr) ? "101010" : studyTimeStr.Split('.')[0];
            var studyDateTimeStr = $"{studyDateStr}-{studyTimeStr}";
            DateTime? studyTime = null;
            try
            {
                studyTime = DateTime.ParseExact(studyDateTimeStr, "yyyyMMdd-HHmmss", CultureInfo.InvariantCulture);
            }
            catch
            {
            }

            var sex = loader.GetTagInfoByTag(d, DicomTag.PatientSex);
            // A blank or missing sex becomes the digit "0".
            sex = string.IsNullOrEmpty(sex.Trim()) ? "0" : sex.Trim();

            var modality = loader.GetTagInfoByTag(d, DicomTag.Modality);
            var spp = loader.GetTagInfoByTag(d, DicomTag.SamplesPerPixel);
            // A blank samples-per-pixel value becomes "1".
            spp = string.IsNullOrEmpty(spp.Trim()) ? "1" : spp.Trim();
            // Photometric interpretation bypasses the loader and is read as the library string.
            var pi = dicomfile.Dataset.Contains(DicomTag.PhotometricInterpretation) ? dicomfile.Dataset.GetString(DicomTag.PhotometricInterpretation) : "";
            var numberOfFramesStr = loader.GetTagInfoByTag(d, DicomTag.NumberOfFrames);
            numberOfFramesStr = string.IsNullOrEmpty(numberOfFramesStr) ? "1" : numberOfFramesStr;
            // Empty text becomes 1; non-numeric text throws.
            var numberOfFrames = Convert.ToInt32(numberOfFramesStr);
            var rowsStr = loader.GetTagInfoByTag(d, DicomTag.Rows);
            rowsStr = string.IsNullOrEmpty(rowsStr) ? "" : rowsStr;
            var columnsStr = loader.GetTagInfoByTag(d, DicomTag.Columns);
            columnsStr = string.IsNullOrEmpty(columnsStr) ? "" : columnsStr;
            // For multi-frame files the SOP Instance UID is appended to the column count, e.g.
            // "512" followed by the UID, so Columns differs for each such instance.
            if (numberOfFrames > 1)
            {
                columnsStr = columnsStr + sopInstanceUid;
            }

            var manufacturerName = loader.GetTagInfoByTag(d, DicomTag.ManufacturerModelName);
            #region 动态帧分帧
            bool isDynamicMutiFrameImage = false;
            int frameIndex = 0;
            var seriesType = loader.GetTagInfoByTag(d, DicomTag.SeriesType);
            try
            {
                // Only PT series whose SeriesType is DYNAMIC\IMAGE or GATED\IMAGE, in any letter
                // case, are split into frames; an exception inside the try keeps whatever was set
                // before it.
                if (modality == "PT" && (seriesType.ToUpper() == "DYNAMIC\\IMAGE" || seriesType.ToUpper() == "GATED\\IMAGE"))
                {
                    isDynamicMutiFrameImage = true;
                    int.TryParse(instanceNumberStr, out instanceNumber);
                    var slicesInFrameStr = loader.GetTagInfoByTag(d, DicomTag.NumberOfSlices);
                    int numberOfSlices = 0;//PET序列每一帧的切片数量
                    int.TryParse(slicesInFrameStr, out numberOfSlices);
                    if (numberOfSlices != 0)
                    {
                        // Frames are counted from 1, with numberOfSlices images in each. With 47
                        // slices, instance 47 gives 46/47+1 = 1 and instance 48 gives 47/47+1 = 2;
                        // instance 0 gives 1 because integer division truncates toward zero. A
                        // zero or unparsable slice count leaves frameIndex at 0.
                        frameIndex = (instanceNumber - 1) / numberOfSlices + 1;
                    }
                }
            }
            catch (Exception ex) { }
            #endregion
            #region FMRI
            var protocolName = loader.GetTagInfoByTag(d, DicomTag.ProtocolName);
            var studyDescription = loader.GetTagInfoByTag(d, DicomTag.StudyDescription);
            var mrAcquisitionType = loader.GetTagInfoByTag(d, DicomTag.MRAcquisitionType);
            bool isbValueImage = false;
            double bValue = 0;//扩散B值
            var bValueStr = loader.GetTagInfoByTag(d, DicomTag.DiffusionBValue);
            // Any non-empty b-value text marks a DWI image, even when it fails to parse and bValue
            // stays 0.
            if (!string.IsNullOrEmpty(bValueStr))
            {
                isbValueImage = true;//磁共振DWI图像
                try
                {
                    bValue = Convert.ToDouble(bValueStr);
                }
                catch { }
            }
            int acquisitionNumber = 0;//功能磁共振序列的采集编号
            var acquireNumberStr = loader.GetTagInfoByTag(d, DicomTag.AcquisitionNumber);
            // An unparsable acquisition number leaves 0.
            if (!string.IsNullOrEmpty(acquireNumberStr))
            {
                try
                {
                    acquisitionNumber = Convert.ToInt32(acquireNumberStr);
                }
                catch { }
            }
            #endregion

            // The registration matrix, position and orientation are kept as the loader's raw
            // strings, unparsed.
            var registrationMatrix = loader.GetTagInfoByTag(d, PrivateDicomTags.RegistrationMatrix);
            var imagePosition = loader.GetTagInfoByTag(d, DicomTag.ImagePositionPatient);
            var imageOrientation = loader.GetTagInfoByTag(d, DicomTag.ImageOrientationPatient);
            var dicomInfo = new DicomInfo
            {
                ImageIndex = imageIndex,
                InstanceNumber = instanceNumber,
                Path = filePath,
                PatientId = patientId,
                PatientName = patientName,
                PatientAge = patientAge,
                SeriesInstanceUid = seriesInstanceUid,
                StudyInstanceUid = studyInstanceUid,
                StudyDescription = studyDescription,
                SeriesDescription = seriesDescription,
                SopInstanceUid = sopInstanceUid,
                PatientBirthday = birthday,
                SeriesDateTime = seriesTime,
                StudyDateTime = studyTime,
                AcquistionDateTime = acquisitionTime,
                Sex = sex,
                Modality = modality,
                SamplesPerPixel = spp,
                PhotometricInterpretation = pi,
                NumberOfFrames = numberOfFrames,
                Rows = rowsStr,
                Columns = columnsStr,
                ManufacturersModelName = manufacturerName,
                SeriesType = seriesType,
                IsDynamicMutiFrameImage = isDynamicMutiFrameImage,
                FrameIndex = frameIndex,
                ProtocolName = protocolName,
                MRAcquisitionType = mrAcquisitionType,
                DiffusionBValue = bValue,
                IsBValueImage = isbValueImage,
                AcquisitionNumber = acquisitionNumber,
                RegistrationMatrix = registrationMatrix,
                ImagePosition = imagePosition,
                ImageOrientation = imageOrientation
            };
            return dicomInfo;
        }
        /// <summary>
        /// 匿名化DICOM 文件
        /// </summary>
        /// <param name="sourceFullFilePathName"></param>
        /// <param name="destFullFilePathName"></param>
        /// <param name="dicomTagInfos"></param>
        public static void AnonymousDicomFile(string sourceFullFilePathName, string destFullFilePathName, List<DicomTagInfoDto> dicomTagInfos)
        {
            // Set when the list contains Rows; that entry's value is never written, it only
            // triggers removal of odd-group tags below.
            bool isProcessRows = false;
            using (MemoryStream ms = new MemoryStream())
            {
                //首先把文件读到内存
                using (FileStream fs = new FileStream(sourceFullFilePathName, FileMode.Open, FileAccess.Read))
                {
                    // The whole source is copied into memory and its FileStream closed before
                    // parsing, so the dataset is read only from memory.
                    fs.CopyTo(ms);
                    ms.Seek(0, SeekOrigin.Begin);
                }

                // The result is built in memory too, so the source is still whole when its tag list
                // is read below.
                using (MemoryStream destStream = new MemoryStream())
                {
                    // Opened from the memory copy, which stays open until Save below has written
                    // the result.
                    var dicomfile = DicomFile.Open(ms, FileReadOption.Default);
                    var allDicomDic = DicomDictionary.Default;
                    foreach (var item in dicomTagInfos)
                    {
                        // Tags are matched by group and element number; Patient Name and Patient
                        // ID are written directly, and every other tag is looked up in the default
                        // dictionary.
                        if (item.Group == DicomTag.Rows.Group && item.Element == DicomTag.Rows.Element)
                        {
                            isProcessRows = true;
                        }
                        else if (item.Group == DicomTag.PatientName.Group && item.Element == DicomTag.PatientName.Element)
                        {
                            dicomfile.Dataset.AddOrUpdate<string>(DicomTag.PatientName, item.Value);
                        }
                        else if (item.Group == DicomTag.PatientID.Group && item.Element == DicomTag.PatientID.Element)
                        {
                            dicomfile.Dataset.AddOrUpdate<string>(DicomTag.PatientID, item.Value);
                        }
                        else
                        {
                            // Each other tag must match exactly one dictionary entry: no match
                            // gives a null entry and throws on entry.Tag, and several matches make
                            // SingleOrDefault throw. Every value is written as a string.
                            var entry = allDicomDic.SingleOrDefault(dict => dict.Tag.Group == item.Group && dict.Tag.Element == item.Element);
                            dicomfile.Dataset.AddOrUpdate<string>(entry.Tag, item.Value);
                        }
                    }
                    if (isProcessRows)
                    {
                        //修改了Rows时，删除所有组号为奇数的私有标签
                        List<string> groupIds = new List<string>
                {
                    "1",
                    "3",
                    "5",
                    "7",
                    "9",
                    "B",
                    "D",
                    "F"
                };
                        List<DicomTag> deleteDicomTags = new List<DicomTag>();
                        var loader = new DicomLoader();
                        // The tag list is read from the source path, not from the edited dataset,
                        // so tags added above are not considered for removal.
                        var allDicomTags = loader.GetAllDicomTags(sourceFullFilePathName);
                        foreach (var dicomTagInfo in allDicomTags)
                        {
                            // The group text is everything before the first comma of TagID.
                            string group = dicomTagInfo.TagID.Split(',')[0];
                            // Only the last hex digit of the group is checked: a group is odd
                            // exactly when that digit is 1, 3, 5, 7, 9, B, D or F.
                            var lastDigit = group.Substring(group.Length - 1, 1);
                            // The comparison is case-sensitive, so only upper-case B, D and F
                            // count.
                            if (groupIds.Contains(lastDigit))
                            {
                                var dtag = DicomTag.Parse(dicomTagInfo.TagID);
                                deleteDicomTags.Add(dtag);
                            }
                        }

                        foreach (var deleteDicomTag in deleteDicomTags)
                        {
                            dicomfile.Dataset.Remove(deleteDicomTag);
                        }
                    }
                    // The edited dataset is saved to memory and then written to
                    // destFullFilePathName in one call, which overwrites any existing file.
                    dicomfile.Save(destStream);
                    File.WriteAllBytes(destFullFilePathName, destStream.ToArray());
                }
            }
        }

        /// <summary>
        /// 添加或更新DICOM文件标签  采用内存拷贝的方式
        /// </summary>
        /// <param name="sourceFullFilePathName">源文件路径</param>
        /// <param name="destFullFilePathName">目标文件路径</param>
        /// <param name="dicomItems">需要修改的标签</param>
        public static void AddOrUpdateDicomTag(string sourceFullFilePathName, string destFullFilePathName, List<DicomItem> dicomItems)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                //clone文件 实现高并发
                using (FileStream fs = new FileStream(sourceFullFilePathName, FileMode.Open, FileAccess.Read))
                {
                    fs.CopyTo(ms);
                    ms.Seek(0, SeekOrigin.Begin);
                }
                var dicomfile = DicomFile.Open(ms, FileReadOption.Default);
                // Items are applied in list order, so a later item for the same tag wins.
                foreach (var dicomItem in dicomItems)
                {
                    dicomfile.Dataset.AddOrUpdate(dicomItem);
                }
                dicomfile.Save(destFullFilePathName);
            }
        }
        /// <summary>
        /// Saves back to the source path; this works because the source FileStream is closed after
        /// the memory copy, before Save opens the file for writing.
        /// </summary>
        public static void AddOrUpdateDicomTag(string sourceFullFilePathName, List<DicomItem> dicomItems)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                //clone文件 实现高并发
                using (FileStream fs = new FileStream(sourceFullFilePathName, FileMode.Open, FileAccess.Read))
                {
                    fs.CopyTo(ms);
                    ms.Seek(0, SeekOrigin.Begin);
                }
                var dicomfile = DicomFile.Open(ms, FileReadOption.Default);
                foreach (var dicomItem in dicomItems)
                {
                    dicomfile.Dataset.AddOrUpdate(dicomItem);
                }
                dicomfile.Save(sourceFullFilePathName);
            }
        }
    }
}
