/*
 * Backs a status screen with three observable lists: CM and incom units, CS ports, and active
 * errors. A master list holds an optional CM row at index 0 followed by incom rows in ascending
 * number. setDisplayIncomList copies, sorts and filters that master list into the visible list
 * according to the All, G1 or G2 display flag. The constructor builds every list and attaches
 * handlers to the service's living-check and release-talking results. evtUpdateData reacts to
 * device notifications, and most of its work is queued onto the WPF dispatcher because the lists
 * and message boxes must be touched on the UI thread.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using WX_CX200.Models;
using WX_CX200.Modules;

namespace WX_CX200.ViewModels
{
    // ステータス画面のロジック
    public class StatusViewModel : BaseViewModel
    {
        /// <summary>
        /// Display mode codes passed to setDisplayIncomList: 0 shows every row, while 1 and 2 keep
        /// only the CM row plus incoms of that group that are connected to a CS.
        /// </summary>
        private readonly int DISPLAY_ALL = 0;
        private readonly int DISPLAY_G1 = 1;
        private readonly int DISPLAY_G2 = 2;
        /// <summary>
        /// Passed as the id to stopIncomLivingRunning and stopCSLivingRunning, where 0 means clear
        /// whichever row is running, whatever its number.
        /// </summary>
        private readonly byte ALL_ID = 0;

        /// <summary>
        /// Visible incom list; its contents are replaced on each setDisplayIncomList call, so its
        /// rows are always a filtered subset of _CMIncomStatusAllList.
        /// </summary>
        private ObservableCollection<CMIncomStatusDataModel> _CMIncoms = new ObservableCollection<CMIncomStatusDataModel>();
        private ObservableCollection<CSStatusDataModel> _CSs = new ObservableCollection<CSStatusDataModel>();
        private ObservableCollection<ErrorStatusDataModel> _Errors = new ObservableCollection<ErrorStatusDataModel>();

        /// <summary>
        /// Master list kept in ascending IncomCMNo order: the CM row (IncomCMNo 0) sits at index 0
        /// when present and is followed by one row per registered incom, with no duplicate numbers.
        /// </summary>
        private List<CMIncomStatusDataModel> _CMIncomStatusAllList = new List<CMIncomStatusDataModel>();

        /// <summary>
        /// The same collection instance is returned on every read, so the list is cleared and
        /// refilled in place rather than replaced.
        /// </summary>
        public ObservableCollection<CMIncomStatusDataModel> CMIncomStatusList
        {
            get { return this._CMIncoms; }
        }

        public ObservableCollection<CSStatusDataModel> CSStatusList
        {
            get { return this._CSs; }
        }

        public ObservableCollection<ErrorStatusDataModel> ErrorStatusList
        {
            get { return this._Errors; }
        }

        /// <summary>
        /// Set in the constructor to the object held by SettingDataModel.Instance.SystemSetting, so
        /// later changes to that object are visible here without reassignment.
        /// </summary>
        public SetSystemSettingDataModel SystemSetting
        {
            get;
            set;
        }

        private bool isAllDisp = true;
        /// <summary>
        /// Selecting this mode rebuilds the visible list before the flag is stored; clearing it
        /// does nothing to the list, and the other two flags are not changed here.
        /// </summary>
        public bool IsAllDisp
        {
            get
            {
                return isAllDisp;
            }
            set
            {
                // The list is refiltered only on true, so the mode that was switched on last
                // decides what is shown.
                if (value)
                {
                    this.setDisplayIncomList(DISPLAY_ALL);
                }

                isAllDisp = value;
                OnPropertyChanged("IsAllDisp");
            }
        }

        private bool isG1Disp = false;
        public bool IsG1Disp
        {
            get
            {
                return isG1Disp;
            }
            set
            {
                if (value)
                {
                    this.setDisplayIncomList(DISPLAY_G1);
                }

                isG1Disp = value;
                OnPropertyChanged("IsG1Disp");
            }
        }

        private bool isG2Disp = false;
        public bool IsG2Disp
        {
            get
            {
                return isG2Disp;
            }
            set
            {
                if (value)
                {
                    this.setDisplayIncomList(DISPLAY_G2);
                }

                isG2Disp = value;
                OnPropertyChanged("IsG2Disp");
            }
        }

        /// <summary>
        /// Computed on each read with no backing field, which is why evtUpdateData raises a change
        /// for this name after notifications that can change call state.
        /// </summary>
        public bool IsCallingIncom
        {
            get
            {
                foreach (MngVoiceCallInfoDataModel vo in ManagementDataModel.Instance.VoiceCallInfoLst)
                {
                    // Only unit numbers 1 to INCOM_MAX_ID count as incoms, so entries with UnitNo
                    // 0 or a number above the incom range never make this true.
                    if (vo.UnitNo > 0 && vo.UnitNo <= Define.INCOM_MAX_ID)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Bound to onAllReleaseCmd in the constructor; the outcome of the release request arrives
        /// later through evtIncomReleaseTalkingResult.
        /// </summary>
        public System.Windows.Input.ICommand AllReleaseCmd
        {
            get;
            set;
        }

        public StatusViewModel()
        {
            AllReleaseCmd = new DelegateCommand(onAllReleaseCmd);

            // The master list must exist before any display mode is applied, because
            // setDisplayIncomList only copies from it.
            initCMIncomStatusAllList();
            initCSStatusList();
            // Assigned after initCMIncomStatusAllList has already filtered once with the initial
            // All flag.
            this.SystemSetting = SettingDataModel.Instance.SystemSetting;

            this.setDisplayIncomList(DISPLAY_ALL);

            // Error rows come from ManagementDataModel alone, so they can be built in any order
            // relative to the unit lists.
            initErrList();

            // Handlers are attached last, after every list exists, so a result that arrives at
            // once finds the rows it needs to mark.
            WX_CX200ServiceModel.Instance.IncomReleaseTalkingResult += evtIncomReleaseTalkingResult;
            WX_CX200ServiceModel.Instance.IncomLivingCheckStartResult += evtIncomLivingCheckStartResult;
            WX_CX200ServiceModel.Instance.IncomLivingCheckStopResult += evtIncomLivingCheckStopResult;
            WX_CX200ServiceModel.Instance.CSLivingCheckStartResult += evtCSLivingCheckStartResult;
            WX_CX200ServiceModel.Instance.CSLivingCheckStopResult += evtCSLivingCheckStopResult;
        }

        /// <summary>
        /// Detaches the same five service handlers the constructor attached.
        /// </summary>
        ~StatusViewModel()
        {
            WX_CX200ServiceModel.Instance.IncomReleaseTalkingResult -= evtIncomReleaseTalkingResult;
            WX_CX200ServiceModel.Instance.IncomLivingCheckStartResult -= evtIncomLivingCheckStartResult;
            WX_CX200ServiceModel.Instance.IncomLivingCheckStopResult -= evtIncomLivingCheckStopResult;
            WX_CX200ServiceModel.Instance.CSLivingCheckStartResult -= evtCSLivingCheckStartResult;
            WX_CX200ServiceModel.Instance.CSLivingCheckStopResult -= evtCSLivingCheckStopResult;
        }

        /// <summary>
        /// Result events may be raised off the UI thread, so the dialog is shown through the
        /// dispatcher; a successful release needs no action here.
        /// </summary>
        private void evtIncomReleaseTalkingResult(ResponseResult _resRet, byte _incomNo)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (_resRet)
                {
                    case ResponseResult.Success:
                        break;

                    case ResponseResult.Failure:
                    // Failure and any unlisted result both show the warning, owned by the
                    // application's window handle.
                    default:
                        System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0042, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Warning);
                        break;
                }
            }));
        }

        /// <summary>
        /// On success the matching incom row is marked as running a living check; on any other
        /// result an error dialog is shown and no row changes.
        /// </summary>
        private void evtIncomLivingCheckStartResult(ResponseResult _resRet, byte _incomNo)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (_resRet)
                {
                    case ResponseResult.Success:
                        this.startIncomLivingRunning(_incomNo);
                        break;

                    case ResponseResult.Failure:
                    default:
                        System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0040, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                }
            }));
        }

        /// <summary>
        /// On success stopIncomLivingRunning clears the flag only if the running row has this
        /// number, or if the number is 0.
        /// </summary>
        private void evtIncomLivingCheckStopResult(ResponseResult _resRet, byte _incomNo)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (_resRet)
                {
                    case ResponseResult.Success:
                        this.stopIncomLivingRunning(_incomNo);
                        break;

                    case ResponseResult.Failure:
                    default:
                        System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0041, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                }
            }));
        }

        /// <summary>
        /// Same pattern as the incom handlers, keyed by the CS port number.
        /// </summary>
        private void evtCSLivingCheckStartResult(ResponseResult _resRet, byte _csNo)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (_resRet)
                {
                    case ResponseResult.Success:
                        this.startCSLivingRunning(_csNo);
                        break;

                    case ResponseResult.Failure:
                    default:
                        System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0038, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                }
            }));
        }

        /// <summary>
        /// Success goes through stopCSLivingRunning, which also resets the service's CS
        /// living-check state.
        /// </summary>
        private void evtCSLivingCheckStopResult(ResponseResult _resRet, byte _csNo)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                switch (_resRet)
                {
                    case ResponseResult.Success:
                        this.stopCSLivingRunning(_csNo);
                        break;

                    case ResponseResult.Failure:
                    default:
                        System.Windows.MessageBox.Show(Utils.GetAppWindowHandler(), WX_CX200.Properties.Resources.Message_Message_0039, WX_CX200.Properties.Resources.Message_Title_0001, MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                }
            }));
        }

        /// <summary>
        /// Rebuilds the master list from scratch: the CM row when the CM status is non-zero, then
        /// one row per incom number from 1 up whose setting has a DECT ID, then the running flag
        /// restored and the visible list refiltered.
        /// </summary>
        private void initCMIncomStatusAllList()
        {
            this._CMIncomStatusAllList.Clear();

            if (ManagementDataModel.Instance.CMInfo.CMStatus != 0)
            {
                addCM();
            }

            // The loop index is 0-based but incom numbers are 1-based; with INCOM_MAX_ID 3 it
            // tries ids 1, 2 and 3.
            for (int i = 0; i < Define.INCOM_MAX_ID; i++)
            {
                addIncom((byte)(i + 1));
            }

            // Restores the running marker for a living check already in progress, since the
            // rebuilt rows start with the flag unset.
            if (ManagementDataModel.Instance.LivingCheckInfo.IncomNo > 0)
            {
                this.startIncomLivingRunning(ManagementDataModel.Instance.LivingCheckInfo.IncomNo);
            }

            this.updateIncomStatusList();
        }

        /// <summary>
        /// Reapplies every display flag that is set, in All, G1, G2 order; each call clears the
        /// visible list first, so when several flags are true the last one wins.
        /// </summary>
        private void updateIncomStatusList()
        {
            if (this.isAllDisp)
            {
                this.setDisplayIncomList(DISPLAY_ALL);
            }

            if (this.isG1Disp)
            {
                this.setDisplayIncomList(DISPLAY_G1);
            }

            if (this.isG2Disp)
            {
                this.setDisplayIncomList(DISPLAY_G2);
            }
        }

        /// <summary>
        /// Keeps at most one CM row, always at index 0: it is added to an empty list, inserted in
        /// front of incom rows, or refreshed in place when it is already there.
        /// </summary>
        private void addCM()
        {
            CMIncomStatusDataModel tmp = new CMIncomStatusDataModel();
            tmp.UnitType = 0;
            tmp.IncomCMNo = 0;
            tmp.MngCMInfo = ManagementDataModel.Instance.CMInfo;
            tmp.MngIncomInfo = null;

            if (this._CMIncomStatusAllList.Count == 0)
            {
                this._CMIncomStatusAllList.Add(tmp);
            }
            else
            {
                // UnitType 0 marks the CM row and 1 marks an incom row, so a non-zero type at
                // index 0 means no CM row exists yet.
                if (this._CMIncomStatusAllList.Count > 0 && this._CMIncomStatusAllList[0].UnitType != 0)
                {
                    this._CMIncomStatusAllList.Insert(0, tmp);
                }
                else
                {
                    // The existing row is kept so its identity in the lists does not change; the
                    // new tmp object is dropped.
                    this._CMIncomStatusAllList[0].Update();
                }
            }
        }

        /// <summary>
        /// Removes index 0 only when it is the CM row, so an incom row there is never taken out by
        /// mistake.
        /// </summary>
        private void delCM()
        {
            if (this._CMIncomStatusAllList.Count > 0 && this._CMIncomStatusAllList[0].UnitType == 0)
            {
                this._CMIncomStatusAllList.Remove(this._CMIncomStatusAllList[0]);
            }
        }

        /// <summary>
        /// Adds or refreshes the CM row while the management CM status is non-zero, and removes it
        /// when the status is 0.
        /// </summary>
        private void checkUpdateCM()
        {
            if (ManagementDataModel.Instance.CMInfo.CMStatus == 0)
            {
                this.delCM();
            }
            else
            {
                this.addCM();
            }
        }

        /// <summary>
        /// Inserts the incom row in number order and ignores an id already in the list. Example:
        /// with [CM(0), 1, 4], adding 3 passes 0 and 1, then stops at 4 and inserts there to give
        /// [CM, 1, 3, 4].
        /// </summary>
        private void addIncom(byte id)
        {
            CMIncomStatusDataModel incom = this.initIncomStatusData(id);
            if (incom != null)
            {
                for (int i = 0; i < this._CMIncomStatusAllList.Count; i++)
                {
                    if (this._CMIncomStatusAllList[i].IncomCMNo == id)
                    {
                        return;
                    }

                    // Reached only when the number differs from id, so this is the first larger
                    // number; the CM row's 0 is never larger, so incoms always land after it.
                    if (this._CMIncomStatusAllList[i].IncomCMNo >= id)
                    {
                        this._CMIncomStatusAllList.Insert(i, incom);
                        return;
                    }
                }

                // No larger number was found, so the new row belongs at the end.
                this._CMIncomStatusAllList.Add(incom);
            }
        }

        /// <summary>
        /// Marks every row with this number; the CM row has number 0, so passing a real incom
        /// number never marks it.
        /// </summary>
        private void startIncomLivingRunning(byte id)
        {
            for (int i = 0; i < this._CMIncomStatusAllList.Count; i++)
            {
                if (this._CMIncomStatusAllList[i].IncomCMNo == id)
                {
                    this._CMIncomStatusAllList[i].IsLivingRunning = true;
                }
            }
        }

        /// <summary>
        /// Looks at the first running row only; id 0 clears it unconditionally, while a non-zero id
        /// clears it only when the numbers match, and either way the service's incom living-check
        /// state is reset.
        /// </summary>
        private void stopIncomLivingRunning(byte id)
        {
            CMIncomStatusDataModel target = this._CMIncomStatusAllList.Find(x => x.IsLivingRunning == true);
            if (target is CMIncomStatusDataModel)
            {
                if (id == 0 || (id > 0 && id == target.IncomCMNo))
                {
                    target.IsLivingRunning = false;
                    WX_CX200ServiceModel.Instance.ForceResetIncomLivingRunning();
                }
            }
        }

        /// <summary>
        /// Called when a CS goes down: the first running row whose CSNo is 0 has its flag cleared
        /// and the service state reset; the csid argument plays no part in the search.
        /// </summary>
        private void offIncomSettings(byte csid)
        {
            CMIncomStatusDataModel target = this._CMIncomStatusAllList.Find(x => x.CSNo == 0 && x.IsLivingRunning == true);
            if (target is CMIncomStatusDataModel)
            {
                target.IsLivingRunning = false;
                WX_CX200ServiceModel.Instance.ForceResetIncomLivingRunning();
            }
        }

        /// <summary>
        /// Removes the first matching row from the master list only; callers refilter afterwards so
        /// the visible list follows.
        /// </summary>
        private void deleteIncom(byte id)
        {
            for (int i = 0; i < this._CMIncomStatusAllList.Count; i++)
            {
                if (this._CMIncomStatusAllList[i].IncomCMNo == id)
                {
                    this._CMIncomStatusAllList.Remove(this._CMIncomStatusAllList[i]);
                    break;
                }
            }
        }

        /// <summary>
        /// Returns null for an incom whose setting has no DECT ID or whose number lies outside
        /// INCOM_MIN_ID to INCOM_MAX_ID, and addIncom skips those numbers.
        /// </summary>
        private CMIncomStatusDataModel initIncomStatusData(byte id)
        {
            CMIncomStatusDataModel incom = null;

            // The settings list is indexed as id - 1 because incom numbers start at 1.
            if (SettingDataModel.Instance.IncomInfoLst[id - 1].IsDectIdEmpty)
            {
                return incom;
            }

            if (id < Define.INCOM_MIN_ID || Define.INCOM_MAX_ID < id)
            {
                DebugLogger.Instance.WriteDebugLog("InitIncomStatusData Index Error");
                return incom;
            }

            // UnitType 1 marks an incom row; it links the setting entry and the management entry
            // for the same number, and those linked objects are what the sort and filter read.
            incom = new CMIncomStatusDataModel() { UnitType = 1,
                                                    IncomCMNo = id,
                                                    SetIncomInfo = SettingDataModel.Instance.IncomInfoLst[id - 1],
                                                    MngIncomInfo = ManagementDataModel.Instance.IncomInfoLst[id - 1] };

            return incom;
        }


        /// <summary>
        /// Rebuilds the CS rows for ports 1 to CS_MAX_ID. Every in-range port gets a row, so the
        /// row at index n is port n + 1, which updateCSPHSDetection and the CSConnectNtf case
        /// depend on.
        /// </summary>
        private void initCSStatusList()
        {
            this.CSStatusList.Clear();

            for (int i = 0; i < Define.CS_MAX_ID; i++)
            {
                this.AddCS((byte)(i + 1));
            }

            // A CSNo of 0 means no CS living check is in progress.
            if (ManagementDataModel.Instance.LivingCheckInfo.CSNo > 0)
            {
                this.startCSLivingRunning(ManagementDataModel.Instance.LivingCheckInfo.CSNo);
            }
        }

        /// <summary>
        /// Same ordered, duplicate-free insert as addIncom, keyed by PortNo on the observable list.
        /// </summary>
        private void AddCS(byte id)
        {
            CSStatusDataModel st = this.InitCSStatusData(id);
            if (st != null)
            {
                for (int i = 0; i < this._CSs.Count; i++)
                {
                    if (this._CSs[i].PortNo == id)
                    {
                        return;
                    }

                    if (this._CSs[i].PortNo >= id)
                    {
                        this._CSs.Insert(i, st);
                        return;
                    }
                }

                this._CSs.Add(st);
            }
        }

        /// <summary>
        /// Marks every CS row with this port number as running a living check.
        /// </summary>
        private void startCSLivingRunning(byte id)
        {
            for (int i = 0; i < this._CSs.Count; i++)
            {
                if (this._CSs[i].PortNo == id)
                {
                    this._CSs[i].IsLivingRunning = true;
                }
            }
        }

        private void stopCSLivingRunning(byte id)
        {
            // A snapshot is taken because ObservableCollection has no Find; only the first running
            // row is checked, using the same id-0 rule as stopIncomLivingRunning.
            CSStatusDataModel target = this._CSs.ToList().Find(x => x.IsLivingRunning == true);
            if (target is CSStatusDataModel)
            {
                if (id == 0 || (id > 0 && id == target.PortNo))
                {
                    target.IsLivingRunning = false;
                    WX_CX200ServiceModel.Instance.ForceResetCSLivingRunning();
                }
            }
        }

        /// <summary>
        /// Removes the row for this port only when the management status for that port is 0; a port
        /// with a non-zero status keeps its row.
        /// </summary>
        private void DeleteCS(byte id)
        {
            for (int i = 0; i < this._CSs.Count; i++)
            {
                if (this._CSs[i].PortNo == id)
                {
                    if (ManagementDataModel.Instance.CSInfoLst[id - 1].CSStatus == 0)
                    {
                        this._CSs.Remove(this._CSs[i]);
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns null only for a port outside CS_MIN_ID to CS_MAX_ID; in-range ports always get a
        /// row linking setting, management and port info at index id - 1.
        /// </summary>
        private CSStatusDataModel InitCSStatusData(byte id)
        {
            CSStatusDataModel st = null;

            if (id < Define.CS_MIN_ID || Define.CS_MAX_ID < id)
            {
                DebugLogger.Instance.WriteDebugLog("InitCSStatusData Index Error");
                return st;
            }

            st = new CSStatusDataModel()
            {
                PortNo = id,
                SetCSInfo = SettingDataModel.Instance.CSInfoLst[id - 1],
                MngCSInfo = ManagementDataModel.Instance.CSInfoLst[id - 1],
                CSPortInfo = ManagementDataModel.Instance.CSPortInfoLst[id - 1]
            };

            return st;
        }

        /// <summary>
        /// Rebuilds the error rows in full on each call, so repeated notifications never leave
        /// duplicates.
        /// </summary>
        private void initErrList()
        {
            this._Errors.Clear();

            List<MngErrorInfoDataModel> tmp = new List<MngErrorInfoDataModel>();
            tmp.AddRange(ManagementDataModel.Instance.ErrorInfoLst);
            // Sorts by ascending Counter; counters 5, 2 and 9 come out as 2, 5, 9.
            tmp.Sort((x, y) => (int)(x.Counter - y.Counter));

            for (int i = 0; i < tmp.Count; i++)
            {
                // Entries whose ErrorID equals NoError are skipped, so only active errors are
                // shown.
                if (tmp[i].ErrorID != (byte)ErrorStatus.NoError)
                {
                    ErrorStatusDataModel err = new ErrorStatusDataModel();
                    err.MngErrInfo = tmp[i];

                    this._Errors.Add(err);
                }
            }
        }

        /// <summary>
        /// Copies the master list so sorting never reorders it, then refills the visible list with
        /// the rows that pass the mode filter.
        /// </summary>
        private void setDisplayIncomList(int disp)
        {
            this.CMIncomStatusList.Clear();

            List<CMIncomStatusDataModel> tmp = new List<CMIncomStatusDataModel>();
            tmp.AddRange(this._CMIncomStatusAllList);
            // Sort order: the CM row first, then incoms connected to a CS, then unconnected ones,
            // each group by number. Example: incom 1 unconnected, 2 and 3 connected gives CM, 2,
            // 3, 1.
            tmp.Sort((x, y) => {
                // Only the CM row has no management incom info, so this check puts it ahead of
                // every incom row.
                if (x.MngIncomInfo == null) return -1;
                if (y.MngIncomInfo == null) return 1;

                if (x.MngIncomInfo.CSNo != 0 && y.MngIncomInfo.CSNo == 0)
                {
                    return -1;
                }
                if (x.MngIncomInfo.CSNo == 0 && y.MngIncomInfo.CSNo != 0)
                {
                    return 1;
                }

                return x.IncomCMNo.CompareTo(y.IncomCMNo);
            });

            foreach (CMIncomStatusDataModel incom in tmp)
            {
                // The CM row (number 0) is always shown, and listing that test first means the
                // group filter never reads its unset incom info. G1 and G2 show only connected
                // incoms of that group.
                if (incom.IncomCMNo == 0 ||
                    disp == DISPLAY_ALL ||
                    ((disp == DISPLAY_G1 &&
                     incom.SetIncomInfo.Group == (byte)IncomGroupType.G1 &&
                     incom.MngIncomInfo.CSNo != 0) ||
                    (disp == DISPLAY_G2 &&
                     incom.SetIncomInfo.Group == (byte)IncomGroupType.G2 &&
                     incom.MngIncomInfo.CSNo != 0)))
                {
                    CMIncomStatusList.Add(incom);
                }
            }
        }

        /// <summary>
        /// Sends the release-all request only after a Yes in the confirmation dialog; No leaves
        /// everything as it is.
        /// </summary>
        private void onAllReleaseCmd()
        {
            MessageBoxResult confirm;
            string message = WX_CX200.Properties.Resources.Message_Message_0012;
            string caption = WX_CX200.Properties.Resources.Message_Title_0002;
            confirm = System.Windows.MessageBox.Show(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (confirm == MessageBoxResult.Yes)
            {
                WX_CX200ServiceModel.Instance.IncomAllReleaseTalking();
            }
        }

        /// <summary>
        /// Searches the visible list, so an incom that the current mode filters out is not
        /// refreshed here; it picks up current data when setDisplayIncomList next runs.
        /// </summary>
        private void updateIncomCMBattery(byte id)
        {
            CMIncomStatusDataModel target = this.CMIncomStatusList.ToList().Find(x => x.IncomCMNo == id);
            if (target is CMIncomStatusDataModel)
            {
                target.UpdateRemainingBattery();
                target.UpdateCSName();
            }
        }

        /// <summary>
        /// Refreshes the CS name shown on every visible row, since any of them may be connected to
        /// the renamed CS.
        /// </summary>
        private void updateConnectCSName()
        {
            for (int i = 0; i < this.CMIncomStatusList.Count; i ++)
            {
                this.CMIncomStatusList[i].UpdateCSName();
            }
        }

        /// <summary>
        /// Refreshes the group, CS name, call and voice-call display of one visible incom after its
        /// group changes.
        /// </summary>
        private void updateIncomCSGroup(byte id)
        {
            CMIncomStatusDataModel target = this.CMIncomStatusList.ToList().Find(x => x.IncomCMNo == id);
            if (target is CMIncomStatusDataModel)
            {
                target.UpdateGroup();
                target.UpdateCSName();
                target.UpdateCall();
                target.UpdateVoiceCallStatus();
            }
        }

        /// <summary>
        /// Updates only the CS name text of the matching port row.
        /// </summary>
        private void updateCSName(byte id)
        {
            for (int i = 0; i < this.CSStatusList.Count; i++)
            {
                if (this.CSStatusList[i].PortNo == id)
                {
                    this.CSStatusList[i].UpdateItem("CSNameStr");
                }
            }
        }

        /// <summary>
        /// Indexes by position, relying on initCSStatusList having filled ports 1 to CS_MAX_ID in
        /// order; unlike most cases it runs on the calling thread.
        /// </summary>
        private void updateCSPHSDetection(byte id)
        {
            this.CSStatusList[id - 1].UpdateItem("PHSDetectionStr");
        }

        /// <summary>
        /// For most notifications _obj carries the affected unit number as a boxed byte; list
        /// changes are queued to the UI thread, while change notices for the bound flags are raised
        /// right away.
        /// </summary>
        protected override void evtUpdateData(UpdateType _type, object _obj)
        {
            switch (_type)
            {
                // データ更新時
                case UpdateType.SyncData:
                    {
                        // All three lists are rebuilt together from freshly synchronised data; the
                        // property notices below are raised before this queued rebuild runs.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.initCMIncomStatusAllList();
                            this.initCSStatusList();
                            this.initErrList();
                        }));

                        this.OnPropertyChanged("IsAllDisp");
                        this.OnPropertyChanged("IsG1Disp");
                        this.OnPropertyChanged("IsG2Disp");
                        this.OnPropertyChanged("IsCallingIncom");
                    }
                    break;

                // インカム管理情報通知
                case UpdateType.IncomManagementInfoNtf:
                    {
                        if (_obj != null)
                        {
                            // Unboxing needs the boxed value to be exactly a byte, or the cast
                            // throws.
                            byte resIncomNo = (byte)_obj;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                this.updateIncomCMBattery(resIncomNo);
                            }));
                        }
                    }
                    break;

                // インカム登録通知
                // インカム接続通知
                case UpdateType.IncomRegistrationNtf:
                case UpdateType.IncomConnectNtf:
                    {
                        if (_obj != null)
                        {
                            byte resIncomNo = (byte)_obj;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // A registration first adds the new row; both notifications then
                                // refilter, because connection state changes sort order and group
                                // visibility.
                                if (_type == UpdateType.IncomRegistrationNtf)
                                {
                                    this.addIncom(resIncomNo);
                                }

                                this.updateIncomStatusList();
                            }));
                        }
                    }
                    break;

                // インカム切断通知
                case UpdateType.IncomDisconnectNtf:
                case UpdateType.IncomDeleteRsp:
                    {
                        if (_obj != null)
                        {
                            byte resIncomNo = (byte)_obj;

                            // Invoke is synchronous, so the living check is stopped and the
                            // service reset before the queued delete and refilter run and before
                            // this handler returns.
                            System.Windows.Application.Current.Dispatcher.Invoke(new Action<byte>(stopIncomLivingRunning), resIncomNo);

                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Only a delete response removes the row; a disconnect keeps it
                                // and just refilters, which moves it among the unconnected rows.
                                if (_type == UpdateType.IncomDeleteRsp)
                                {
                                    this.deleteIncom(resIncomNo);
                                }

                                this.updateIncomStatusList();
                            }));

                            this.OnPropertyChanged("IsCallingIncom");
                        }
                    }
                    break;

                // CM接続通知
                case UpdateType.CMConnectNtf:
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Adds, refreshes or removes the CM row to match the new CM status,
                            // then refilters so the visible list follows.
                            this.checkUpdateCM();
                            this.updateIncomStatusList();
                        }));

                        this.OnPropertyChanged("IsCallingIncom");
                    }
                    break;

                // 通話状態通知
                // グループサーチ設定通知
                case UpdateType.VoiceCallStatusNtf:
                case UpdateType.SelectMonitorGroupNtf:
                case UpdateType.IncomReleaseTalkingResultRsp:
                    {

                        // Refiltering re-sorts the visible list and refreshes the rows that show
                        // call and group state.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.updateIncomStatusList();
                        }));

                        this.OnPropertyChanged("IsCallingIncom");
                    }
                    break;

                // CS管理情報通知
                case UpdateType.CSManagementInfoNtf:
                    {
                        if (_obj != null)
                        {
                            byte resCSNo = (byte)_obj;
                            // Refreshes the PHS detection text of that port's row.
                            this.updateCSPHSDetection(resCSNo);
                        }
                    }
                    break;

                // CS接続通知
                case UpdateType.CSConnectNtf:
                    {
                        if (_obj != null)
                        {
                            byte resCSNo = (byte)_obj;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Status 0 means the CS has gone down: its living check is
                                // stopped, a running incom with no CS is cleared, and the incom
                                // list is refiltered before the row is redrawn.
                                if (WX_CX200.Models.ManagementDataModel.Instance.CSInfoLst[resCSNo - 1].CSStatus == 0)
                                {
                                    this.stopCSLivingRunning(resCSNo);
                                    this.offIncomSettings(resCSNo);
                                    this.updateIncomStatusList();
                                }

                                // The row is redrawn for both connect and disconnect.
                                this.CSStatusList[resCSNo - 1].UpdateRow();
                            }));

                            this.OnPropertyChanged("IsCallingIncom");
                        }
                    }
                    break;

                // インカム疎通チェック終了通知
                case UpdateType.IncomEndLivingCheckNtf:
                    {
                        // Passing 0 clears whichever incom row is running, because the check has
                        // ended for every unit.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<byte>(stopIncomLivingRunning), this.ALL_ID);
                    }
                    break;

                // CS疎通チェック終了通知
                case UpdateType.CSEndLivingCheckNtf:
                    {
                        // Same as the incom case, for the CS rows.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<byte>(stopCSLivingRunning), this.ALL_ID);
                    }
                    break;

                // Error通知
                case UpdateType.ErrorNtf:
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            // Rebuilt from the management error list, which is where the new error
                            // is read from.
                            initErrList();
                        }));
                    }
                    break;


                // インカム名称変更結果応答
                case UpdateType.ChangeIncomNameResultRsp:
                    {
                        if (_obj != null)
                        {
                            byte resIncomNo = (byte)_obj;
                            // The visible list is rebuilt on the UI thread, so it is read there.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                CMIncomStatusDataModel target = this._CMIncoms.ToList().Find(x => x.IncomCMNo == resIncomNo);
                                if (target != null)
                                {
                                    target.UpdateIncomCMName();
                                }
                            }));
                        }
                    }
                    break;

                // CS名称変更結果応答
                case UpdateType.ChangeCSNameResultRsp:
                    {
                        if (_obj != null)
                        {
                            byte resCSNo = (byte)_obj;
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // The CS row, the CS names shown on the visible incom rows and the
                                // error list are refreshed together after a CS rename.
                                this.updateCSName(resCSNo);
                                this.updateConnectCSName();
                                this.initErrList();
                            }));
                        }
                    }
                    break;

                // インカムグループ切替通知
                // インカムグループ設定結果応答
                case UpdateType.IncomChangeGroupNtf:
                case UpdateType.IncomGroupSettingResultRsp:
                    {
                        if (_obj != null)
                        {
                            byte resIncomNo = (byte)_obj;
                            // Goes through updateIncomCSGroup, which only touches a row found in
                            // the visible list.
                            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action<byte>(updateIncomCSGroup), resIncomNo);
                        }
                    }
                    break;

                // ユニット動作モード設定応答
                case UpdateType.OperationModeSettingResultRsp:
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            foreach (CMIncomStatusDataModel m in this._CMIncoms)
                            {
                                // Only the Group text is refreshed here; rows do not move unless
                                // the display mode is switched below.
                                m.UpdateItem("Group");
                            }

                            // With no grouping only the all view is kept, so a group view is
                            // switched back.
                            if (WX_CX200.Models.SettingDataModel.Instance.SystemSetting.Mode == (byte)GroupOperationMode.None && !this.IsAllDisp)
                            {
                                this.IsAllDisp = true;
                            }

                        }));
                    }
                    break;

                // モニタ機能強制解除通知
                case UpdateType.AbortMonitorNtf:
                    // These notifications and responses are accepted but change nothing on this
                    // screen.
                    break;

                // ログ通知
                case UpdateType.LogNtf:
                    break;

                // インカム登録モード通知
                case UpdateType.RegistrationModeNtf:
                    break;

                // インカム登録結果応答
                case UpdateType.IncomRegistrationResultRsp:
                    break;

                // インカム被登録結果応答
                case UpdateType.IncomRegistratedResultRsp:
                    break;

                // インカムLINE IN/OUT設定結果応答
                case UpdateType.LineInOutSettingResultRsp:
                    break;

                // インカム着信音量変更結果応答
                case UpdateType.ChangeToneVolumeResultRsp:
                    break;

                // インカムDNR設定結果応答
                case UpdateType.DNRSettingResultRsp:
                    break;

                // CS送信出力設定結果応答
                case UpdateType.CSTxPowerSettingResultRsp:
                    break;
            }
        }
    }
}
