/*
 * Data contracts for update checks, client feedback and advertising: a version record that can
 * nest another version record, a generic Robj result envelope carrying a status code, message and
 * payload, the RCode status values, feedback reports typed by FeedBackType, and request and
 * response shapes for app ad sites and their ads. Robj keeps its state in private fields that its
 * properties and its Success and Error methods both write.
 */
using System;

namespace DicomViewer.Data.Update
{
    public class DicomViewerVersionDto
    {
        /// <summary>
        /// Refers to another record of the same type, so a response can carry a newer release
        /// nested inside the current one.
        /// </summary>
        public DicomViewerVersionDto NewVersion { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }

        /// <summary>
        /// 是否可用
        /// </summary>
        public bool Avaliable { get; set; }

        /// <summary>
        /// 阅片软件文件名 DicomViewer3D.V3.X.X.X.zip
        /// </summary>
        public string FileName { get; set; }
        /// <summary>
        /// 阅片软件文件下载地址url
        /// </summary>
        public string FileUrl { get; set; }
        public string Summary { get; set; }
        public string NewFeature { get; set; }
        public DateTime PublishDate { get; set; }
        public DateTime AddDate { get; set; }
        public DateTime LastUpdateDate { get; set; }
    }

    /// <summary>
    /// A new instance starts with code Success, the default message and a default payload until
    /// Success or Error is called.
    /// </summary>
    public class Robj<T>
    {
        RCode code = RCode.Success;

        string message = "操作成功";

        T result;
        public T Result { get => result; set => result = value; }

        public RCode Code
        {
            get => code;
            set => code = value;
        }

        public string Message
        {
            get => message;
            set => message = value;
        }

        /// <summary>
        /// Sets code back to Success, stores the payload and replaces the message, using the
        /// default text when msg is omitted.
        /// </summary>
        public void Success(T result, string msg = "操作成功")
        {
            code = RCode.Success;
            this.result = result;
            Message = msg;
        }
        /// <summary>
        /// Sets the code (Exception unless given) and the message but leaves result unchanged, so a
        /// payload stored by an earlier Success call stays visible through Result.
        /// </summary>
        public void Error(string msg, RCode code = RCode.Exception)
        {
            this.code = code;
            Message = msg;
        }
    }

    /// <summary>
    /// Codes are spaced by 1000 and 0 is not a member; Robj initialises its code field to Success,
    /// so a fresh envelope reports Success rather than 0.
    /// </summary>
    public enum RCode
    {
        Success = 1000,
        NeedLogin = 2000,
        Exception = 3000,
        SysError = 4000,
    }

    /// <summary>
    /// 反馈类型
    /// </summary>
    public enum FeedBackType
    {
        /// <summary>
        /// bug
        /// </summary>
        Bug = 0,
        /// <summary>
        /// 建议
        /// </summary>
        Suggest = 1,
        /// <summary>
        /// 阅片软件崩溃
        /// </summary>
        ViewerCrash = 2,
    }

    /// <summary>
    /// Type defaults to Bug, because Bug is the zero member of FeedBackType.
    /// </summary>
    public class DicomViewerClientFeedbackModel
    {
        ///<summary>
        /// Title
        ///</summary>
        public string Title { get; set; }

        ///<summary>
        /// 客户机唯一标识
        ///</summary>
        public string ClientId { get; set; }

        ///<summary>
        /// Operation
        ///</summary>
        public string Operation { get; set; }

        ///<summary>
        /// Detail
        ///</summary>
        public string Detail { get; set; }

        ///<summary>
        /// Comments
        ///</summary>
        public string Comments { get; set; }

        ///<summary>
        /// 类型  0 bug  1 建议
        ///</summary>
        public FeedBackType Type { get; set; }

        ///<summary>
        /// AppCode
        ///</summary>
        public string AppCode { get; set; }

        ///<summary>
        /// SoftwareVersion
        ///</summary>
        public string SoftwareVersion { get; set; }

        ///<summary>
        /// PcName
        ///</summary>
        public string PcName { get; set; }

        ///<summary>
        /// OSCaption
        ///</summary>
        public string OSCaption { get; set; }

        ///<summary>
        /// OSLanguage
        ///</summary>
        public string OSLanguage { get; set; }

        ///<summary>
        /// OsArchitecture
        ///</summary>
        public string OsArchitecture { get; set; }

        ///<summary>
        /// OSVersion
        ///</summary>
        public string OSVersion { get; set; }

        /// <summary>
        /// Contract
        /// </summary>
        public string Contract { get; set; }
    }

    public class AppAdInputDto
    {
        public string AppCode { get; set; }
        public string Version { get; set; }
        public string ClientCode { get; set; }
        public string AdSiteCode { get; set; }
        public string Language { get; set; }
    }

    public class AppAdDto
    {
        public Guid AppId { get; set; }
        public Guid? VersionId { get; set; }
        public Guid? ClientId { get; set; }
        /// <summary>
        /// Starts as an empty list, so a freshly constructed instance can be iterated without a
        /// null check.
        /// </summary>
        public System.Collections.Generic.List<AdSiteBriefDto> AdSiteList { get; set; } = new System.Collections.Generic.List<AdSiteBriefDto>();
    }

    public class AdSiteBriefDto
    {
        public string Code { get; set; } = "";
        public string AdSiteDisplayUrl { get; set; } = "";
        /// <summary>
        /// Unlike the string properties beside it, this list has no initialiser and stays null
        /// until assigned.
        /// </summary>
        public System.Collections.Generic.List<AdBriefDto> AdvertisementList { get; set; }
    }

    public class AdBriefDto
    {
        public string AdCategory { get; set; }
        public string AdTitle { get; set; } = "";
        public string ViewUrl { get; set; } = "";
        public string AdDisplayUrl { get; set; } = "";
    }
}
