/*
 * Sends the CU's setting and unit commands: handset and CS names, operation mode, handset groups,
 * line settings, tone volume, DNR, CS transmit power, handset registration and deletion, call
 * release, living checks and resets. Each public method builds a command and a response model and
 * passes request a callback. The callback combines the communication result and the response's
 * result byte with toResult. Only on success does it write the confirmed values into
 * SettingDataModel or ManagementDataModel and raise the matching update; the method's own event
 * follows in every case. Living checks keep one running flag per kind so that a second start is
 * refused, and both resets end by asking for a Sync.
 */
using System;
using System.Linq;
using System.Text;

namespace WX_CX200.Models
{
    /// <summary>
    /// WX-CX200サービス: 設定・ユニット要求
    /// Each request is queued and returns at once; on the CU's reply the models are updated
    /// first, then the matching ...ResultRsp update and the result event are raised. A timeout or
    /// a send failure comes back as Failure.
    /// </summary>
    public partial class WX_CX200ServiceModel
    {
        #region 内部変数
        /// <summary>
        /// True from a handset living-check start request until that check is stopped, fails or is
        /// cleared with ForceResetIncomLivingRunning. While it is true, a new start is refused.
        /// </summary>
        private bool _IsIncomLivingRunning;
        /// <summary>
        /// The same rule, applied to CS living checks.
        /// </summary>
        private bool _IsCSLivingRunning;
        #endregion

        #region イベント
        public event Action<ResponseResult> IncomRegistrationStartResult;
        public event Action<ResponseResult> IncomRegistrationStopResult;
        public event Action<ResponseResult, int> IncomDeleteResult;
        public event Action<ResponseResult, byte> ChangeIncomNameResult;
        public event Action<ResponseResult, byte> ChangeCSNameResult;
        public event Action<ResponseResult> IncomGroupSettingResult;
        public event Action<ResponseResult> OperationModeSettingResult;
        public event Action<int, ResponseResult> LineInOutSettingResult;
        public event Action<ResponseResult> ChangeToneVolumeResult;
        public event Action<ResponseResult> DNRSettingResult;
        public event Action<ResponseResult, int> CSTxPowerSettingResult;
        public event Action<ResponseResult, byte> IncomReleaseTalkingResult;
        public event Action<ResponseResult, byte> IncomLivingCheckStartResult;
        public event Action<ResponseResult, byte> IncomLivingCheckStopResult;
        public event Action<ResponseResult, byte> CSLivingCheckStartResult;
        public event Action<ResponseResult, byte> CSLivingCheckStopResult;
        public event Action<ResponseResult> ResetSettingResult;
        public event Action<ResponseResult> FactoryResetResult;
        #endregion

        #region 名称
        public void ChangeIncomName(byte incomNo, string name)
        {
            // The padded bytes are kept and, on success, stored in the handset entry exactly as
            // they were sent.
            byte[] bytes = toNameBytes(name);
            var rsp = new ChangeIncomNameResponseModel();
            request(new ChangeIncomNameCommandModel { IncomNo = incomNo, IncomName = bytes }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // incomNo is 1-based, so handset 1 is IncomInfoLst[0].
                    SettingDataModel.Instance.IncomInfoLst[incomNo - 1].IncomName = bytes;
                    notify(UpdateType.ChangeIncomNameResultRsp, incomNo);
                }
                ChangeIncomNameResult?.Invoke(result, incomNo);
            });
        }

        public void ChangeCSName(byte csNo, string name)
        {
            byte[] bytes = toNameBytes(name);
            var rsp = new ChangeCSNameResponseModel();
            request(new ChangeCSNameCommandModel { CSNo = csNo, CSName = bytes }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // csNo is 1-based in the same way, so CS 1 is CSInfoLst[0].
                    SettingDataModel.Instance.CSInfoLst[csNo - 1].CSName = bytes;
                    notify(UpdateType.ChangeCSNameResultRsp, csNo);
                }
                ChangeCSNameResult?.Invoke(result, csNo);
            });
        }

        /// <summary>
        /// Shift_JIS, zero-padded to the 32-byte field. A longer name is sent whole, for the CU
        /// to refuse.
        /// </summary>
        private static byte[] toNameBytes(string name)
        {
            byte[] bytes = Encoding.GetEncoding("SHIFT_JIS").GetBytes(name ?? string.Empty);
            // "ABC" gives 3 bytes padded with 29 zeros. A name of exactly 32 bytes is left as it
            // is.
            if (bytes.Length < 32)
            {
                Array.Resize(ref bytes, 32);
            }
            return bytes;
        }
        #endregion

        #region システム設定
        public void OperationModeSetting(GroupOperationMode mode)
        {
            var rsp = new OperationModeSettingResponseModel();
            request(new OperationModeSettingCommandModel { Mode = (byte)mode }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // The stored mode changes only after the CU accepts it, so a refused mode
                    // leaves the stored setting unchanged.
                    SettingDataModel.Instance.SystemSetting.Mode = (byte)mode;
                    notify(UpdateType.OperationModeSettingResultRsp, null);
                }
                OperationModeSettingResult?.Invoke(result);
            });
        }

        /// <summary>
        /// グループ設定: one flag per handset (index = number - 1), 1 = group 2, 0 = group 1,
        /// packed a bit each, LSB first.
        /// </summary>
        public void IncomGroupSetting(byte[] incomGrp)
        {
            var cmd = new IncomGroupSettingCommandModel();
            for (int i = 0; i < incomGrp.Length; i++)
            {
                // Only the value 1 sets a bit; any other value counts as group 1. For example,
                // incomGrp[9] = 1 sets bit 1 of Groups[1], so Groups[1] |= 0x02.
                if (incomGrp[i] == 1)
                {
                    cmd.Groups[i / 8] |= (byte)(1 << (i % 8));
                }
            }
            var rsp = new IncomGroupSettingResponseModel();
            request(cmd, rsp, r =>
            {
                // 0x02 also ends normally (with a handset number out of range).
                var result = toResult(r, rsp.Result == 2 ? (byte)0 : rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // incomGrp is indexed in step with IncomInfoLst, so it must not be longer than
                    // that list.
                    for (int i = 0; i < incomGrp.Length; i++)
                    {
                        var incom = SettingDataModel.Instance.IncomInfoLst[i];
                        byte group = (byte)(incomGrp[i] == 1 ? IncomGroupType.G2 : IncomGroupType.G1);
                        // Handsets with an empty DECT-ID are skipped. Only a changed group raises
                        // an update, carrying the 1-based handset number; unchanged handsets raise
                        // nothing.
                        if (!incom.IsDectIdEmpty && incom.Group != group)
                        {
                            incom.Group = group;
                            notify(UpdateType.IncomGroupSettingResultRsp, (byte)(i + 1));
                        }
                    }
                }
                IncomGroupSettingResult?.Invoke(result);
            });
        }

        /// <summary>
        /// 回線設定: 3 line-in distributions, 3 noise gates (0xFF = unchanged), 3 line-out voice
        /// sources. The result carries (int)caller back to the screen that asked.
        /// </summary>
        public void LineInOutSetting(byte[] lineInDistribution, byte[] noiseGate, byte[] lineOutVoiceSource, Enum caller)
        {
            var rsp = new LineInOutSettingResponseModel();
            var cmd = new LineInOutSettingCommandModel { DistributionTarget = lineInDistribution, NoiseGate = noiseGate, VoiceSource = lineOutVoiceSource };
            request(cmd, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    var setting = SettingDataModel.Instance;
                    // The loop runs over LineInInfoLst.Count and uses the same index for
                    // LineOutInfoLst and all three arrays, so each of them needs at least that
                    // many entries.
                    for (int i = 0; i < setting.LineInInfoLst.Count; i++)
                    {
                        setting.LineInInfoLst[i].DistributionTarget = lineInDistribution[i];
                        // For these entries the stored noise gate keeps its old value, while the
                        // distribution and voice source are still overwritten.
                        if (noiseGate[i] != 0xFF)
                        {
                            setting.LineInInfoLst[i].NoiseGate = noiseGate[i];
                        }
                        setting.LineOutInfoLst[i].VoiceSource = lineOutVoiceSource[i];
                    }
                    notify(UpdateType.LineInOutSettingResultRsp, null);
                }
                // The caller enum is converted to its integer value so listeners can tell which
                // screen asked. It is passed on failure too.
                LineInOutSettingResult?.Invoke(Convert.ToInt32(caller), result);
            });
        }

        public void ChangeToneVolume(ToneVolume tone, BeepOffOn beep)
        {
            var rsp = new ChangeToneVolumeResponseModel();
            // Tone sits in the low bits and beep is shifted up by 3. Tone 2 with beep 1 gives 2 |
            // 8 = 0x0A.
            request(new ChangeToneVolumeCommandModel { Volume = (byte)((byte)tone | ((byte)beep << 3)) }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    SettingDataModel.Instance.SystemSetting.ToneVolume = (byte)tone;
                    SettingDataModel.Instance.SystemSetting.BeepOffOn = (byte)beep;
                    notify(UpdateType.ChangeToneVolumeResultRsp, null);
                    // The System settings screen takes only this value as success.
                    result = ResponseResult.SetToneVolSuccess;
                }
                ChangeToneVolumeResult?.Invoke(result);
            });
        }

        public void DNRSetting(byte dnr)
        {
            var rsp = new DNRSettingResponseModel();
            request(new DNRSettingCommandModel { DNR = dnr }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    SettingDataModel.Instance.SystemSetting.DNR = dnr;
                    notify(UpdateType.DNRSettingResultRsp, null);
                }
                DNRSettingResult?.Invoke(result);
            });
        }

        public void CSTxPowerSetting(byte csNo, byte txPower)
        {
            var rsp = new CSTXPowerSettingResponseModel();
            request(new CSTXPowerSettingCommandModel { CSNo = csNo, Level = txPower }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // Transmit power is stored for CS csNo - 1, and the update carries the 1-based
                    // csNo.
                    SettingDataModel.Instance.CSInfoLst[csNo - 1].TxPower = txPower;
                    notify(UpdateType.CSTxPowerSettingResultRsp, csNo);
                }
                CSTxPowerSettingResult?.Invoke(result, csNo);
            });
        }
        #endregion

        #region インカム登録・削除・通話
        public void IncomRegistrationStart()
        {
            changeRegistration(Define.RegisteredStatus.RegistrationReception, r => IncomRegistrationStartResult?.Invoke(r));
        }

        public void IncomRegistrationStop()
        {
            // Stop sends status 0 through the same command as start.
            changeRegistration(0, r => IncomRegistrationStopResult?.Invoke(r));
        }

        private void changeRegistration(byte status, Action<ResponseResult> done)
        {
            var rsp = new ChangeRegistrationResponseModel();
            request(new ChangeRegistrationCommandModel { Status = status }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // The stored status is the one the CU reports in its reply, not the one that
                    // was requested.
                    ManagementDataModel.Instance.SystemInfo.RegisteredStatus = rsp.Status;
                    notify(UpdateType.IncomRegistrationResultRsp, null);
                }
                done(result);
            });
        }

        public void IncomDelete(byte incomNo)
        {
            var rsp = new IncomDeleteResponseModel();
            request(new IncomDeleteCommandModel { IncomNo = incomNo }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // Both the setting entry and the management entry of the handset are reset
                    // before the update is raised with its 1-based number.
                    SettingDataModel.Instance.IncomInfoLst[incomNo - 1].Initialize();
                    ManagementDataModel.Instance.IncomInfoLst[incomNo - 1].Initialize();
                    notify(UpdateType.IncomDeleteRsp, incomNo);
                }
                IncomDeleteResult?.Invoke(result, incomNo);
            });
        }

        /// <summary>
        /// 全通話解除: one release per handset in a call.
        /// </summary>
        public void IncomAllReleaseTalking()
        {
            // The unit numbers are copied to a new list before any request is sent, because each
            // success callback removes entries from VoiceCallInfoLst. Only numbers in the handset
            // range are taken; when none is in a call, nothing is sent and no event is raised.
            var calling = ManagementDataModel.Instance.VoiceCallInfoLst
                .Where(c => c.UnitNo >= Define.INCOM_MIN_ID && c.UnitNo <= Define.INCOM_MAX_ID)
                .Select(c => c.UnitNo).ToList();
            foreach (byte incomNo in calling)
            {
                var rsp = new IncomReleaseTalkingResponseModel();
                // Each handset gets its own request and its own result event. There is no combined
                // result, and a failure for one handset does not stop the others.
                request(new IncomReleaseTalkingCommandModel { IncomNo = incomNo }, rsp, r =>
                {
                    var result = toResult(r, rsp.Result);
                    if (result == ResponseResult.Success)
                    {
                        // Every call entry of that handset is removed, not just the first.
                        ManagementDataModel.Instance.VoiceCallInfoLst.RemoveAll(c => c.UnitNo == incomNo);
                        notify(UpdateType.IncomReleaseTalkingResultRsp, incomNo);
                    }
                    IncomReleaseTalkingResult?.Invoke(result, incomNo);
                });
            }
        }
        #endregion

        #region 生存確認
        public void IncomLivingCheckStart(byte incomNo)
        {
            incomLivingCheck(incomNo, true, IncomLivingCheckStartResult);
        }

        public void IncomLivingCheckStop(byte incomNo)
        {
            incomLivingCheck(incomNo, false, IncomLivingCheckStopResult);
        }

        public void CSLivingCheckStart(byte csNo)
        {
            csLivingCheck(csNo, true, CSLivingCheckStartResult);
        }

        public void CSLivingCheckStop(byte csNo)
        {
            csLivingCheck(csNo, false, CSLivingCheckStopResult);
        }

        /// <summary>
        /// A check ended by notification, disconnection or deletion: the next start is no
        /// longer refused as still running.
        /// </summary>
        public void ForceResetIncomLivingRunning()
        {
            // Only the flag is cleared. No stop is sent to the CU and LivingCheckInfo is left as
            // it is.
            _IsIncomLivingRunning = false;
        }

        public void ForceResetCSLivingRunning()
        {
            _IsCSLivingRunning = false;
        }

        private void incomLivingCheck(byte incomNo, bool start, Action<ResponseResult, byte> done)
        {
            // A start while a check runs is refused without sending anything, and its Failure is
            // posted rather than raised inside this call. A stop is never refused by the flag.
            if (start && _IsIncomLivingRunning)
            {
                post(() => done?.Invoke(ResponseResult.Failure, incomNo));
                return;
            }
            if (start)
            {
                // Running from the request on: a second start waits for this one to end.
                _IsIncomLivingRunning = true;
            }
            var rsp = new IncomLivingCheckResponseModel();
            request(new IncomLivingCheckCommandModel { IncomNo = incomNo, Status = (byte)(start ? 1 : 0) }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // A successful start records the handset number. A successful stop clears the
                    // flag and sets LivingCheckInfo.IncomNo to 0.
                    _IsIncomLivingRunning = start;
                    ManagementDataModel.Instance.LivingCheckInfo.IncomNo = start ? incomNo : (byte)0;
                }
                else if (start)
                {
                    // A failed start clears the flag set above. A failed stop leaves the flag as
                    // it was, so the check still counts as running.
                    _IsIncomLivingRunning = false;
                }
                done?.Invoke(result, incomNo);
            });
        }

        private void csLivingCheck(byte csNo, bool start, Action<ResponseResult, byte> done)
        {
            // CS checks follow the same flag rules with a flag of their own, so a handset check
            // and a CS check can run at the same time.
            if (start && _IsCSLivingRunning)
            {
                post(() => done?.Invoke(ResponseResult.Failure, csNo));
                return;
            }
            if (start)
            {
                _IsCSLivingRunning = true;
            }
            var rsp = new CSLivingCheckResponseModel();
            request(new CSLivingCheckCommandModel { CSNo = csNo, Status = (byte)(start ? 1 : 0) }, rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    _IsCSLivingRunning = start;
                    ManagementDataModel.Instance.LivingCheckInfo.CSNo = start ? csNo : (byte)0;
                }
                else if (start)
                {
                    _IsCSLivingRunning = false;
                }
                done?.Invoke(result, csNo);
            });
        }
        #endregion

        #region 初期化
        /// <summary>
        /// 設定初期化; on success the settings are read anew with a Sync.
        /// </summary>
        public void ResetSetting()
        {
            var rsp = new InitializeSettingResponseModel();
            request(new InitializeSettingCommandModel(), rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    // The update is raised before the Sync is requested, and the result event
                    // comes last.
                    notify(UpdateType.ResetSettingResultRsp, null);
                    requestSync();
                }
                ResetSettingResult?.Invoke(result);
            });
        }

        public void FactoryReset()
        {
            var rsp = new FactoryResetResponseModel();
            request(new FactoryResetCommandModel(), rsp, r =>
            {
                var result = toResult(r, rsp.Result);
                if (result == ResponseResult.Success)
                {
                    notify(UpdateType.FactoryResetResultRsp, null);
                    requestSync();
                }
                FactoryResetResult?.Invoke(result);
            });
        }

        private void requestSync()
        {
            // The flag is set before _Wake is signalled, so whatever wakes on it finds the Sync
            // already requested.
            _SyncRequested = true;
            _Wake.Set();
        }
        #endregion
    }
}
