/*
 * Writes a CSV report of every CS slot to the given file. Names come from SettingDataModel, and
 * version and ID fields come from ManagementDataModel. After a title line and a header line built
 * from resource strings, it writes one row for each index from 0 to Define.CS_MAX_ID - 1, numbered
 * from 1.
 */
using System.IO;
using System.Text;
using WX_CX200.Properties;

namespace WX_CX200.Models
{
    /// <summary>
    /// CSVファイルの入出力モデルクラス
    /// </summary>
    public class CsCSVFileModel
    {
        //--------------------------------------------------
        /// <summary>
        /// CSVファイルの取出し処理
        /// </summary>
        /// <param name="filename">ファイル名</param>
        //--------------------------------------------------
        public static void SaveFile(string filename)
        {
            // FileMode.Create replaces any existing file, and the text is encoded as Shift_JIS.
            using (var sw = new StreamWriter(
                    new FileStream(filename,FileMode.Create), Encoding.GetEncoding("SHIFT_JIS")))
            {

                sw.WriteLine( Resources.CSV_CS_0001 );  // <list type="table">
                // Each header and data line begins with a comma, so the first CSV column is always
                // empty.
                sw.WriteLine( string.Format(",{0},{1},{2},{3},{4}",    // <item>
                                            Resources.CSV_CS_0002,      // <term>親機No</term>
                                            Resources.CSV_CS_0003,      // <term>内線標準名称</term>
                                            Resources.CSV_CS_0004,      // <term>CS BBIC版数</term>
                                            Resources.CSV_CS_0005,      // <term>CS FPGA版数</term>
                                            Resources.CSV_CS_0006)  );  // <term>DECT端末ID</term>
                // Both lists must hold at least CS_MAX_ID entries. Index 0 is written as CS number
                // 1, up to index 11 written as 12.
                for (int i = 0; i < Define.CS_MAX_ID; i++)
                {
                    MngCSInfoDataModel mng = ManagementDataModel.Instance.CSInfoLst[i];
                    SetCSInfoDataModel set = SettingDataModel.Instance.CSInfoLst[i];
                    sw.WriteLine(string.Format(",{0},{1},{2},{3},{4}", // <item>
                                               i + 1, set.CSNameStr,   // <term>親機No</term
                                               mng.BBICVersionNum,     // <term>CS BBIC版数</term>
                                               mng.FPGAVersionNum,     // <term>CS FPGA版数</term>
                                               mng.DectIdStr));        // <term>DECT端末ID</term>
                }
                sw.Close();

            }
        }
    }
}
