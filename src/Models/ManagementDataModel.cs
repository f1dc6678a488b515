/*
 * Holds one shared snapshot of management data, made of fixed-size sections and lists, and
 * converts it to and from a flat byte array. Instance creates the single object on first use, and
 * its constructor calls Initialize so every section and list exists before any parsing. ParseData
 * reads the sections in a fixed order, moving a running offset and giving each section a slice of
 * its DATALEN bytes. It stops at the first section that fails. ToByte writes the sections back in
 * that same order. Voice call and error slots are filtered while parsing, so those lists can end
 * up shorter than their slot counts.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace WX_CX200.Models
{
    public class ManagementDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Shared object returned by Instance, created on its first access.
        /// </summary>
        private static ManagementDataModel instance;
        public MngSystemInfoDataModel SystemInfo { get; set; }
        public MngCUInfoDataModel CUInfo { get; set; }
        public List<MngCSInfoDataModel> CSInfoLst { get; set; }
        public List<MngIncomInfoDataModel> IncomInfoLst { get; set; }
        public MngCMInfoDataModel CMInfo { get; set; }
        public List<MngVoiceCallInfoDataModel> VoiceCallInfoLst { get; set; }
        public MngVoiceCallCountDataModel VoiceCallCount { get; set; }
        public List<MngCSPortInfoDataModel> CSPortInfoLst { get; set; }
        public MngLivingCheckInfoDataModel LivingCheckInfo { get; set; }
        public MngMonitorInfoDataModel MonitorInfo { get; set; }
        public List<MngErrorInfoDataModel> ErrorInfoLst { get; set; }

        public static ManagementDataModel Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ManagementDataModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// Fixed slot counts for the three lists sized here. ParseData reads exactly this many
        /// records for each list, whether or not they are kept, so these numbers set where every
        /// later section starts.
        /// </summary>
        private readonly int LISTMAX_VoiceCallInfo = 7;
        private readonly int LISTMAX_CSPortInfo = 12;
        private readonly int LISTMAX_ErrorInfo = 17;

        private ManagementDataModel()
        {
            Initialize();
        }

        /// <summary>
        /// Public, so calling it again swaps every section for a fresh default object. Code still
        /// holding references to the old sections will stop seeing updates.
        /// </summary>
        public void Initialize()
        {
            SystemInfo = new MngSystemInfoDataModel();
            CUInfo = new MngCUInfoDataModel();
            CSInfoLst = new List<MngCSInfoDataModel>();
            for (int i = 0; i < Define.CS_MAX_ID; i++)
            {
                CSInfoLst.Add(new MngCSInfoDataModel());
            }
            IncomInfoLst = new List<MngIncomInfoDataModel>();
            for (int i = 0; i < Define.INCOM_MAX_ID; i++)
            {
                IncomInfoLst.Add(new MngIncomInfoDataModel());
            }
            CMInfo = new MngCMInfoDataModel();
            VoiceCallInfoLst = new List<MngVoiceCallInfoDataModel>();
            for (int i = 0; i < LISTMAX_VoiceCallInfo; i++)
            {
                VoiceCallInfoLst.Add(new MngVoiceCallInfoDataModel());
            }
            VoiceCallCount = new MngVoiceCallCountDataModel();
            CSPortInfoLst = new List<MngCSPortInfoDataModel>();
            for (int i = 0; i < LISTMAX_CSPortInfo; i++)
            {
                CSPortInfoLst.Add(new MngCSPortInfoDataModel());
            }
            LivingCheckInfo = new MngLivingCheckInfoDataModel();
            MonitorInfo = new MngMonitorInfoDataModel();
            ErrorInfoLst = new List<MngErrorInfoDataModel>();
            for (int i = 0; i < LISTMAX_ErrorInfo; i++)
            {
                ErrorInfoLst.Add(new MngErrorInfoDataModel());
            }
        }

        /// <summary>
        /// Returns false as soon as any section's ParseData fails. Sections parsed before the
        /// failure keep their new values. Example: SystemInfo starts at offset 0, and CUInfo starts
        /// at MngSystemInfoDataModel.DATALEN. Each later section starts where the one before it
        /// ended. Bytes beyond the last error slot are ignored.
        /// </summary>
        public bool ParseData(byte[] data)
        {
            var loc = 0;
            var ret = true;
            // Skip and Take give a shorter or empty slice when data runs out. How each section
            // handles that slice depends on its own ParseData.
            ret &= SystemInfo.ParseData(data.Skip(loc).Take(MngSystemInfoDataModel.DATALEN).ToArray());
            loc += MngSystemInfoDataModel.DATALEN;
            if (!ret) { return ret; }
            ret &= CUInfo.ParseData(data.Skip(loc).Take(MngCUInfoDataModel.DATALEN).ToArray());
            loc += MngCUInfoDataModel.DATALEN;
            if (!ret) { return ret; }
            // The list is cleared before the loop. If a record fails partway through, the list
            // keeps only the records added so far.
            CSInfoLst.Clear();
            for (int i = 0; i < Define.CS_MAX_ID; i++)
            {
                var model = new MngCSInfoDataModel();
                ret &= model.ParseData(data.Skip(loc).Take(MngCSInfoDataModel.DATALEN).ToArray());
                loc += MngCSInfoDataModel.DATALEN;
                if (!ret) { return ret; }
                CSInfoLst.Add(model);
            }
            IncomInfoLst.Clear();
            for (int i = 0; i < Define.INCOM_MAX_ID; i++)
            {
                var model = new MngIncomInfoDataModel();
                ret &= model.ParseData(data.Skip(loc).Take(MngIncomInfoDataModel.DATALEN).ToArray());
                loc += MngIncomInfoDataModel.DATALEN;
                if (!ret) { return ret; }
                IncomInfoLst.Add(model);
            }
            ret &= CMInfo.ParseData(data.Skip(loc).Take(MngCMInfoDataModel.DATALEN).ToArray());
            loc += MngCMInfoDataModel.DATALEN;
            if (!ret) { return ret; }
            VoiceCallInfoLst.Clear();
            for (int i = 0; i < LISTMAX_VoiceCallInfo; i++)
            {
                var model = new MngVoiceCallInfoDataModel();
                ret &= model.ParseData(data.Skip(loc).Take(MngVoiceCallInfoDataModel.DATALEN).ToArray());
                loc += MngVoiceCallInfoDataModel.DATALEN;
                if (!ret) { return ret; }
                // Only slots with a VoiceCallType above zero are kept. The offset still moves past
                // every slot, so later sections stay aligned. Example: if only slots 0 and 3 have
                // a nonzero type, the list holds 2 entries although all 7 slots were read.
                if (model.VoiceCallType > 0)
                {
                    VoiceCallInfoLst.Add(model);
                }
            }
            ret &= VoiceCallCount.ParseData(data.Skip(loc).Take(MngVoiceCallCountDataModel.DATALEN).ToArray());
            loc += MngVoiceCallCountDataModel.DATALEN;
            if (!ret) { return ret; }
            CSPortInfoLst.Clear();
            for (int i = 0; i < LISTMAX_CSPortInfo; i++)
            {
                var model = new MngCSPortInfoDataModel();
                ret &= model.ParseData(data.Skip(loc).Take(MngCSPortInfoDataModel.DATALEN).ToArray());
                loc += MngCSPortInfoDataModel.DATALEN;
                if (!ret) { return ret; }
                CSPortInfoLst.Add(model);
            }
            ret &= LivingCheckInfo.ParseData(data.Skip(loc).Take(MngLivingCheckInfoDataModel.DATALEN).ToArray());
            loc += MngLivingCheckInfoDataModel.DATALEN;
            if (!ret) { return ret; }
            ret &= MonitorInfo.ParseData(data.Skip(loc).Take(MngMonitorInfoDataModel.DATALEN).ToArray());
            loc += MngMonitorInfoDataModel.DATALEN;
            if (!ret) { return ret; }
            ErrorInfoLst.Clear();
            for (int i = 0; i < LISTMAX_ErrorInfo; i++)
            {
                var model = new MngErrorInfoDataModel();
                ret &= model.ParseData(data.Skip(loc).Take(MngErrorInfoDataModel.DATALEN).ToArray());
                loc += MngErrorInfoDataModel.DATALEN;
                if (!ret) { return ret; }
                // An error record is kept only if its ErrorID differs from INVALID_ERRID and
                // LogConverterDataModel.CheckErrorInfo accepts it. Skipped slots still advance the
                // offset.
                if ((model.ErrorID != MngErrorInfoDataModel.INVALID_ERRID) && LogConverterDataModel.CheckErrorInfo(model.ErrorID)) 
                {
                    ErrorInfoLst.Add(model);
                }
            }
            // Reached only after every section and every slot has parsed successfully.
            return true;
        }

        /// <summary>
        /// Writes the sections in the same order ParseData reads them. The voice call and error
        /// parts contain only the entries currently in their lists. That can be fewer records than
        /// the fixed slot counts ParseData consumes.
        /// </summary>
        public byte[] ToByte()
        {
            var result = new List<byte>();
            result.AddRange(SystemInfo.ToByte());
            result.AddRange(CUInfo.ToByte());
            foreach (var item in CSInfoLst)
            {
                result.AddRange(item.ToByte());
            }
            foreach (var item in IncomInfoLst)
            {
                result.AddRange(item.ToByte());
            }
            result.AddRange(CMInfo.ToByte());
            foreach (var item in VoiceCallInfoLst)
            {
                result.AddRange(item.ToByte());
            }
            result.AddRange(VoiceCallCount.ToByte());
            foreach (var item in CSPortInfoLst)
            {
                result.AddRange(item.ToByte());
            }
            result.AddRange(LivingCheckInfo.ToByte());
            result.AddRange(MonitorInfo.ToByte());
            foreach (var item in ErrorInfoLst)
            {
                result.AddRange(item.ToByte());
            }
            return result.ToArray();
        }

        /// <summary>
        /// Overwrites live data in place. Every Incom entry gets CSNo 1, and every CS entry gets
        /// the same five fixed DectId bytes and the Connected status. This needs each DectId to
        /// have at least five elements.
        /// </summary>
        public void SetSkipDummyData()
        {
            foreach (var item in IncomInfoLst)
            {
                item.CSNo = 1;
            }
            foreach (var item in CSInfoLst)
            {
                item.DectId[0] = 0x98;
                item.DectId[1] = 0x87;
                item.DectId[2] = 0x76;
                item.DectId[3] = 0x65;
                item.DectId[4] = 0x43;
                item.CSStatus = (byte)CSConnect.Connected;
            }
        }

        #region NotifyChanged
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged with the given property name, but only when at least one handler
        /// is attached.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
