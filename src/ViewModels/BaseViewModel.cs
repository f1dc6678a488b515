using System;
using System.ComponentModel;

using WX_CX200.Models;

namespace WX_CX200.ViewModels
{
    /// <summary>
    /// ViewModel基底クラス
    /// </summary>
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// The subscription is made here, so every derived view model receives the service's
        /// model-update broadcast through its evtUpdateData override until UnregEvents is called.
        /// </summary>
        protected BaseViewModel()
        {
            WX_CX200ServiceModel.Instance.UpdateDataEvent += evtUpdateData;
        }

        /// <summary>
        /// モデル更新通知の登録解除
        /// </summary>
        public void UnregEvents()
        {
            WX_CX200ServiceModel.Instance.UpdateDataEvent -= evtUpdateData;
        }

        /// <summary>
        /// モデルからの通知を受け取る
        /// </summary>
        /// <param name="_type">更新項目タイプ</param>
        /// <param name="_obj">データ (ユニット単位の通知はbyte)</param>
        protected virtual void evtUpdateData(UpdateType _type, object _obj)
        {
        }

        #region イベント

        /// <summary>
        /// PropertyChangedイベントハンドラ
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string name)
        {
            // The handler is copied first, because this is also called from background threads.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }

        #endregion
    }
}
