/*
 * Coordinates the management window, the main app window and three modal status dialogs with the
 * communication service singleton. The constructor subscribes to the service's sync,
 * sync-complete, recovery, reboot-wait and error events, then starts communication on a pool
 * thread. Each handler marshals onto the management window's dispatcher to close the app window or
 * dialogs and open the matching one. Open dialogs are tracked in fields, so a Show call while one
 * is open does nothing, and a Close call ends that dialog's ShowDialog loop. The flags
 * _IsAutoClosing, _IsCancelClosing and _IsShutdown tell the closing handlers whether a close came
 * from code or from the user, and whether to ask for confirmation.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using WX_CX200.Controls;
using WX_CX200.Models;
using WX_CX200.Properties;

namespace WX_CX200.ViewModels
{
    /// <summary>
    /// ツール管理専用のViewModel
    /// </summary>
    public class ToolManagementViewModel
    {
        // ツール管理Window
        private Window _MngWindowHandler;
        // WX-CX200Window
        private Window _AppWindowHandler;
        // 接続中ダイアログ
        private ConnectingCUDialog _ConnectingCUDialogHandler;
        // 復旧接続ダイアログ
        private RestorationCUCommunicationDialog _RestorationCUCommunicationDialogHandler;
        // スレーブ側 再起動ダイアログ
        private WaitRebootDialog _WaitRebootDialogHandler;
        // WX-CX200Window 終了タイミングをNG,ToolMngWindow終了タイミングをOKにする
        private bool _IsCancelClosing = false;
        /// <summary>
        /// Set by closeAppWindow just before it closes the app window, so AppWindow_Closing skips
        /// the exit prompt; AppWindow_Closing resets it to false at the end of every call.
        /// </summary>
        private bool _IsAutoClosing;
        /// <summary>
        /// Set once the user confirms exit from the app window; evtCommunicationError then returns
        /// without showing anything.
        /// </summary>
        private bool _IsShutdown;
        /// <summary>
        /// One instance shared by every app window created in showAppWindow; its data is cleared
        /// each time a new window is shown.
        /// </summary>
        private CommonBaseViewModel _BaseVM { get; set; }

        // クリティカルセクション保護用の排ロックオブジェクト
        private object _LockWindowClose = new object();
        public ToolManagementViewModel(Window _handler)
        {
            // ウィンドウが存在しないタイミングでViewModelが初期化される場合、副作用によるメモリリークが発生する
            // ViewModelのEventハンドラーを解除する実装を追加すると、今度はGCによってViewModelが回収されてしまい、
            // ダイアログ等の描写が実行されなくなる
            // なので、ViewmModelの生成タイミングにウィンドウが存在することを保証する必要がある
            _MngWindowHandler = _handler;
            _MngWindowHandler.Visibility = Visibility.Visible;
            _BaseVM = new CommonBaseViewModel();
            // Registered here so the confirmation in Window_Closing covers every close of the
            // management window, including those started by the dialogs.
            _MngWindowHandler.Closing += this.Window_Closing;

            // 通信同期シーケンスのイベントプロパティに監視対象メソッドを設定
            // 表示を処理中ダイアログや復旧接続ダイアログ等に切り替える
            WX_CX200ServiceModel.Instance.ChangeSynchronizationStateEvent += evtChangeSynchronizationState;
            WX_CX200ServiceModel.Instance.ChangeSyncCompleteStateEvent += evtChangeSyncCompleteState;
            // 再接続シーケンスのイベントプロパティに監視対象メソッドを設定
            WX_CX200ServiceModel.Instance.ChangeRecoveryStateEvent += evtChangeRecoveryState;
            // 再起動シーケンスのイベントプロパティに監視対象メソッドを設定
            WX_CX200ServiceModel.Instance.ChangeWaitRebootStateEvent += evtWaitRebootState;
            // 通信エラーが発生したことを検知するイベントプロパティに監視対象メソッドを設定
            WX_CX200ServiceModel.Instance.CommunicationErrorEvent += evtCommunicationError;

            // 後続処理の都合でModelの初期化処理が起動より前に完了することを保証したいため
            if (AppConfigModel.Instance.SkipInitSequence)
            {
                // Dummy data is set synchronously, so it is in place before the communication task
                // below is queued.
                ManagementDataModel.Instance.SetSkipDummyData();
                SettingDataModel.Instance.SetSkipDummyData();
            }

            // 量産向け対処：Xaml読込が完了する前にCUとの通信処理が始まって通信失敗となるため、非同期に起動させる
            // MainLoop実行のための非同期呼び出し
            Task.Run(new Action(WX_CX200ServiceModel.Instance.StartCommunication));
        }
        /// <summary>
        /// Detaches every handler added in the constructor from the service singleton and from the
        /// management window.
        /// </summary>
        ~ToolManagementViewModel()
        {
            WX_CX200ServiceModel.Instance.ChangeSynchronizationStateEvent -= evtChangeSynchronizationState;
            WX_CX200ServiceModel.Instance.ChangeSyncCompleteStateEvent -= evtChangeSyncCompleteState;
            WX_CX200ServiceModel.Instance.ChangeRecoveryStateEvent -= evtChangeRecoveryState;
            WX_CX200ServiceModel.Instance.ChangeWaitRebootStateEvent -= evtWaitRebootState;
            WX_CX200ServiceModel.Instance.CommunicationErrorEvent -= evtCommunicationError;
            _MngWindowHandler.Closing -= this.Window_Closing;
        }

        #region サーバ・プロトタイプ側制御メソッド
        /// <summary>
        /// Runs on the service's thread; BeginInvoke queues both actions on the UI dispatcher
        /// without waiting. At equal priority they run in the order queued, so the app window and
        /// recovery dialog are closed before ShowConnectingCUDialog enters its modal loop.
        /// </summary>
        private void evtChangeSynchronizationState()
        {
            _MngWindowHandler.Dispatcher.BeginInvoke(new Action(() =>
            {
                // WX-CX200Windowクローズ
                closeAppWindow();
                CloseRestorationCUCommunicationDialog();
            }));
            _MngWindowHandler.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowConnectingCUDialog();
            }));
        }
        /// <summary>
        /// Ends the connecting and recovery dialogs, whose ShowDialog calls then return, and then
        /// opens a fresh app window; if one already exists, showAppWindow leaves it alone.
        /// </summary>
        private void evtChangeSyncCompleteState()
        {
            _MngWindowHandler.Dispatcher.BeginInvoke(new Action(() =>
            {
                CloseConnectingCUDialog();
                CloseRestorationCUCommunicationDialog();
            }));
            _MngWindowHandler.Dispatcher.BeginInvoke(new Action(() =>
            {
                showAppWindow();
            }));
        }
        /// <summary>
        /// Same pattern as evtChangeSynchronizationState: the app window and the reboot and
        /// connecting dialogs are closed first, then the recovery dialog is shown modally.
        /// </summary>
        private void evtChangeRecoveryState()
        {
            _MngWindowHandler.Dispatcher.BeginInvoke(new Action(() =>
            {
                // WX-CX200Windowクローズ
                closeAppWindow();
                CloseWaitRebootDialog();
                CloseConnectingCUDialog();
            }));
            _MngWindowHandler.Dispatcher.BeginInvoke(new Action(() =>
            {
                ShowRestorationCUCommunicationDialog();
            }));
        }
        /// <summary>
        /// Only shows the dialog; while one is already open the call does nothing, so repeated
        /// events do not stack dialogs.
        /// </summary>
        private void evtWaitRebootState()
        {
            _MngWindowHandler.Dispatcher.BeginInvoke(new Action(() =>
            {
                // スレーブ側に対して”再起動してください”と表示、
                // 再起動されるまで、ダイアログを再表示させ続ける
                ShowWaitRebootDialog();
            }));
        }
        /// <summary>
        /// Invoke blocks the calling background thread until the UI-thread action, including any
        /// message box, has finished, so the service does not continue until the user has
        /// acknowledged.
        /// </summary>
        private void evtCommunicationError(CommunicationResult _comResult)
        {
            // 副次的にイベント起動元がバックグラウンドスレッドのため
            // The lock is taken on the UI thread, where AppWindow_Closing takes it too: holding it
            // here while waiting for that thread would deadlock. A user shutdown and an error
            // report therefore cannot interleave. _IsShutdown is set under this lock, so no error
            // dialog appears once the user has chosen to exit.
            Application.Current.Dispatcher.Invoke(() =>
            {
                lock (_LockWindowClose)
                {
                    // 終了中は無視する
                    if (_IsShutdown)
                    {
                        return;
                    }

                    // ウィンドウが存在しなければダイアログ表示は不要
                    if (_AppWindowHandler == null)
                    {
                        return;
                    }

                    // The app window is disabled while the message box is up and re-enabled
                    // afterwards; for Success or any result not listed below, it is only toggled
                    // off and on.
                    _AppWindowHandler.IsEnabled = false;
                    switch (_comResult)
                    {
                        case CommunicationResult.SendFailure:
                            // 未知の通信エラー
                            MessageBox.Show(Resources.Message_Message_0036
                                          , Resources.Message_Title_0001, MessageBoxButton.OK
                                          , MessageBoxImage.Exclamation, MessageBoxResult.OK
                                          , MessageBoxOptions.DefaultDesktopOnly);

                            // 重要：ReqServiceStatusRecoveryを呼び出さないと再接続に進まない
                            WX_CX200ServiceModel.Instance.ReqServiceStatusRecovery();
                            break;
                        case CommunicationResult.Timeout:
                            // Timeout is handled exactly like SendFailure: the same message, then
                            // a recovery request.
                            MessageBox.Show(Resources.Message_Message_0036
                                        , Resources.Message_Title_0001, MessageBoxButton.OK
                                        , MessageBoxImage.Exclamation, MessageBoxResult.OK
                                        , MessageBoxOptions.DefaultDesktopOnly);

                            // 重要：ReqServiceStatusRecoveryを呼び出さないと再接続に進まない
                            WX_CX200ServiceModel.Instance.ReqServiceStatusRecovery();
                            break;
                        case CommunicationResult.Success:
                            break;
                    }
                    _AppWindowHandler.IsEnabled = true;
                }
            });
        }
        #endregion
        #region 復旧接続ダイアログ表示処理
        /// <summary>
        /// Returns the ShowDialog result, or null without doing anything if a recovery dialog is
        /// already open. ShowDialog blocks here in a nested message loop until the dialog closes
        /// itself or CloseRestorationCUCommunicationDialog runs from a later dispatched action.
        /// </summary>
        private bool? ShowRestorationCUCommunicationDialog()
        {
            bool? result = null;

            // ダイアログが表示されていなければ制御する
            if (_RestorationCUCommunicationDialogHandler == null)
            {
                _RestorationCUCommunicationDialogHandler = new RestorationCUCommunicationDialog();
                _RestorationCUCommunicationDialogHandler.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                result = _RestorationCUCommunicationDialogHandler.ShowDialog();
                // OK時True、NG時False、×NULLで返却される
                if (_RestorationCUCommunicationDialogHandler.IsReqExit)
                {
                    // Set first so Window_Closing skips its confirmation prompt, since the user
                    // already asked to exit from the dialog.
                    _IsCancelClosing = true;
                    _MngWindowHandler.Close();
                }
                // Cleared after the dialog returns so the next recovery event can open a new one.
                _RestorationCUCommunicationDialogHandler = null;
            }
            return result;
        }
        private void CloseRestorationCUCommunicationDialog()
        {
            if (_RestorationCUCommunicationDialogHandler != null)
            {
                // Only ends the dialog; the field is cleared by the Show method once its
                // ShowDialog returns.
                _RestorationCUCommunicationDialogHandler.DialogClose();
            }
        }
        #endregion

        #region CUプロセス表示処理
        /// <summary>
        /// Uses the same guard as the recovery dialog, but no exit request is checked; the field is
        /// cleared once ShowDialog returns.
        /// </summary>
        private bool? ShowConnectingCUDialog()
        {
            bool? result = null;

            // ダイアログが表示されていなければ制御する
            if (_ConnectingCUDialogHandler == null)
            {
                _ConnectingCUDialogHandler = new ConnectingCUDialog();
                _ConnectingCUDialogHandler.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                result = _ConnectingCUDialogHandler.ShowDialog();
                _ConnectingCUDialogHandler = null;
            }
            return result;
        }
        private void CloseConnectingCUDialog()
        {
            if (_ConnectingCUDialogHandler != null)
            {
                _ConnectingCUDialogHandler.DialogClose();
            }
        }
        #endregion

        #region スレーブ側 再起動ダイアログ表示
        /// <summary>
        /// Same flow as ShowRestorationCUCommunicationDialog: the dialog stays modal until closed,
        /// and an exit request closes the management window without a prompt.
        /// </summary>
        private bool? ShowWaitRebootDialog()
        {
            bool? result = null;

            // ダイアログが表示されていなければ制御する
            if (_WaitRebootDialogHandler == null)
            {
                _WaitRebootDialogHandler = new WaitRebootDialog();
                _WaitRebootDialogHandler.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                result = _WaitRebootDialogHandler.ShowDialog();

                // OK時True、NG時False、×NULLで返却される
                if (_WaitRebootDialogHandler.IsReqExit)
                {
                    _IsCancelClosing = true;
                    _MngWindowHandler.Close();
                }
                _WaitRebootDialogHandler = null;
            }
            return result;
        }
        private void CloseWaitRebootDialog()
        {
            if (_WaitRebootDialogHandler != null)
            {
                _WaitRebootDialogHandler.DialogClose();
            }
        }
        #endregion

        #region WX-CX200ウィンドウ制御
        // ウィンドウ制御はメインスレッドから呼び出す必要がある
        private void closeAppWindow()
        {
            if (_AppWindowHandler != null)
            {
                // Close raises Closing synchronously, so AppWindow_Closing sees this flag as true,
                // skips the prompt and sets it back to false before Close returns. The handler is
                // removed only after that.
                _IsAutoClosing = true;
                _AppWindowHandler.Close();
                _AppWindowHandler.Closing -= AppWindow_Closing;
                _AppWindowHandler.DataContext = null;
                _AppWindowHandler = null;
            }
        }
        private void showAppWindow()
        {
            if (_AppWindowHandler == null)
            {
                // Each show creates a new window bound to the shared _BaseVM; the Closing handler
                // is attached before Show so a user close is always confirmed.
                _AppWindowHandler = new WX_CX200AppWindow(_BaseVM);
                _AppWindowHandler.Closing += this.AppWindow_Closing;
                _BaseVM.ClearData();
                _AppWindowHandler.Show();
                // ClearData runs before Show and SetDisplay after it, so the new window first gets
                // empty data and then current values.
                _BaseVM.SetDisplay();
                if (WX_CX200ServiceModel.Instance.IsLoaderMode)
                {
                    // In loader mode, an information box owned by the new window is shown.
                    MessageBox.Show(_AppWindowHandler, Resources.Message_Message_0054, Resources.Message_Title_0003, MessageBoxButton.OK, MessageBoxImage.Information);
                }
            }
        }

        #endregion

        #region 各画面側制御メソッド
        /// <summary>
        /// Prompts only for user-started closes. When _IsCancelClosing is true, set by a dialog
        /// exit request or a confirmed app window exit, the window closes without asking.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Tool管理画面クローズ（OKボタン押下ボタン押下、キャンセルボタン押下、×ボタン押下など）
            if (_IsCancelClosing == false)
            {
                if (MessageBox.Show(Resources.Message_Message_0009
                                    , Resources.Message_Title_0002, MessageBoxButton.YesNo, MessageBoxImage.Question)
                    == MessageBoxResult.No)
                {
                    e.Cancel = true;
                    return;
                }
            }
        }
        private void AppWindow_Closing(object sender, CancelEventArgs e)
        {
            lock (_LockWindowClose)
            {
                // Example: closeAppWindow sets _IsAutoClosing to true and calls Close, so this
                // branch is skipped; a user clicking the close button leaves it false and gets the
                // Yes/No prompt.
                if (!_IsAutoClosing)
                {
                    if (MessageBox.Show(Resources.Message_Message_0009
                                        , Resources.Message_Title_0002, MessageBoxButton.YesNo, MessageBoxImage.Question)
                        == MessageBoxResult.No)
                    {
                        // Answering No keeps the app window open and changes nothing else.
                        e.Cancel = true;
                    }
                    else
                    {
                        // After confirmation, the app window is detached and its field nulled
                        // before the management window is closed. This stops a later error report
                        // or sync event from touching this window again.
                        // A recovery or sync run while the box was open may have closed the window
                        // already and cleared the field.
                        _IsShutdown = true;
                        if (_AppWindowHandler != null)
                        {
                            _AppWindowHandler.Closing -= AppWindow_Closing;
                            _AppWindowHandler.DataContext = null;
                            _AppWindowHandler = null;
                        }
                        // Prevents Window_Closing from asking the same question a second time.
                        _IsCancelClosing = true;
                        _MngWindowHandler.Close();
                    }
                }
                // Reset on every path, so a cancelled or prompted close never leaves the flag set
                // for the next one.
                _IsAutoClosing = false;
            }
        }
        #endregion
    }
}
