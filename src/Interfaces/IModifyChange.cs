namespace WX_CX200.Interfaces
{
    /// <summary>
    /// 変更通知インターフェース
    /// </summary>
    public interface IModifyChange
    {
        /// <summary>
        /// 変更フラグ
        /// </summary>
        bool IsModify { get; set; }

        /// <summary>
        /// データ変更通知処理
        /// </summary>
        void ModifyChange(int mode, bool isModify);

        /// <summary>
        /// データ一覧更新通知
        /// </summary>
        void RefreshList(bool isRefreshList);
    }
}
