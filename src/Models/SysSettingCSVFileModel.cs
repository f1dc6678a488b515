/*
 * Writes the current settings to a Shift_JIS CSV file, overwriting any file of that name, as
 * indented report sections rather than one uniform table. Version strings come from
 * ManagementDataModel.Instance and everything else from SettingDataModel.Instance. Numeric codes
 * are turned into resource labels: the system mode, the terminal list, three line-input and three
 * line-output bit masks, tone volume, buzzer, DNR and per-slot transmit power. Most rows begin
 * with one or two empty cells, so labels and values fall into fixed columns. SaveFile only reads
 * the shared models, so they must be filled before it is called.
 */
using System;
using System.Text;

using System.IO;
using System.Reflection;
using System.Diagnostics;

using WX_CX200.Modules;

namespace WX_CX200.Models
{
    public class SysSettingCSVFileModel
    {
        public static void SaveFile(string filename)
        {
            // FileMode.Create truncates an existing file. Any IO exception from opening or writing
            // reaches the caller, and the using block closes the stream either way.
            using (StreamWriter sWriter = new StreamWriter(new FileStream(filename, FileMode.Create), Encoding.GetEncoding("SHIFT_JIS")))
            {
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0001);

                // System Version
                sWriter.WriteLine(",{0},,Ver {1}", Properties.Resources.CSV_SysSetting_0002, FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).FileVersion);

                // CU Versions
                sWriter.WriteLine(",{0},{1},Ver {2}", Properties.Resources.CSV_SysSetting_0003, Properties.Resources.CSV_SysSetting_0004, ManagementDataModel.Instance.CUInfo.CPUVersionStr);
                // The DSP and FPGA rows leave two cells empty, so their labels sit under the
                // sub-label column of the CPU row above.
                sWriter.WriteLine(",,{0},Ver {1}", Properties.Resources.CSV_SysSetting_0005, ManagementDataModel.Instance.CUInfo.DSPVersionStr);
                sWriter.WriteLine(",,{0},Ver {1}", Properties.Resources.CSV_SysSetting_0006, ManagementDataModel.Instance.CUInfo.FPGAVersionStr);

                // CM Versions
                sWriter.WriteLine(",{0},{1},Ver {2}", Properties.Resources.CSV_SysSetting_0007, Properties.Resources.CSV_SysSetting_0008, ManagementDataModel.Instance.CMInfo.IPLVersionStr);
                sWriter.WriteLine(",,{0},Ver {1}", Properties.Resources.CSV_SysSetting_0009, ManagementDataModel.Instance.CMInfo.APLVersionStr);

                // Three empty rows separate the version block from the settings block.
                sWriter.WriteLine("");
                sWriter.WriteLine("");
                sWriter.WriteLine("");

                // 看護システムモードの取得
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0010);
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0011);

                // Modes 1 and 2 have their own labels. Any other value, including 0 and 3, falls
                // back to the first label.
                string modeStr = Properties.Resources.SysSetting_Radio_0001;
                if (SettingDataModel.Instance.SystemSetting.Mode == 1)
                {
                    modeStr = Properties.Resources.SysSetting_Radio_0002;
                }
                else if (SettingDataModel.Instance.SystemSetting.Mode == 2)
                {
                    modeStr = Properties.Resources.SysSetting_Radio_0003;
                }

                sWriter.WriteLine(",{0},{1}", Properties.Resources.CSV_SysSetting_0012, modeStr);

                sWriter.WriteLine("");
                sWriter.WriteLine(",{0}", Properties.Resources.CSV_SysSetting_0013);
                // This header row lines up with the number, name and group cells that the loop
                // below writes for each terminal.
                sWriter.WriteLine(",,{0},{1},{2}", Properties.Resources.CSV_SysSetting_0014, Properties.Resources.CSV_SysSetting_0015, Properties.Resources.CSV_SysSetting_0016);

                // 内線端末情報の取得
                string grpStr;
                // Only terminals whose DECT ID is set get a row. The number cell is the list index
                // plus one, so skipped entries leave gaps in the numbering. IncomInfoLst must hold
                // at least INCOM_MAX_ID items or the indexer throws.
                for (int i = 0; i < Define.INCOM_MAX_ID; ++i)
                {
                    SetIncomInfoDataModel item = SettingDataModel.Instance.IncomInfoLst[i];
                    if (!item.IsDectIdEmpty)
                    {
                        // Group 1 gets one label and every other group value gets the other.
                        grpStr = item.Group == 1 ? Properties.Resources.SysSetting_Grid_0009 :
                            Properties.Resources.SysSetting_Grid_0010;
                        // 一斉通信・リモート通話(PRモード)の時はグループ設定を出力しない
                        if (SettingDataModel.Instance.SystemSetting.Mode == 1 || SettingDataModel.Instance.SystemSetting.Mode == 3)
                        {
                            // The group cell is blanked but the row is still written, so the
                            // number of cells per row stays the same in every mode.
                            grpStr = "";
                        }

                        sWriter.WriteLine(",,{0},{1},{2}", i + 1, item.IncomNameStr, grpStr);
                    }
                }

                sWriter.WriteLine("");
                sWriter.WriteLine("");

                // LineInputControl
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0017);
                sWriter.WriteLine(",,{0},{1}", Properties.Resources.CSV_SysSetting_0018, Properties.Resources.CSV_SysSetting_0019);

                // Exactly three line inputs are written, so LineInInfoLst must hold at least three
                // items.
                for (int i = 0; i < 3; ++i)
                {
                    string distTarStr = "";
                    SetLineInControlInfoDataModel item = SettingDataModel.Instance.LineInInfoLst[i];
                    // LINE出力先
                    if (item.DistributionTarget == 0)
                    {
                        // A target of zero means nothing is selected and is written as OFF.
                        distTarStr = "OFF";
                    }
                    else
                    {
                        // Bits 1, 2 and 3 each add one label, joined by single spaces in bit
                        // order. For example, 0x0A (bits 1 and 3) writes the first and third
                        // labels with a space between them. Bit 0 and bits above 3 are not read,
                        // so a value of 1 alone gives an empty cell.
                        if ((item.DistributionTarget & (0x01 << 1)) > 0)
                        {
                            distTarStr = Properties.Resources.SysSetting_Grid_0025;
                        }
                        if ((item.DistributionTarget & (0x01 << 2)) > 0)
                        {
                            // A space is added only when a label is already present, so the cell
                            // never starts with a space.
                            if (!String.IsNullOrEmpty(distTarStr))
                            {
                                distTarStr += " ";
                            }
                            distTarStr += Properties.Resources.SysSetting_Grid_0026;
                        }
                        if ((item.DistributionTarget & (0x01 << 3)) > 0)
                        {
                            if (!String.IsNullOrEmpty(distTarStr))
                            {
                                distTarStr += " ";
                            }
                            distTarStr += Properties.Resources.SysSetting_Grid_0011;
                        }
                    }

                    // The row name is the column label with the one-based index appended, giving
                    // three rows numbered 1 to 3.
                    sWriter.WriteLine(",,{0}{1},{2}", Properties.Resources.CSV_SysSetting_0018, i + 1, distTarStr);
                }

                sWriter.WriteLine("");
                sWriter.WriteLine("");

                // LineOutputControl
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0021);
                sWriter.WriteLine(",,{0},{1}", Properties.Resources.CSV_SysSetting_0022, Properties.Resources.CSV_SysSetting_0023);

                // Exactly three line outputs are written, so LineOutInfoLst must hold at least
                // three items.
                for (int i = 0; i < 3; ++i)
                {
                    string voiceSouStr = "";
                    SetLineOutControlInfoDataModel item = SettingDataModel.Instance.LineOutInfoLst[i];
                    // VoiceSource
                    if (item.VoiceSource == 0)
                    {
                        voiceSouStr = "OFF";
                    }
                    else
                    {
                        // Bits 1, 2 and 3 are appended first and bit 0 last, so the labels do not
                        // follow bit order. For example, VoiceSource 0x03 gives the bit 1 label, a
                        // space, then the bit 0 label. Bits above 3 on their own give an empty
                        // cell.
                        if ((item.VoiceSource & (0x01 << 1)) > 0)
                        {
                            voiceSouStr = Properties.Resources.SysSetting_Grid_0013;
                        }
                        if ((item.VoiceSource & (0x01 << 2)) > 0)
                        {
                            if (!String.IsNullOrEmpty(voiceSouStr))
                            {
                                voiceSouStr += " ";
                            }
                            voiceSouStr += Properties.Resources.SysSetting_Grid_0014;
                        }
                        if ((item.VoiceSource & (0x01 << 3)) > 0)
                        {
                            if (!String.IsNullOrEmpty(voiceSouStr))
                            {
                                voiceSouStr += " ";
                            }
                            voiceSouStr += Properties.Resources.SysSetting_Grid_0015;
                        }
                        if ((item.VoiceSource & (0x01 << 0)) > 0)
                        {
                            if (!String.IsNullOrEmpty(voiceSouStr))
                            {
                                voiceSouStr += " ";
                            }
                            voiceSouStr += Properties.Resources.SysSetting_Grid_0016;
                        }
                    }

                    sWriter.WriteLine(",,{0}{1},{2}", Properties.Resources.CSV_SysSetting_0022, i + 1, voiceSouStr);
                }

                sWriter.WriteLine("");
                sWriter.WriteLine("");

                // トーン
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0024);

                // ToneVolume 2 and 3 have their own labels. Any other value, including 0 and 1,
                // uses the first label.
                string toneStr = Properties.Resources.SysSetting_Radio_0004;
                if (SettingDataModel.Instance.SystemSetting.ToneVolume == 2)
                {
                    toneStr = Properties.Resources.SysSetting_Radio_0005;
                }
                else if (SettingDataModel.Instance.SystemSetting.ToneVolume == 3)
                {
                    toneStr = Properties.Resources.SysSetting_Radio_0006;
                }
                sWriter.WriteLine(",{0},{1}", Properties.Resources.CSV_SysSetting_0025, toneStr);

                // ブザー
                sWriter.WriteLine("");
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0032);
                // Only 0 maps to the first label, and any non-zero value maps to the second.
                string beepStr = SettingDataModel.Instance.SystemSetting.BeepOffOn == 0 ? Properties.Resources.SysSetting_Radio_0011 : Properties.Resources.SysSetting_Radio_0012;
                sWriter.WriteLine(",{0},{1}", Properties.Resources.CSV_SysSetting_0033, beepStr);

                // DNR
                sWriter.WriteLine("");
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0026);
                // DNR 0 and 1 each have a label, and every other value, such as 2 or 255, uses the
                // third.
                string dnrStr = (SettingDataModel.Instance.SystemSetting.DNR == 0 ? Properties.Resources.SysSetting_Radio_0007
                    : SettingDataModel.Instance.SystemSetting.DNR == 1 ? Properties.Resources.SysSetting_Radio_0008 : Properties.Resources.SysSetting_Radio_0009);
                sWriter.WriteLine(",{0},{1}", Properties.Resources.CSV_SysSetting_0027, dnrStr);

                // コードレス電話機情報の取得
                sWriter.WriteLine("");
                sWriter.WriteLine("");
                sWriter.WriteLine(Properties.Resources.CSV_SysSetting_0028);
                sWriter.WriteLine(",,{0},{1},{2}", Properties.Resources.CSV_SysSetting_0029, Properties.Resources.CSV_SysSetting_0030, Properties.Resources.CSV_SysSetting_0031);
                // Unlike the terminal list, every slot from 1 to CS_MAX_ID gets a row with no
                // filter, so unnamed slots still appear. CSInfoLst must hold at least CS_MAX_ID
                // items.
                for (int i = 0; i < Define.CS_MAX_ID; ++i)
                {
                    SetCSInfoDataModel item = SettingDataModel.Instance.CSInfoLst[i];
                    // TxPower reuses the tone volume labels. Values 1 and 2 pick the first two,
                    // and any other value, including 0, picks the third.
                    sWriter.WriteLine(",,{0},{1},{2}", i + 1, item.CSNameStr,
                            item.TxPower == 1 ? Properties.Resources.SysSetting_Radio_0004 :
                            item.TxPower == 2 ? Properties.Resources.SysSetting_Radio_0005 :
                            Properties.Resources.SysSetting_Radio_0006);
                }

                // Flushes the buffered rows to the file before the using block disposes the
                // writer.
                sWriter.Close();
            }
        }
    }
}
