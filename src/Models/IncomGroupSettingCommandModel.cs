/*
 * Builds the command body 0x83 followed by every byte of Groups. The body length follows Groups'
 * current length, so the default 13 entries give 14 bytes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WX_CX200.Models
{
    public class IncomGroupSettingCommandModel : ICommandModel
    {
        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public IncomGroupSettingCommandModel() {
            // The default of 13 entries sets the body length that CreateData produces unless a
            // caller assigns a different array.
            Groups = new byte[13]; // グループID
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~IncomGroupSettingCommandModel()
        {
            Groups = null;
        }
        #endregion コンストラクタ

        #region プロパティ

        /// <summary>
        /// グループID
        /// </summary>
        /// <value></value>
        public byte[] Groups { set; get; }
        #endregion プロパティ

        #region コマンド/レスポンスコード
        /// <summary>
        /// コマンド/レスポンスコード
        /// </summary>
        /// <value></value>
        public byte Code
        {
            get
            {
                return 0x83;
            }
        }
        #endregion コマンド/レスポンスコード

        #region メソッド

        /// <summary>
        /// 送信データ作成
        /// </summary>
        /// <returns>送信データ</returns>
        public byte[] CreateData()
        {
            // Sizing reads Groups[0], so Groups must be non-null and hold at least one byte when
            // CreateData is called.
            byte[] data = new byte[
                Marshal.SizeOf(Code) +
                Marshal.SizeOf(Groups[0]) * Groups.Length
            ];
            try
            {
                data[0] = Code;
                // Groups is copied starting at index 1, right after the code. Groups {1, 2, ...}
                // therefore gives {0x83, 1, 2, ...}.
                System.Buffer.BlockCopy(Groups, 0, data, 1, Groups.Length);
            }
            catch (Exception exp)
            {
                Trace.WriteLine(exp.StackTrace);
                data = null;
            }
            return data;
        }
        #endregion メソッド
    }
}
