using System;
using System.Windows;
using WX_CX200.Modules;

namespace WX_CX200.Models
{
    /// <summary>
    /// 通知シーケンスデータ
    /// </summary>
    public class NotificationSequenceDataModel
    {
        #region 共通コネデータ

        /// <summary>
        /// 通信結果
        /// </summary>
        public CommunicationResult Result { get; set; }

        #endregion

        #region 通知受信データ

        /// <summary>
        /// 通知受信データ
        /// </summary>
        public INotificationModel RecvNotification { get; set; }

        #endregion

        #region コールバック

        /// <summary>
        /// Callback
        /// </summary>
        public Action<NotificationSequenceDataModel> Callback { get; set; }

        #endregion
    }
}
