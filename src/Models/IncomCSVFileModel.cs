/*
 * Writes a Shift-JIS CSV file that lists every Incom slot whose setting has a DECT ID. Each row
 * joins the name and DECT ID from the settings singleton with the BBIC version from the management
 * singleton at the same index. The first line is a header resource string. The second line holds
 * four column titles after an empty first column.
 */
using System.IO;
using System.Text;
using System.Windows;

namespace WX_CX200.Models
{
    /// <summary>
    /// IncomćŠ…ĺ ±CSVăğťăŻăƒ«ă‚Żă©ă‚·ăşă‚’čˇŚă„ăľă™ă€‚
    /// </summary>
    public class IncomCSVFileModel
    {
        /// <summary>
        /// čŤĽcăˇăubăŻăŞăźĺ®ăŽ¤Đˇ˙ 
        /// </summary>
        /// <param name="filename">čŤĽăˇubăŻăŞăźŽň/param>
        public static void SaveFile(string filename)
        {
            // FileMode.Create replaces any existing file at this path.
            using (StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create), Encoding.GetEncoding("SHIFT_JIS")))
            {
                // 1čź
                sw.WriteLine(WX_CX200.Properties.Resources.CSV_Incom_0001);

                // 2čź
                sw.WriteLine(string.Format(",{0},{1},{2},{3}",
                    WX_CX200.Properties.Resources.CSV_Incom_0002,
                    WX_CX200.Properties.Resources.CSV_Incom_0003,
                    WX_CX200.Properties.Resources.CSV_Incom_0004,
                    WX_CX200.Properties.Resources.CSV_Incom_0005));

                // 3čźéŻé?ŤăŹ¤đĐˇè§ż
                for (int idx = 0; idx < Define.INCOM_MAX_ID; idx++)
                {
                    // Both lists are read at the same index, so each must hold at least
                    // INCOM_MAX_ID entries. The row number written below is idx + 1, so slot 0
                    // appears as 1.
                    MngIncomInfoDataModel mng = ManagementDataModel.Instance.IncomInfoLst[idx];
                    SetIncomInfoDataModel set = SettingDataModel.Instance.IncomInfoLst[idx];

                    // Incomé??ĺ ąăGÁå­ĺ?ăŠ’ĆŹĎ´éŐ
                    if (!set.IsDectIdEmpty)
                    {
                        // The version column stays empty when all three BBIC bytes are zero. For
                        // example, 00 00 00 gives a blank cell, while 01 00 00 gives
                        // BBICVersionNum.
                        string verText = string.Empty;
                        // BBICéŹĐď÷˙B
                        if ((mng.BBICVersion[0] != 0x00) ||
                            (mng.BBICVersion[1] != 0x00) ||
                            (mng.BBICVersion[2] != 0x00))
                        {
                            verText = mng.BBICVersionNum;
                        }
                        // Incomćş°
                        sw.WriteLine(string.Format(",{0},{1},{2},{3}",
                            (idx + 1),
                            set.IncomNameStr,
                            verText,
                            set.DectIdStr));
                    }
                }
                sw.Close();
            }
        }
    }
}
