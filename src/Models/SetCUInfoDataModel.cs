/*
 * Holds a 9-byte CU settings record of three 3-byte versions: CPU at offsets 0-2, DSP at 3-5 and
 * FPGA at 6-8. ParseData reads them, ToByte writes them back in the same order, and Initialize,
 * called from the constructor, sets each to three zero bytes. The string properties format each
 * array through Utils.GetVersionStr with no status check.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 制御通知-CU情報通知
    /// </summary>
    public class SetCUInfoDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 9;

        #endregion
        #region CPUバージョン 3byte型
        /// <summary>
        /// There is no status byte here, unlike MngCUInfoDataModel, so the versions start at offset
        /// 0 rather than 1.
        /// </summary>
        public byte[] CPUVersion { get; set; }
        #endregion
        #region CPUバージョン展開用文字列
        public string CPUVersionStr
        {
            get
            {
                // Formatted on every read from the current array, so replacing CPUVersion changes
                // the string at once, though no change notification is raised.
                return Utils.GetVersionStr(this.CPUVersion);
            }
        }
        #endregion
        #region DSPバージョン 3byte型
        public byte[] DSPVersion { get; set; }
        #endregion
        #region DSPバージョン展開用文字列
        public string DSPVersionStr
        {
            get
            {
                return Utils.GetVersionStr(this.DSPVersion);
            }
        }
        #endregion
        #region FPGAバージョン 3byte型
        public byte[] FPGAVersion { get; set; }
        #endregion
        #region FPGAバージョン展開用文字列
        public string FPGAVersionStr
        {
            get
            {
                return Utils.GetVersionStr(this.FPGAVersion);
            }
        }
        #endregion
        #region コンストラクタ

        /// <summary>
        /// CU情報データの初期化
        /// </summary>
        public SetCUInfoDataModel()
        {
            this.Initialize();
        }

        #endregion

        #region メソッド定義

        /// <summary>
        /// データの初期化
        /// </summary>
        public void Initialize()
        {
            this.CPUVersion = new byte[3];
            this.DSPVersion = new byte[3];
            this.FPGAVersion = new byte[3];
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            // A short array returns false and leaves all three versions as they were.
            if (data.Length < SetCUInfoDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.CPUVersion = Utils.BufCopy(data, 0, 3);
            this.DSPVersion = Utils.BufCopy(data, 3, 3);
            // Offset 6 plus 3 bytes ends at offset 8, the last byte DATALEN allows.
            this.FPGAVersion = Utils.BufCopy(data, 6, 3);
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // The output length is the sum of the three array lengths, 9 while each keeps 3 bytes.
            List<byte> cMsgSysInfoData = new List<byte>();
            cMsgSysInfoData.AddRange(this.CPUVersion);
            cMsgSysInfoData.AddRange(this.DSPVersion);
            cMsgSysInfoData.AddRange(this.FPGAVersion);

            return cMsgSysInfoData.ToArray();
        }

        #endregion

        #region イベント

        /// <summary>
        /// プロパティ変更通知
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// プロパティ変更通知を伝搬する為のメソッド
        /// </summary>
        /// <param name="name">プロパティ名</param>
        private void OnPropertyChanged(string name)
        {
            // The null check avoids a NullReferenceException when nothing has subscribed.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
