using System;

using WX_CX200.Models;

namespace WX_CX200.ViewModels
{
    /// <summary>
    /// バージョンアップ進捗ダイアログのViewModel
    /// </summary>
    public class VersionupProgressDialogViewModel
    {
        /// <summary>
        /// バージョンアップ対象 (CPU/FPGA/DSP/APL)
        /// </summary>
        public VersionupTarget Target { get; set; }

        /// <summary>
        /// バージョンアップ対象機器 (CU/CS/CM)
        /// </summary>
        public VersionupTargetUnit Unit { get; set; }

        /// <summary>
        /// 対象機器の表示文字列
        /// </summary>
        public string UnitStr
        {
            get { return Unit.ToString(); }
        }

        /// <summary>
        /// 対象の表示文字列
        /// </summary>
        public string TargetStr
        {
            get { return Target.ToString(); }
        }

        /// <summary>
        /// ダイアログのロード完了通知 (バージョンアップはここから開始する)
        /// </summary>
        public event Action LoadedVersionupDialog;

        /// <summary>
        /// Called from the dialog's Loaded event.
        /// </summary>
        public void OnLoadedDialog()
        {
            Action handler = LoadedVersionupDialog;
            if (handler != null)
            {
                handler();
            }
        }
    }
}
