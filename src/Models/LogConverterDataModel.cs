/*
 * Turns a raw log record, made of an ID byte and an array of parameter bytes, into the display
 * strings of an activity log: whether it is an error entry, its log type, a location category, a
 * unit number and name, a description and a memo line. Each public method is a separate switch on
 * the ID, and an unknown ID falls through to an empty string, false or 0 rather than raising an
 * error. GetLogDesc, the two-argument GetUnitType and GetLogMemo handle the same set of IDs, while
 * CheckErrorInfo, GetErrDesc, GetUnitNo, GetUnitName and the one-argument GetUnitType work on the
 * nine error IDs or a subset of them. All text comes from the localized Resources strings, and
 * private helpers decode parameter bytes at fixed offsets into hex IDs, voltages, versions and
 * named codes. Every field is a constant and the only outside state read is
 * SettingDataModel.Instance.CSInfoLst in GetUnitName, so the methods can be called in any order.
 */
using System;
using System.Linq;

using WX_CX200.Properties;

namespace WX_CX200.Models
{    
    /// <summary>
    /// ﾛｸﾞ生文字列変換データモデル
    /// </summary>
    public static class LogConverterDataModel
    {
        /// <summary>
        /// ログ重要度
        /// </summary>
        public const byte RANK_INFO = 0;   // 情報
        /// <summary>
        /// Severity codes rise with seriousness: RANK_INFO is 0, RANK_WARNING is 1 and RANK_ERROR
        /// is 2, so a plain numeric comparison puts them in order.
        /// </summary>
        public const byte RANK_WARNING = 1; // 警告
        public const byte RANK_ERROR = 2;   // 重故障

        #region 変数定義
        // ﾓｰﾄﾞ
        private const byte MODE_STANDALONE = 1; // ＳＴ単独
        /// <summary>
        /// These operating mode codes are the values GetModeStr decodes from a parameter byte; any
        /// byte outside 1 to 3 yields an empty string there.
        /// </summary>
        private const byte MODE_HIERALCHY = 2;  // 階層
        private const byte MODE_NOGROUP = 3;    // グループなし

        // ｼｽﾃﾑｽﾋﾟｰｶ音量
        private const byte TVOL_LOW = 1;    // 低
        /// <summary>
        /// These speaker volume codes are the values GetToneVolumeStr decodes; 0 or any value above
        /// 3 yields an empty string.
        /// </summary>
        private const byte TVOL_MID = 2;    // 中
        private const byte TVOL_HIGH = 3;   // 高

        // パラメータ配列MAXサイズ
        private const int MAX_PARAM_SIZE = 9;

        // パラメータ文字列長
        private const byte VER_LEN = 3;     // プログラムバージョン
        /// <summary>
        /// GetVersionStr gathers VER_LEN bytes and GetDECTIDStr gathers up to DECTID_LEN bytes,
        /// each starting at an offset the caller passes into the parameter array.
        /// </summary>
        private const byte DECTID_LEN = 5;  // 子機IDサイズ

        // バッテリ電圧Byte変換計算用係数
        private const double Voltage_KEISUU = 0.0017578125;

        // ログデータIDレンジ
        private const byte LOGID_MIN_INCOM = 0;     // ｲﾝｶﾑ(ST1)
        /// <summary>
        /// The ID ranges split the byte space into blocks of 32 consecutive IDs per source: 0–31,
        /// 32–63, 64–95, 96–127 and 128–159. IDs from 160 to 255 fall in none of them.
        /// </summary>
        private const byte LOGID_MAX_INCOM = 31;
        private const byte LOGID_MIN_CS = 32;      // ｸﾗｽﾀ(ST2)
        private const byte LOGID_MAX_CS = 63;
        private const byte LOGID_MIN_CM = 64;      // ｸﾗｽﾀ(ST1)
        private const byte LOGID_MAX_CM = 95;
        private const byte LOGID_MIN_CU = 96;      // ｺﾝﾊﾞｰﾀ U
        private const byte LOGID_MAX_CU = 127;
        private const byte LOGID_MIN_PC = 128;      // PC
        private const byte LOGID_MAX_PC = 159;
        #endregion
        /// <summary>
        /// ｴﾗｰ情報のログかチェック
        /// </summary>
        /// <param name="_logID"></param>
        /// <returns></returns>
        public static bool CheckErrorInfo(byte _logID)
        {
            // Returns true for exactly nine IDs, the same nine that GetErrDesc maps to a message
            // and that the one-argument GetUnitType and GetUnitName map to a non-empty label. Any
            // other byte returns false.
            switch (_logID)
            {
                    // 情報
                case 0x22: // 子機登録完了
                case 0x23: // 子機登録キャンセル
                case 0x24: // 子機登録失敗完了
                case 0x25: // 子機登録中断
                case 0x42: // 診断
                case 0x4D: // アンプからのエラーNO.を受けて記録
                    // 警告
                case 0x71: // Ｕ場所依存コードのBit3以外の欠品
                case 0x72: // Ｕ場所依存コード欠品
                case 0x74: // ﾊﾟｰｿﾅﾙ設定ﾃﾞｰﾀ欠品

                    return true;
                // 0x73 is listed but only leaves the switch, so it returns false exactly like an
                // unlisted ID.
                case 0x73: // ｸﾗｽﾀ，ｺﾝﾊﾞｰﾀのﾊﾟﾗﾒｰﾀ欠品
                    break;
            }
            return false;
        }
        /// <summary>
        ///  故障箇所区分取得
        /// </summary>
        /// <param name="_logID"></param>
        /// <returns></returns>
        public static string GetUnitType(byte _logID)
        {
            // Gives a location category only for the error IDs that CheckErrorInfo accepts; 0x00,
            // 0x73 and every other ID keep the empty string. Unlike the two-argument overload
            // further down, 0x22–0x25 give the fixed Label_0004 here instead of a formatted unit
            // number, and no parameter bytes are read.
            string retVal = String.Empty;

            switch (_logID)
            {
                case 0x00:  // 情報            

                    break;
                case 0x22:  // ｱｲﾃﾑ字句ｴﾗｰ
                case 0x23:
                case 0x24:
                case 0x25:
                    retVal = Properties.Resources.ActLog_ErrorUnit_Label_0004;
                    break;
                case 0x42:
                case 0x4D:
                    // 0x42 and 0x4D share Label_0002, the same label the two-argument overload
                    // gives the whole 0x40–0x4D block and 0x5F.
                    retVal = Properties.Resources.ActLog_ErrorUnit_Label_0002;
                    break;
                case 0x71:
                case 0x72:
                case 0x74:
                    // 0x71, 0x72 and 0x74 share Label_0003. The unqualified Resources name reaches
                    // the same Properties.Resources class through the using directive at the top.
                    retVal = Resources.ActLog_ErrorUnit_Label_0003;
                    break;
                case 0x73:
                    break;               
            }
            return retVal;
        }
        /// <summary>
        ///  故障箇所番号取得
        /// </summary>
        /// <param name="_logID"></param>
        /// <param name="_param"></param>
        /// <returns></returns>
        public static string GetUnitNo(byte _logID, byte[] _param)
        {
            // For 0x22–0x25 the unit number is the first parameter byte printed in decimal, so
            // 0x0C becomes "12". Every other ID returns empty without touching _param, so only
            // those four IDs need a non-empty array; with an empty array they throw
            // IndexOutOfRangeException.
            string retVal = string.Empty;

            switch (_logID)
            {
                case 0x22:  // ｱｲﾃﾑ字句ｴﾗｰ
                case 0x23:
                case 0x24:
                case 0x25:              
                    retVal = _param[0].ToString() ;
                    break;
                case 0x00:  // 情報
                    break;
            }
            return retVal;
        }
        /// <summary>
        ///  故障箇所名称取得
        /// </summary>
        /// <param name="_logID"></param>
        /// <param name="_param"></param>
        /// <returns></returns>
        public static string GetUnitName(byte _logID, byte[] _param)
        {
            // Returns a display name for the unit behind an error entry. For registration IDs the
            // name comes from the configured CS list, and for the other error IDs it is a fixed
            // label. IDs outside the error set, and 0x73, stay empty.
            string retVal = string.Empty;

            switch (_logID)
            {
                case 0x00:  // 情報

                    break;
                case 0x22:  // ｱｲﾃﾑ字句ｴﾗｰ
                case 0x23:
                case 0x24:
                case 0x25:             
                    // _param[0] is a 1-based position in CSInfoLst: with five entries, a value of
                    // 3 reads CSInfoLst[2]. The test rejects zero and any value above the count,
                    // so the indexer below is only reached with an index in range.
                    if (_param[0] > 0 && _param[0] <= SettingDataModel.Instance.CSInfoLst.Count())
                    {
                        retVal = SettingDataModel.Instance.CSInfoLst[_param[0] - 1].CSNameStr;
                    }
                    else
                    {
                        // When no entry matches, the fallback is Status_ErrorUnit_Label_0002
                        // followed directly by the decimal byte with no separator. For example, a
                        // value of 7 gives that label followed by "7".
                        retVal = String.Format("{0}{1}",
                                            Properties.Resources.Status_ErrorUnit_Label_0002,
                                            _param[0].ToString());                    
                    }
                    break;
                // 0x42 and 0x4D return the same label that the one-argument GetUnitType gives
                // them, so the category and the name read the same for these IDs.
                case 0x42:
                    retVal = Properties.Resources.ActLog_ErrorUnit_Label_0002;
                    break;
                case 0x4D:
                    retVal = Properties.Resources.ActLog_ErrorUnit_Label_0002;
                    break;
                case 0x71:
                case 0x72:
                case 0x74:
                    // Likewise, 0x71, 0x72 and 0x74 use the name Label_0003, which matches their
                    // category.
                    retVal = Resources.ActLog_ErrorUnit_Label_0003;
                    break;
                case 0x73:
                    break;               
            }
            return retVal;
        }
        /// <summary>
        /// エラー内容取得
        /// </summary>
        /// <param name="logID"></param>
        /// <returns></returns>
        public static string GetErrDesc(byte logID)
        {
            // Maps the nine error IDs, in ascending order, to Status_ErrorMsg labels numbered 0001
            // through 0009. 0xFF, 0x73 and any unlisted ID return the empty string.
            string strRetValue = String.Empty;

            switch (logID)
            {
                case 0x22:
                    strRetValue = Resources.Status_ErrorMsg_Label_0001;
                    break;
                case 0x23:
                    strRetValue = Resources.Status_ErrorMsg_Label_0002;
                    break;
                case 0x24:
                    strRetValue = Resources.Status_ErrorMsg_Label_0003;
                    break;
                case 0x25:
                    strRetValue = Resources.Status_ErrorMsg_Label_0004;
                    break;

                case 0x42:
                    strRetValue = Resources.Status_ErrorMsg_Label_0005;
                    break;
                case 0x4D:
                    strRetValue = Resources.Status_ErrorMsg_Label_0006;
                    break;

                case 0x71:
                    strRetValue = Resources.Status_ErrorMsg_Label_0007;
                    break;

                case 0x72:
                    strRetValue = Resources.Status_ErrorMsg_Label_0008;
                    break;

                case 0x74:
                    strRetValue = Resources.Status_ErrorMsg_Label_0009;
                    break;
                case 0xFF:
                    break;
            }
            return strRetValue;
        }
        /// <summary>
        /// ﾛｸﾞﾀｲﾌﾟ取得
        /// </summary>
        /// <param name="logID"></param>
        /// <returns></returns>
        public static byte GetLogType(byte logID)
        {
            // Sorts an ID into type 1 or type 2, which the inline comments tie to the error
            // information pane and the history map; every other ID returns 0. This grouping does
            // not follow CheckErrorInfo. 0x22, 0x42, 0x71, 0x72 and 0x74 are errors there but type
            // 2 here, while 0x02, 0x03, 0x21, 0x41 and 0x70 are type 1 here without being errors
            // there.
            switch (logID)
            {
                case 0x02:  // 子機ON指令
                case 0x03:  // 子機OFF指令
                case 0x21:  // 【修理データ】UFUXﾊﾟｰｿﾅﾙ設定ﾃﾞｰﾀ変更
                case 0x23:  // 子機登録キャンセル
                case 0x24:  // 子機登録失敗完了
                case 0x25:  // 子機登録中断
                case 0x41:  // 状態読出し指令
                case 0x4D:  // MJ要求ｺﾏﾝﾄﾞ
                case 0x70:  // 【修理データ】UFUX場所依存コード変更
                    return 1; // ｴﾗｰ情報ﾍﾟｲﾝ表示
                case 0x05:	// 子機着信通知
                case 0x08:	// 子機送信指令
                case 0x0B:	// 子機保留通知
                case 0x10:	// 子機ｾﾝﾄﾞｼﾝｸﾞ指令	//不使用
                case 0x1D:	// 親機設置完了
                case 0x22:	// 子機登録完了
                case 0x42:	// 状態返信指令
                case 0x47:	// MJ要求種別通知
                case 0x4A:	// 代替自局リリース
                case 0x71:	// 代替自局種別設定・呼出完了
                case 0x72:	// 代替自局種別設定・呼出失敗
                case 0x74:	// 代替自局種別設定・呼出中断
                    return 2; // 履歴ﾏｯﾌﾟ表示
                default:
                    break;
            }
            return 0; // どちらにもURLが無い
        }
        /// <summary>
        ///  故障箇所区分取得
        /// </summary>
        /// <param name="_logID"></param>
        /// <param name="_param"></param>
        /// <returns></returns>
        public static string GetUnitType(byte _logID, byte[] _param)
        {
            // Covers the full range of activity log IDs and returns a location label for each
            // source group. IDs that are not listed, such as 0x12–0x1B, 0x73 and 0x85, stay empty.
            string retVal = String.Empty;

            switch (_logID)
            {
                case 0x02:  // 子機ON指令
                    // 0x02 and 0x1D are taken out of the handset block and get their own labels,
                    // Label_0007 and Label_0001.
                    retVal = Resources.ActLog_ErrorUnit_Label_0007;
                    break;
                case 0x1D:  // 親機設置完了
                    retVal = Resources.ActLog_ErrorUnit_Label_0001;
                    break;
                // インカム
                case 0x00:  // 情報
                case 0x01:	// 子機ON状態指令
                case 0x03:	// 子機OFF指令
                case 0x04:	// 子機着信通知
                case 0x05:	// 子機受信開始
                case 0x06:	// 子機受話操作
                case 0x07:	// 子機送話操作
                case 0x08:	// 子機送信指令
                case 0x09:	// 子機送話終了
                case 0x0A:	// 子機通話終了
                case 0x0B:	// 子機保留通知
                case 0x0C:	// 子機保留操作
                case 0x0D:	// 子機保留復帰
                case 0x0E:	// 子機DTMFトーン
                case 0x0F:	// 子機DTMFトーンストップ
                case 0x10:	// 子機ｾﾝﾄﾞｼﾝｸﾞ指令	    //不使用
                case 0x11:	// 子機ｾﾝﾄﾞｼﾝｸﾞ指令解除	//不使用
                case 0x1C:	// 親機ソフトウェアバージョン
                case 0x1E:	// 子機IDリクエスト
                    // Handset IDs format ActLog_Caption_0004 with the second parameter byte, so
                    // these records need at least two bytes. GetLogMemo identifies the same
                    // records with Caption_0003 and the first byte instead.
                    retVal = String.Format(Resources.ActLog_Caption_0004, _param[1]);
                    break;
                case 0x21:	// ﾊﾟｰｿﾅﾙ設定ﾃﾞｰﾀ変更
                    retVal = Resources.ActLog_ErrorUnit_Label_0004;
                    break;
                case 0x20:  // 子機登録受付中
                case 0x22:  // 子機登録完了
                case 0x23:	// 子機登録ｷｬﾝｾﾙ
                case 0x24:	// 子機登録失敗完了
                case 0x25:	// 子機登録中断
                case 0x3F:	// 親機プロトコルエラー：CODE
                    // Registration IDs and 0x3F format Caption_0003 with the first byte. This is
                    // the same caption and byte that GetLogMemo uses to name the unit in handset
                    // memos.
                    retVal = String.Format(Resources.ActLog_Caption_0003, _param[0]);
                    break;
                // クラスタ, コンバータ
                case 0x40:	// 状態通知指令（MJ終話通知）
                case 0x41:	// 状態読み出し指令
                case 0x42:	// 状態返信指令
                case 0x43:	// MJ応答指令
                case 0x44:	// 子機追加/削除要求
                case 0x45:	// 親機動作切替指令
                case 0x46:	// 仮張グループ変更指令
                case 0x47:	// MJ要求種別通知
                case 0x48:	// 仮張グループ終了要求
                case 0x49:	// ステータス蓄積モード変更
                case 0x4A:  // 代替自局リリース
                case 0x4B:	// TFエラー通知
                case 0x4C:	// 親機障害確認
                case 0x4D:	// ｱﾝﾌﾟからのエラー応答
                case 0x5F:	// 親機プロトコルエラー：ERROR
                    // The block 0x40–0x4D and 0x5F share Label_0002 and read no parameter bytes.
                    retVal = Resources.ActLog_ErrorUnit_Label_0002;
                    break;
                case 0x64:	// 子機WINK指令
                case 0x65:	// 子機WINK停止指令
                    // WINK IDs append the first parameter byte in decimal directly to Label_0005.
                    // For example, a value of 4 gives the label followed by "4".
                    retVal = Resources.ActLog_ErrorUnit_Label_0005 + _param[0].ToString();
                    break;
                case 0x60:	// 親機ソフトウェアバージョン
                case 0x61:	// 子機ソフトウェアバージョン
                case 0x62:	// 入錠出錠状態取得
                case 0x63:  // システムスピーカ音量設定
                case 0x70:	// HARTﾀｰﾑｱｳﾄ継続通知
                case 0x71:	// 代替自局ON要求
                case 0x72:	// 代替自局種別設定・呼出完了
                case 0x74:	// 代替自局種別設定・呼出中断
                case 0x7C:	// UARTモード起動DONEタイムアウト
                case 0x7E:	// 指定アドレス外アクセス
                case 0x7F:	// REC通知
                    // 0x60–0x63 and the listed 0x70–0x7F IDs share Label_0003. 0x64 and 0x65 lie
                    // numerically inside this span but are handled by the WINK case above.
                    retVal = Resources.ActLog_ErrorUnit_Label_0003;
                    break;
                case 0x80:	// PCプログラムバージョン
                case 0x81:  // PCｿﾌﾄ起動直後ｺﾏﾝﾄﾞ
                case 0x82:  // 動作ﾓｰﾄﾞ設定
                case 0x83:  // ｸﾞﾙ-ﾌﾟ設定
                case 0x84:  // 無線周波数帯設定
                case 0x86:  // システムリセット
                case 0x87:  // 初期化指定
                case 0x88:  // ソフトウェア終了
                case 0x9C:  // Receiver Changeover (PC⇔CLS)
                case 0x9E:  // Mode Change (PC⇔CLS)
                    // The listed IDs from 0x80 to 0x9E share Label_0006. 0x85, 0x89–0x9B and 0x9D
                    // are not listed, so they return empty.
                    retVal = Resources.ActLog_ErrorUnit_Label_0006;
                    break;
                case 0xFF:
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// ﾛｸﾞ内容取得
        /// </summary>
        /// <param name="logID"></param>
        /// <returns></returns>
        public static string GetLogDesc(byte logID)
        {
            // Looks up the ID in a table. Each label's suffix is the ID in four hex digits, so
            // 0x4D maps to ActLog_ErrorMsg_Label_004D. The listed IDs are exactly those handled by
            // the two-argument GetUnitType and by GetLogMemo; 0xFF and unlisted IDs return empty.
            string retVal = String.Empty;

            switch (logID)
            {
                // インカム
                case 0x00:
                    retVal = Resources.ActLog_ErrorMsg_Label_0000;
                    break;
                case 0x01:
                    retVal = Resources.ActLog_ErrorMsg_Label_0001;
                    break;
                case 0x02:
                    retVal = Resources.ActLog_ErrorMsg_Label_0002;
                    break;
                case 0x03:
                    retVal = Resources.ActLog_ErrorMsg_Label_0003;
                    break;
                case 0x04:
                    retVal = Resources.ActLog_ErrorMsg_Label_0004;
                    break;
                case 0x05:
                    retVal = Resources.ActLog_ErrorMsg_Label_0005;
                    break;
                case 0x06:
                    retVal = Resources.ActLog_ErrorMsg_Label_0006;
                    break;
                case 0x07:
                    retVal = Resources.ActLog_ErrorMsg_Label_0007;
                    break;
                case 0x08:
                    retVal = Resources.ActLog_ErrorMsg_Label_0008;
                    break;
                case 0x09:
                    retVal = Resources.ActLog_ErrorMsg_Label_0009;
                    break;
                case 0x0A:
                    retVal = Resources.ActLog_ErrorMsg_Label_000A;
                    break;
                case 0x0B:
                    retVal = Resources.ActLog_ErrorMsg_Label_000B;
                    break;
                case 0x0C:
                    retVal = Resources.ActLog_ErrorMsg_Label_000C;
                    break;
                case 0x0D:
                    retVal = Resources.ActLog_ErrorMsg_Label_000D;
                    break;
                case 0x0E:
                    retVal = Resources.ActLog_ErrorMsg_Label_000E;
                    break;
                case 0x0F:
                    retVal = Resources.ActLog_ErrorMsg_Label_000F;
                    break;
                case 0x10:
                    retVal = Resources.ActLog_ErrorMsg_Label_0010;
                    break;
                case 0x11:
                    retVal = Resources.ActLog_ErrorMsg_Label_0011;
                    break;
                case 0x1C:
                    retVal = Resources.ActLog_ErrorMsg_Label_001C;
                    break;
                case 0x1D:
                    retVal = Resources.ActLog_ErrorMsg_Label_001D;
                    break;
                case 0x1E:
                    retVal = Resources.ActLog_ErrorMsg_Label_001E;
                    break;
                case 0x20:
                    retVal = Resources.ActLog_ErrorMsg_Label_0020;
                    break;
                case 0x21:
                    retVal = Resources.ActLog_ErrorMsg_Label_0021;
                    break;
                case 0x22:
                    retVal = Resources.ActLog_ErrorMsg_Label_0022;
                    break;
                case 0x23:
                    retVal = Resources.ActLog_ErrorMsg_Label_0023;
                    break;
                case 0x24:
                    retVal = Resources.ActLog_ErrorMsg_Label_0024;
                    break;
                case 0x25:
                    retVal = Resources.ActLog_ErrorMsg_Label_0025;
                    break;
                case 0x3F:
                    retVal = Resources.ActLog_ErrorMsg_Label_003F;
                    break;
                // クラスタ
                case 0x40:
                    retVal = Resources.ActLog_ErrorMsg_Label_0040;
                    break;
                case 0x41:
                    retVal = Resources.ActLog_ErrorMsg_Label_0041;
                    break;
                case 0x42:
                    retVal = Resources.ActLog_ErrorMsg_Label_0042;
                    break;
                case 0x43:
                    retVal = Resources.ActLog_ErrorMsg_Label_0043;
                    break;
                case 0x44:
                    retVal = Resources.ActLog_ErrorMsg_Label_0044;
                    break;
                case 0x45:
                    retVal = Resources.ActLog_ErrorMsg_Label_0045;
                    break;
                case 0x46:
                    retVal = Resources.ActLog_ErrorMsg_Label_0046;
                    break;
                case 0x47:
                    retVal = Resources.ActLog_ErrorMsg_Label_0047;
                    break;
                case 0x48:
                    retVal = Resources.ActLog_ErrorMsg_Label_0048;
                    break;
                case 0x49:
                    retVal = Resources.ActLog_ErrorMsg_Label_0049;
                    break;
                case 0x4A:
                    retVal = Resources.ActLog_ErrorMsg_Label_004A;
                    break;
                case 0x4B:
                    retVal = Resources.ActLog_ErrorMsg_Label_004B;
                    break;
                case 0x4C:
                    retVal = Resources.ActLog_ErrorMsg_Label_004C;
                    break;
                case 0x4D:
                    retVal = Resources.ActLog_ErrorMsg_Label_004D;
                    break;
                case 0x5F:
                    retVal = Resources.ActLog_ErrorMsg_Label_005F;
                    break;
                // ｺﾝﾊﾞｰﾀ
                case 0x60:
                    // This block continues past the converter IDs into 0x70–0x7F and then the IDs
                    // from 0x80, still following the same suffix rule.
                    retVal = Resources.ActLog_ErrorMsg_Label_0060;
                    break;
                case 0x61:
                    retVal = Resources.ActLog_ErrorMsg_Label_0061;
                    break;
                case 0x62:
                    retVal = Resources.ActLog_ErrorMsg_Label_0062;
                    break;
                case 0x63:
                    retVal = Resources.ActLog_ErrorMsg_Label_0063;
                    break;
                case 0x64:
                    retVal = Resources.ActLog_ErrorMsg_Label_0064;
                    break;
                case 0x65:
                    retVal = Resources.ActLog_ErrorMsg_Label_0065;
                    break;
                case 0x70:
                    retVal = Resources.ActLog_ErrorMsg_Label_0070;
                    break;
                case 0x71:
                    retVal = Resources.ActLog_ErrorMsg_Label_0071;
                    break;
                case 0x72:
                    retVal = Resources.ActLog_ErrorMsg_Label_0072;
                    break;
                case 0x74:
                    retVal = Resources.ActLog_ErrorMsg_Label_0074;
                    break;
                case 0x7C:
                    retVal = Resources.ActLog_ErrorMsg_Label_007C;
                    break;
                case 0x7E:
                    retVal = Resources.ActLog_ErrorMsg_Label_007E;
                    break;
                case 0x7F:
                    retVal = Resources.ActLog_ErrorMsg_Label_007F;
                    break;
                case 0x80:
                    retVal = Resources.ActLog_ErrorMsg_Label_0080;
                    break;
                case 0x81:
                    retVal = Resources.ActLog_ErrorMsg_Label_0081;
                    break;
                case 0x82:
                    retVal = Resources.ActLog_ErrorMsg_Label_0082;
                    break;
                case 0x83:
                    retVal = Resources.ActLog_ErrorMsg_Label_0083;
                    break;
                case 0x84:
                    retVal = Resources.ActLog_ErrorMsg_Label_0084;
                    break;
                case 0x86:
                    retVal = Resources.ActLog_ErrorMsg_Label_0086;
                    break;
                case 0x87:
                    retVal = Resources.ActLog_ErrorMsg_Label_0087;
                    break;
                case 0x88:
                    retVal = Resources.ActLog_ErrorMsg_Label_0088;
                    break;
                case 0x9C:
                    retVal = Resources.ActLog_ErrorMsg_Label_009C;
                    break;
                case 0x9E:
                    retVal = Resources.ActLog_ErrorMsg_Label_009E;
                    break;
                case 0xFF:
                    break;
            }
            return retVal;
        }
        /// <summary>
        /// ﾛｸﾞﾒﾓ内容取得
        /// </summary>
        /// <param name="_logID"></param>
        /// <param name="_param"></param>
        /// <returns></returns>
        public static string GetLogMemo(byte _logID, byte[] _param)
        {
            // Builds memo text by filling the ActLog_MEMO template for the ID, whose suffix
            // follows the same hex rule, with values decoded from fixed positions in _param. Each
            // position the chosen case indexes must exist, or an IndexOutOfRangeException is
            // thrown, so the array a caller passes must be long enough for its ID; 0x07, for
            // example, reads up to index 7 and needs eight bytes. Unlisted IDs produce an empty
            // string.
            string retVal = string.Empty;

            switch (_logID)
            {
                // インカム
                case 0x00:  // 情報
                    // Most handset IDs fill the first slot of the template with Caption_0003
                    // formatted with the first byte, which serves as the unit label.
                    retVal = string.Format(Resources.ActLog_MEMO_0000, string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()));
                    break;
                case 0x01:
                    retVal = string.Format(Resources.ActLog_MEMO_0001, string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()));
                    break;
                case 0x02:
                    retVal = string.Format(Resources.ActLog_MEMO_0002, string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()));
                    break;
                case 0x03:
                    retVal = string.Format(Resources.ActLog_MEMO_0003, string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()));
                    break;
                case 0x04:
                    // Byte 1 is skipped here. Bytes 2, 3 and 4 give signal strength, channel and
                    // slot, and bytes 5–6 give a little-endian voltage, so this case needs seven
                    // bytes. 0x0A and 0x0D use the same layout.
                    retVal = string.Format(Resources.ActLog_MEMO_0004,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetRSSIStr(_param[2]), GetCHStr(_param[3]), GetSlotStr(_param[4]),
                            GetVoltageStr(5, 2, _param));
                    break;
                case 0x05:
                    // GetLogReason(1, b) picks entry b of the '/'-separated list in
                    // ActLog_REASON_0001. A reason byte of 0, or one beyond the end of the list,
                    // leaves this slot empty.
                    retVal = string.Format(Resources.ActLog_MEMO_0005,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetLogReason(1, _param[2]));
                    break;
                case 0x06:
                    retVal = String.Format(Resources.ActLog_MEMO_0006,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetLogReason(2, _param[2]));
                    break;
                case 0x07:
                    // A group name from byte 2 comes before the radio values, which moves RSSI,
                    // channel, slot and voltage one position later than in 0x04; the voltage
                    // therefore comes from bytes 6–7.
                    retVal = String.Format(Resources.ActLog_MEMO_0007,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetGroupNameStr(_param[2]), GetRSSIStr(_param[3]),
                            GetCHStr(_param[4]), GetSlotStr(_param[5]), GetVoltageStr(6, 2, _param));
                    break;
                case 0x08:
                    retVal = string.Format(Resources.ActLog_MEMO_0008,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetGroupNameStr(_param[2]), GetLogReason(1, _param[3]));
                    break;
                case 0x09:
                    retVal = string.Format(Resources.ActLog_MEMO_0009,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetGroupNameStr(_param[2]),
                            GetLogReason(2, _param[3]));
                    break;
                case 0x0A:
                    retVal = string.Format(Resources.ActLog_MEMO_000A,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetRSSIStr(_param[2]), GetCHStr(_param[3]), GetSlotStr(_param[4]),
                            GetVoltageStr(5, 2, _param));
                    break;
                case 0x0B:
                    retVal = string.Format(Resources.ActLog_MEMO_000B,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetLogReason(3, _param[2]));
                    break;
                case 0x0C:
                    retVal = string.Format(Resources.ActLog_MEMO_000C,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetLogReason(4, _param[2]));
                    break;
                case 0x0D:
                    retVal = string.Format(Resources.ActLog_MEMO_000D,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetRSSIStr(_param[2]), GetCHStr(_param[3]), GetSlotStr(_param[4]),
                            GetVoltageStr(5, 2, _param));
                    break;
                case 0x0E:
                    retVal = string.Format(Resources.ActLog_MEMO_000E,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()));
                    break;
                case 0x0F:
                    // The first slot takes byte 2 and the second slot takes byte 0, both formatted
                    // with Caption_0003, so two unit numbers appear in that order.
                    retVal = string.Format(Resources.ActLog_MEMO_000F,
                            string.Format(Resources.ActLog_Caption_0003, _param[2].ToString()),
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()));
                    break;
                case 0x10:
                    // The reason number is taken from byte 1 with reason type 5, and GetLogReason
                    // has no case for type 5, so it returns empty for this slot.
                    retVal = string.Format(Resources.ActLog_MEMO_0010,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetLogReason(5, _param[1]));
                    break;
                case 0x11:
                    retVal = string.Format(Resources.ActLog_MEMO_0011,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetGroupNameStr(_param[2]));
                    break;
                case 0x1C:
                    // Appends up to five bytes, starting at index 2, as hex ID text through
                    // GetDECTIDStr. That helper stops at the end of the array instead of throwing.
                    retVal = string.Format(Resources.ActLog_MEMO_001C,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetDECTIDStr(2, _param));
                    break;
                case 0x1D:
                    // Here the ID text starts at byte 1 and covers bytes 1–5, so the reason number
                    // is read from byte 6, immediately after it.
                    retVal = string.Format(Resources.ActLog_MEMO_001D,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetDECTIDStr(1, _param),
                            GetLogReason(6, _param[6]));
                    break;
                case 0x1E:
                    retVal = string.Format(Resources.ActLog_MEMO_001E,
                            string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                            GetDECTIDStr(2, _param));
                    break;
                case 0x20:
                    // Registration entries 0x20–0x25 use fixed templates and read no parameter
                    // bytes.
                    retVal = Resources.ActLog_MEMO_0020;
                    break;
                case 0x21:
                    retVal = Resources.ActLog_MEMO_0021;
                    break;
                case 0x22:
                    retVal = Resources.ActLog_MEMO_0022;
                    break;
                case 0x23:
                    retVal = Resources.ActLog_MEMO_0023;
                    break;
                case 0x24:
                    retVal = Resources.ActLog_MEMO_0024;
                    break;
                case 0x25:
                    retVal = Resources.ActLog_MEMO_0025;
                    break;
                case 0x3F:
                      // Two three-byte versions are read, from bytes 1–3 and from bytes 4–6.
                      // GetVersionStr fills with zeros any byte that lies past the end of the
                      // array.
                      retVal = string.Format(Resources.ActLog_MEMO_003F, GetVersionStr(1, _param), GetVersionStr(4, _param));
                    break;
                // クラスタ
                case 0x40:
                    retVal = Resources.ActLog_MEMO_0040;
                    break;
                case 0x41:
                    retVal = Resources.ActLog_MEMO_0041;
                    break;
                case 0x42:
                    retVal = Resources.ActLog_MEMO_0042;
                    break;
                case 0x43:
                    retVal = Resources.ActLog_MEMO_0043;
                    break;
                case 0x44:
                    retVal = Resources.ActLog_MEMO_0044;
                    break;
                case 0x45:
                    // Reason list 7 is indexed by byte 0. 0x48 below uses the same list but takes
                    // the reason from byte 1, after a group name read from byte 0.
                    retVal = String.Format(Resources.ActLog_MEMO_0045, GetLogReason(7, _param[0]));
                    break;
                case 0x46:
                    retVal = String.Format(Resources.ActLog_MEMO_0046, GetGroupNameStr(_param[0]));
                    break;
                case 0x47:
                    retVal = Resources.ActLog_MEMO_0047;
                    break;
                case 0x48:
                    retVal = String.Format(Resources.ActLog_MEMO_0048, GetGroupNameStr(_param[0]), GetLogReason(7, _param[1]));
                    break;
                case 0x49:
                    retVal = Resources.ActLog_MEMO_0049;
                    break;
                case 0x4A:
                    retVal = Resources.ActLog_MEMO_004A;
                    break;
                case 0x4B:
                    // 0x4B uses reason list 4 with byte 0.
                    retVal = String.Format(Resources.ActLog_MEMO_004B, GetLogReason(4, _param[0]));
                    break;
                case 0x4C:
                    retVal = Resources.ActLog_MEMO_004C;
                    break;
                case 0x4D:
                    retVal = Resources.ActLog_MEMO_004D;
                    break;
                case 0x5F:
                    // Unlike 0x3F, this case reads the two versions from bytes 0–2 and 3–5; 0x7F
                    // uses the same offsets.
                    retVal = string.Format(Resources.ActLog_MEMO_005F, GetVersionStr(0, _param), GetVersionStr(3, _param));
                    break;
                // ｺﾝﾊﾞｰﾀ
                case 0x60:
                    // The mode comes from byte 0 and the speaker volume from byte 1. 0x63 formats
                    // the same pair of bytes into its own template.
                    retVal = string.Format(Resources.ActLog_MEMO_0060,
                                            GetModeStr(_param[0]), GetToneVolumeStr(_param[1]));
                    break;
                case 0x61:
                    retVal = Resources.ActLog_MEMO_0061;
                    break;
                case 0x62:
                    retVal = Resources.ActLog_MEMO_0062;
                    break;
                case 0x63:
                    retVal = string.Format(Resources.ActLog_MEMO_0063, 
                                            GetModeStr(_param[0]), GetToneVolumeStr(_param[1]));
                    break;
                case 0x64:
                    retVal = Resources.ActLog_MEMO_0064;
                    break;
                case 0x65:
                    retVal = Resources.ActLog_MEMO_0065;
                    break;
                case 0x70:
                    retVal = Resources.ActLog_MEMO_0070;
                    break;
                case 0x71:
                    retVal = Resources.ActLog_MEMO_0071;
                    break;
                case 0x72:
                    retVal = Resources.ActLog_MEMO_0072;
                    break;
                case 0x74:
                    retVal = Resources.ActLog_MEMO_0074;
                    break;
                case 0x7C:
                    retVal = Resources.ActLog_MEMO_007C;
                    break;
                case 0x7E:
                    // Reason list 8 is indexed by byte 0; 0x9E reuses the same list.
                    retVal = String.Format(Resources.ActLog_MEMO_007E, GetLogReason(8, _param[0]));
                    break;
                case 0x7F:
                    retVal = String.Format(Resources.ActLog_MEMO_007F, GetVersionStr(0, _param), GetVersionStr(3, _param));
                    break;
                case 0x80:
                    // Four bytes from index 0 are printed as a dotted decimal PC version.
                    retVal = String.Format(Resources.ActLog_MEMO_0080, GetPCVersionStr(0, _param));
                    break;
                case 0x81:
                    retVal = Resources.ActLog_MEMO_0081;
                    break;
                case 0x82:
                    // Bytes 0 and 1 are two mode codes, each decoded by GetModeStr.
                    retVal = String.Format(Resources.ActLog_MEMO_0082, GetModeStr(_param[0]), GetModeStr(_param[1]));
                    break;
                case 0x83:
                    // Byte 0 goes through Caption_0004 here, not Caption_0003, and bytes 1 and 2
                    // are two group numbers decoded by GetGroupNameStr.
                    retVal = String.Format(Resources.ActLog_MEMO_0083, string.Format(Resources.ActLog_Caption_0004, _param[0].ToString()), GetGroupNameStr(_param[1]), GetGroupNameStr(_param[2]));
                    break;
                case 0x84:
                    // Byte 1 selects one of the three SysSetting_Radio labels that are also used
                    // for speaker volume: 1 gives 0004, 2 gives 0005, and any other value,
                    // including 0, gives 0006. This slot is therefore never empty.
                    retVal = String.Format(Resources.ActLog_MEMO_0084, string.Format(Resources.ActLog_Caption_0003, _param[0].ToString()),
                                        _param[1] == 1 ? Resources.SysSetting_Radio_0004 : _param[1] == 2 ? Resources.SysSetting_Radio_0005 : Resources.SysSetting_Radio_0006);
                    break;
                case 0x86:
                    // 0x86 reads no parameter bytes and fills its single slot with a fixed
                    // caption.
                    retVal = String.Format(Resources.ActLog_MEMO_0086, Resources.ActLog_Caption_0005);
                    break;
                case 0x87:
                    retVal = Resources.ActLog_MEMO_0087;
                    break;
                case 0x88:
                    retVal = Resources.ActLog_MEMO_0088;
                    break;
                case 0x9C:
                    retVal = Resources.ActLog_MEMO_009C;
                    break;
                case 0x9E:
                    retVal = String.Format(Resources.ActLog_MEMO_009E, GetLogReason(8, _param[0]));
                    break;
                case 0xFF:
                    break;
            }
            // Trim removes whitespace at both ends of the finished text, for example spacing that
            // a template leaves next to a slot that resolved to an empty string.
            return retVal.Trim();
        }
        /// <summary>
        /// ﾛｸﾞ原因文字取得
        /// </summary>
        /// <param name="reasonType"></param>
        /// <param name="reasonNo"></param>
        /// <returns></returns>
        public static string GetLogReason(int reasonType, byte reasonNo)
        {
            // Each reason type selects one ActLog_REASON resource that holds several reasons
            // separated by '/'. reasonNo is a 1-based index into that list.
            string retVal = String.Empty;
            switch (reasonType)
            {
                case 1:	// 子機受信開始		    不使用
                    retVal = Resources.ActLog_REASON_0001;
                    break;
                case 2:	// 子機受話操作		    不使用
                    retVal = Resources.ActLog_REASON_0002;
                    break;
                case 3:	// 子機保留復帰送話操作 不使用
                    retVal = Resources.ActLog_REASON_0003;
                    break;
                case 4:	// 子機保留受話操作     不使用
                    retVal = Resources.ActLog_REASON_0004;
                    break;
                case 6:	// 親機動作切替指令	
                    retVal = Resources.ActLog_REASON_0006;
                    break;
                case 7:	// 代替自局種別設定・呼出完了
                    retVal = Resources.ActLog_REASON_0007;
                    break;
                case 8:	// 指定アドレス外アクセス
                    retVal = Resources.ActLog_REASON_0008;
                    break;
                default:
                    // Type 5, and any type outside 1–4 and 6–8, returns empty here without
                    // splitting anything.
                    return String.Empty; //次の配列に打ち当たった場合に脱出
            }
            // As an example, with a resource of "A / B / C", reasonNo 2 selects " B ", which is
            // trimmed to "B". reasonNo 4 is past the three entries, so it returns empty.
            string[] logReason = retVal.Split('/');
            // reasonNo 0 is rejected before reasonNo - 1 is used as an index. A reasonNo equal to
            // the length is still valid and maps to the last entry.
            if (reasonNo == 0 || logReason == null || logReason.Length < reasonNo)
            {
                return String.Empty;
            }
            return logReason[reasonNo - 1].Trim();
        }
        #region 文字取得Util
        /// <summary>
        /// 子機ID文字取得
        /// </summary>
        /// <param name="startParam"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string GetDECTIDStr(int startParam, byte[] param)
        {
            // Joins up to DECTID_LEN bytes as two-digit uppercase hex with no separator; for
            // example, bytes 0x01, 0xA2 and 0x3F give "01A23F". The loop also stops at the end of
            // the array, so a short array gives a shorter string rather than throwing.
            string retVal = String.Empty;
            for (int i = 0; i < DECTID_LEN && i + startParam < param.Length; i++)
            {
                retVal += string.Format("{0:X2}", param[startParam + i]);
            }
            return retVal;
        }
        /// <summary>
        /// 受信電界強度文字取得
        /// </summary>
        /// <param name="rssiValue"></param>
        /// <returns></returns>
        private static string GetRSSIStr(byte rssiValue)
        {
            // Prints the byte as "0x" followed by two uppercase hex digits; for example, 200
            // becomes "0xC8".
            return string.Format("0x{0:X2}", rssiValue);
        }
        /// <summary>
        /// CH文字取得
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        private static string GetCHStr(byte ch)
        {
            // The channel number is printed in plain decimal, with no padding.
            return ch.ToString();
        }
        /// <summary>
        /// ｽﾛｯﾄ文字取得
        /// </summary>
        /// <param name="slot"></param>
        /// <returns></returns>
        private static string GetSlotStr(byte slot)
        {
            // The slot number is also printed in plain decimal.
            return slot.ToString();
        }
        /// <summary>
        /// ﾊﾞｯﾃﾘ電力文字取得
        /// </summary>
        /// <param name="startParam"></param>
        /// <param name="size"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string GetVoltageStr(int startParam, int size, byte[] param)
        {
            // Exactly two bytes are copied, starting at startParam. Buffer.BlockCopy throws if the
            // array ends before startParam + 2.
            byte[] vol = new byte[2];
            Buffer.BlockCopy(param, startParam, vol, 0, 2);
            // On a big-endian host, reversing the bytes keeps param[startParam] as the low byte,
            // so the raw value is always read as little-endian. For example, bytes 0x00 then 0x08
            // give 0x0800, which is 2048.
            if (!BitConverter.IsLittleEndian) { Array.Reverse(vol); }
            // Continuing the example, 2048 × 0.0017578125 = 3.6, which prints as "3.60V" with two
            // decimals. A raw value of 0 prints as "0.00V".
            double voltage = BitConverter.ToUInt16(vol, 0) * Voltage_KEISUU;
            return string.Format("{0:0.00}V", voltage);
        }
        /// <summary>
        /// 動作ﾓｰﾄﾞ文字取得
        /// </summary>
        /// <param name="modeNo"></param>
        /// <returns></returns>
        private static string GetModeStr(byte modeNo)
        {
            // Mode codes map to resources out of numeric order: 1 gives Radio_0002, 2 gives
            // Radio_0003 and 3 gives Radio_0001. Any other code gives empty text.
            switch (modeNo)
            {
                case MODE_STANDALONE:
                    return Resources.SysSetting_Radio_0002;
                case MODE_HIERALCHY:
                    return Resources.SysSetting_Radio_0003;
                case MODE_NOGROUP:
                    return Resources.SysSetting_Radio_0001;
            }
            return string.Empty;
        }
        /// <summary>
        /// システムスピーカ音量文字取得
        /// </summary>
        /// <param name="toneVol"></param>
        /// <returns></returns>
        private static string GetToneVolumeStr(byte toneVol)
        {
            // Volume codes map in order: 1 gives Radio_0004, 2 gives Radio_0005 and 3 gives
            // Radio_0006. The 0x84 memo chooses among the same three labels.
            switch (toneVol)
            {
                case TVOL_LOW:
                    return Resources.SysSetting_Radio_0004;
                case TVOL_MID:
                    return Resources.SysSetting_Radio_0005;
                case TVOL_HIGH:
                    return Resources.SysSetting_Radio_0006;
            }
            return string.Empty;
        }
        /// <summary>
        /// グループ名文字取得
        /// </summary>
        /// <param name="groupNo"></param>
        /// <returns></returns>
        private static string GetGroupNameStr(byte groupNo)
        {
            // Only group numbers 1 and 2 have names. 0 and any value above 2 give empty text,
            // which leaves an empty slot in the memo.
            switch (groupNo)
            {
                case 1:
                    return Resources.ActLog_Caption_0001;
                case 2:
                    return Resources.ActLog_Caption_0002;
            }
            return string.Empty;
        }
        /// <summary>
        /// バージョン文字取得
        /// </summary>
        /// <param name="startParam"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string GetVersionStr(int startParam, byte[] param)
        {
            // The buffer starts zeroed, so any position past the end of param stays 0 instead of
            // raising an error. The three bytes are then passed to Modules.Utils.GetVersionStr for
            // formatting.
            byte[] ver = new byte[VER_LEN];
            for (int i = 0; i < VER_LEN && i + startParam < param.Length; i++)
            {
                ver[i] = param[startParam + i];
            }
            return Modules.Utils.GetVersionStr(ver);
        }
        /// <summary>
        /// PCバージョン文字取得
        /// </summary>
        /// <param name="startParam"></param>
        /// <param name="param"></param>
        /// <returns></returns>
        private static string GetPCVersionStr(int startParam, byte[] param)
        {
            return string.Format("{0:d}.{1:d}.{2:d}.{3:d}", param[startParam], param[startParam + 1], param[startParam + 2], param[startParam + 3]);
        }
        #endregion
    }


}
