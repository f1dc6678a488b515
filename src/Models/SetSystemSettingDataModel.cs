/*
 * Holds a system settings record of four values packed into three bytes: Mode in byte 0,
 * ToneVolume and BeepOffOn sharing byte 1, and DNR in byte 2. ParseData unpacks byte 1 with bit
 * masks and ToByte packs it back the same way. Mode is the only property whose setter raises
 * PropertyChanged.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;

namespace WX_CX200.Models
{
    /// <summary>
    /// 制御通知-システム設定情報通知
    /// </summary>
    public class SetSystemSettingDataModel : INotifyPropertyChanged
    {
        #region 定数定義

        /// <summary>
        /// 初期化データ長
        /// </summary>
        public const int DATALEN = 3;

        #endregion

        #region プロパティ

        private byte _mode;
        public byte Mode
        {
            get { return this._mode; }
            set
            {
                this._mode = value;
                OnPropertyChanged("Mode");
            }
        }

        public byte ToneVolume { get; set; }

        public byte BeepOffOn { get; set; }

        public byte DNR { get; set; }

        #endregion

        #region コンストラクタ

        public SetSystemSettingDataModel()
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
            // This runs through the Mode setter, so construction raises PropertyChanged for Mode.
            this.Mode = (byte)GroupOperationMode.None;
            this.ToneVolume = (byte)Models.ToneVolume.MID;
            this.BeepOffOn = (byte)Models.BeepOffOn.ON;
            this.DNR = 0;
        }

        /// <summary>
        /// バイトデータ解析
        /// </summary>
        /// <param name="data">データ</param>
        /// <returns>結果</returns>
        public bool ParseData(byte[] data)
        {
            if (data.Length < SetSystemSettingDataModel.DATALEN)
            {
                // データ長がシステムサイズと異なる
                return false;
            }

            this.Mode = data[0];
            // Example: 0x0D (binary 1101) gives ToneVolume 5 and BeepOffOn 1; bits 4-7 are
            // dropped.
            this.ToneVolume = (byte)(data[1] & 0x7);                 //下位3bit
            this.BeepOffOn = (byte)(((data[1] & 0x8) > 0) ? 1 : 0); //4bit
            this.DNR = data[2];
            return true;
        }

        /// <summary>
        /// byte[]型に変換する
        /// </summary>
        public byte[] ToByte()
        {
            // Packing applies no mask, so ToneVolume must stay 0-7 and BeepOffOn 0 or 1 for a
            // round trip: 5 | (1 << 3) gives 0x0D again, while a ToneVolume of 8 would set the
            // beep bit.
            List<byte> cMsgSysInfoData = new List<byte>
            {
                this.Mode,
                (byte)(this.ToneVolume | (this.BeepOffOn << 3)),
                this.DNR
            };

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
            // The null check matters here because the constructor sets Mode before anyone can
            // subscribe.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }
        #endregion
    }
}
