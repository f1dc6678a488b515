/*
 * Holds the device's complete settings image and converts it to and from one flat byte array. The
 * image is the system block, then three LineIn entries, three LineOut entries, Define.CS_MAX_ID CS
 * entries and Define.INCOM_MAX_ID entries, each a fixed DATALEN long. ParseData reads the sections
 * in that order and ToByte writes them in the same order, so the two must change together. Callers
 * reach the one shared copy through Instance, so a parse done by one caller is seen by every
 * other.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace WX_CX200.Models
{
    public class SettingDataModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing field for Instance. It stays null until the first read, and that read creates
        /// the object.
        /// </summary>
        private static SettingDataModel instance;

        public SetSystemSettingDataModel SystemSetting { get; set; }

        public List<SetLineInControlInfoDataModel> LineInInfoLst { get; set; }

        public List<SetLineOutControlInfoDataModel> LineOutInfoLst { get; set; }

        public List<SetCSInfoDataModel> CSInfoLst { get; set; }

        public List<SetIncomInfoDataModel> IncomInfoLst { get; set; }

        /// <summary>
        /// The constructor is private, so this is the only way to get the object. The first call
        /// builds it, and later calls return that same object.
        /// </summary>
        public static SettingDataModel Instance
        {
            get
            {
                if(instance == null)
                {
                    instance = new SettingDataModel();
                }
                return instance;
            }
        }

        /// <summary>
        /// The LineIn and LineOut loops in initialize and ParseData read these counts, so a change
        /// here moves every later section's byte offset.
        /// </summary>
        private readonly int LISTMAX_LineInInfo = 3;
        private readonly int LISTMAX_LineOutInfo = 3;

        private SettingDataModel()
        { 
            /* 初期化 */
            initialize(); 
        }

        /// <summary>
        /// Fills every list with default entries of the same lengths ParseData produces. This lets
        /// ToByte give a full-length array even before any data has been parsed.
        /// </summary>
        private void initialize()
        {
            SystemSetting = new SetSystemSettingDataModel();

            LineInInfoLst = new List<SetLineInControlInfoDataModel>();
            for (int lineIndex = 0; lineIndex < LISTMAX_LineInInfo; ++lineIndex)
            {
                LineInInfoLst.Add(new SetLineInControlInfoDataModel());
            }

            LineOutInfoLst = new List<SetLineOutControlInfoDataModel>();
            for (int lineIndex = 0; lineIndex < LISTMAX_LineOutInfo; ++lineIndex)
            {
                LineOutInfoLst.Add(new SetLineOutControlInfoDataModel());
            }

            CSInfoLst = new List<SetCSInfoDataModel>();
            for (int csIndex = 0; csIndex < Define.CS_MAX_ID; ++csIndex)
            {
                CSInfoLst.Add(new SetCSInfoDataModel());
            }

            IncomInfoLst = new List<SetIncomInfoDataModel>();
            for (int incomIndex = 0; incomIndex < Define.INCOM_MAX_ID; ++incomIndex)
            {
                IncomInfoLst.Add(new SetIncomInfoDataModel());
            }
        }

        /// <summary>
        /// byte配列からデータを生成する
        /// </summary>
        /// <param name="data">byte配列</param>
        public bool ParseData(byte[] data)
        {
            // The running byte offset into data. Each section moves it by its own DATALEN whether
            // or not the parse succeeded.
            int index = 0;
            bool ret = true;
            /* System情報 */
            ret &= SystemSetting.ParseData(data.Skip(index).Take(SetSystemSettingDataModel.DATALEN).ToArray());
            // SystemSetting is parsed in place and not into a temporary copy. If a later section
            // fails, the system block already holds the new values while the lists keep the old
            // ones.
            index += SetSystemSettingDataModel.DATALEN;
            if(!ret)
            {
                return ret;
            }
           
            /* LineIn情報 */
            List<SetLineInControlInfoDataModel> lineInInfoLst = new List<SetLineInControlInfoDataModel>();
            for (int lineIndex = 0; lineIndex < LISTMAX_LineInInfo; ++lineIndex)
            {
                SetLineInControlInfoDataModel model = new SetLineInControlInfoDataModel();
                // At this point ret is true, because every false result returned early, so the &=
                // here works like a plain assignment. Skip/Take do not throw on short input: past
                // the end of data they hand over a shorter or empty array, and the entry's own
                // ParseData decides whether that is an error. Example: the second entry starts at
                // SetSystemSettingDataModel.DATALEN plus one
                // SetLineInControlInfoDataModel.DATALEN.
                ret &= model.ParseData(data.Skip(index).Take(SetLineInControlInfoDataModel.DATALEN).ToArray());
                index += SetLineInControlInfoDataModel.DATALEN;
                if (!ret)
                {
                    return ret;
                }

                // An entry is added only after it parses successfully, so a full list means every
                // one of its entries was read.
                lineInInfoLst.Add(model);
            }

            /* LineOut情報 */
            List<SetLineOutControlInfoDataModel> lineOutInfoLst = new List<SetLineOutControlInfoDataModel>();
            for (int lineIndex = 0; lineIndex < LISTMAX_LineOutInfo; ++lineIndex)
            {
                SetLineOutControlInfoDataModel model = new SetLineOutControlInfoDataModel();
                ret &= model.ParseData(data.Skip(index).Take(SetLineOutControlInfoDataModel.DATALEN).ToArray());
                index += SetLineOutControlInfoDataModel.DATALEN;
                if (!ret)
                {
                    return ret;
                }

                lineOutInfoLst.Add(model);
            }

            /* CS情報 */
            List<SetCSInfoDataModel> csInfoLst = new List<SetCSInfoDataModel>();
            // The CS section starts only after all LineIn and LineOut entries, so its offset
            // depends on both of those counts and their DATALEN values.
            for (int csIndex = 0; csIndex < Define.CS_MAX_ID; ++csIndex)
            {
                SetCSInfoDataModel model = new SetCSInfoDataModel();
                ret &= model.ParseData(data.Skip(index).Take(SetCSInfoDataModel.DATALEN).ToArray());
                index += SetCSInfoDataModel.DATALEN;
                if (!ret)
                {
                    return ret;
                }

                csInfoLst.Add(model);
            }

            /* 入力品種情報 */
            List<SetIncomInfoDataModel> incomInfoLst = new List<SetIncomInfoDataModel>();
            for (int incomIndex = 0; incomIndex < Define.INCOM_MAX_ID; ++incomIndex)
            {
                SetIncomInfoDataModel model = new SetIncomInfoDataModel();
                ret &= model.ParseData(data.Skip(index).Take(SetIncomInfoDataModel.DATALEN).ToArray());
                index += SetIncomInfoDataModel.DATALEN;
                if (!ret)
                {
                    return ret;
                }

                incomInfoLst.Add(model);
            }

            // The lists are replaced only once every section has parsed, so a failed parse keeps
            // the previous lists.
            LineInInfoLst = lineInInfoLst;
            LineOutInfoLst = lineOutInfoLst;
            CSInfoLst = csInfoLst;
            IncomInfoLst = incomInfoLst;
            // Bytes left in data after the last entry are not checked, so extra trailing data does
            // not make the parse fail.
            return true;
        }

        /// <summary>
        /// クラスのデータすべてをbyte配列に変換する
        /// </summary>
        /// <returns>byte配列</returns>
        public byte[] ToByte()
        {
            // Concatenates each part's own bytes in ParseData's section order. The output length
            // comes from the current list sizes, so if a list was reassigned with a different
            // size, the offsets no longer match what ParseData expects.
            List<byte> ret = new List<byte>();

            ret.AddRange(SystemSetting.ToByte());

            foreach (var info in LineInInfoLst)
            {
                ret.AddRange(info.ToByte());
            }

            foreach (var info in LineOutInfoLst)
            {
                ret.AddRange(info.ToByte());
            }

            foreach (var info in CSInfoLst)
            {
                ret.AddRange(info.ToByte());
            }

            foreach (var info in IncomInfoLst)
            {
                ret.AddRange(info.ToByte());
            }

            return ret.ToArray();
        }

        public void SetSkipDummyData()
        {
            // Writes the same five fixed values into every handset entry, so DectId must hold at
            // least five elements.
            foreach (var info in IncomInfoLst)
            {
                info.DectId[0] = 0x12;
                info.DectId[1] = 0x23;
                info.DectId[2] = 0x34;
                info.DectId[3] = 0x45;
                info.DectId[4] = 0x56;
            }
        }

        #region label

        #region event

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        /// <summary>
        /// Raises PropertyChanged with the given property name when at least one handler is
        /// subscribed, and does nothing when none are.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (this.PropertyChanged != null) this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }

        #endregion

    }
}
