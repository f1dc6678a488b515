namespace WX_CX200.Models
{
    /// <summary>
    /// CS接続状態（MngCSInfoDataModel.CSStatus の値）
    /// </summary>
    public enum CSConnect : byte
    {
        /// <summary>未接続</summary>
        Unconnected = 0,
        /// <summary>接続中</summary>
        Connected = 1
    }
}
