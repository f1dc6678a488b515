namespace WX_CX200.Models
{
    /// <summary>
    /// エラー状態（MngErrorInfoDataModel.ErrorID の値）
    /// </summary>
    public enum ErrorStatus : byte
    {
        /// <summary>エラーなし（空きスロット）</summary>
        NoError = 0
    }
}
