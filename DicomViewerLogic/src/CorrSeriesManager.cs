/*
 * Keeps a process-wide registry that maps a string key to a relation-views ID and a list of view
 * handles. It uses that registry to turn cooperation between linked views on or off through
 * ImageViewerWrapper. A static constructor creates the shared Instance before first use. Callers
 * register an entry with AddCorrelation, look it up or toggle it by key, and drop it with
 * RemoveCorrelation.
 */
using System.Collections.Generic;
using DicomViewerInterop;

namespace DicomViewer.Logic
{
    public class CorrSeriesManager
    {
        public static CorrSeriesManager Instance { get; set; }

        /// <summary>
        /// key为关联键，value为关联信息
        /// </summary>
        private Dictionary<string,CorrelationInfo>AllSeriesCorrelation { get; set; }

        static CorrSeriesManager()
        {
            Instance = new CorrSeriesManager();
        }

        public CorrSeriesManager()
        {
            AllSeriesCorrelation = new Dictionary<string,CorrelationInfo>();
        }

        /// <summary>
        /// 加入关联信息
        /// </summary>
        public void AddCorrelation(string key,int relationViewsID,List<int>ViewHandles)
        {
            // A key that is already present is left untouched, so the first registration wins and
            // any later ID or handle list for that key is dropped.
            if (this.AllSeriesCorrelation.ContainsKey(key)) return;

            CorrelationInfo info = new CorrelationInfo();
            info.RelationViewsID = relationViewsID;
            // The caller's list object itself is stored, not a copy, so later changes the caller
            // makes to it show up here.
            info.ViewHandles = ViewHandles;

            AllSeriesCorrelation[key] = info;
        }

        public void RemoveCorrelation(string key)
        {
            if (this.AllSeriesCorrelation.ContainsKey(key))
            {
                this.AllSeriesCorrelation.Remove(key);
            }

            return;
        }

        public int GetRelationViewsIDByKey(string key)
        {
            if (this.AllSeriesCorrelation.ContainsKey(key))
            {
                return this.AllSeriesCorrelation[key].RelationViewsID;
            }

            // A return of -1 marks an unknown key.
            return -1;
        }

        public void SetViewsCooperation(string key,SIECooperationAction action,bool connect)
        {
            int relationViewsID = this.GetRelationViewsIDByKey(key);

            // Only positive IDs are forwarded, so an unknown key (-1) or an ID of 0 does nothing.
            if (relationViewsID > 0)
            {
                 ImageViewerWrapper.SetViewsCooperation(relationViewsID,action,connect);
            }
        }

        internal class CorrelationInfo
        {
            public int RelationViewsID { get; set; }
            public List<int>ViewHandles { get; set; }

            public CorrelationInfo()
            {
                this.ViewHandles = new List<int>();
            }
        }
    }
}
