/*
 * Wraps Win32 power calls that shut down, restart, sleep or hibernate the machine, keep it awake,
 * schedule wake-ups and switch the password prompt on wake. Shutdown and restart both go through
 * QuitWindows, which first enables the shutdown privilege on the current access token. A wake-up
 * is a waitable timer owned by a background thread; on each signal the thread resets the idle
 * timers and posts the callback to the caller's context. The wake password goes through the
 * per-scheme power setting API when the OS major version is 6 or higher, and through the global
 * power policy flags otherwise. DisableWakeUpPassword returns a cookie that RestoreWakeUpPassword
 * needs on that same path.
 */
using System;
using System.Threading;
using System.Diagnostics;
using System.ComponentModel;
using Dralevio.Common.Threading;
using Dralevio.Common.Security;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Diagnostics
{
    public static class k_ShutdownHelper
    {
        private static void QuitWindows(User32Lib.ExitWindows exitType, bool force)
        {
            if (force)
                exitType |= User32Lib.ExitWindows.Force;

            // ExitWindowsEx fails unless the shutdown privilege is enabled on the caller's token,
            // so it is switched on here. The token is disposed whether the call returns or throws.
            using (k_AccessToken token = k_AccessToken.OpenCurrent(e_TokenAccess.Read | e_TokenAccess.ChangePrivileges))
            {
                token.ChangePrivilege(k_AccessToken.e_Privilege.Shutdown, true);
                // A false return becomes a Win32Exception built from the last Win32 error.
                if (!User32Lib.ExitWindowsEx(exitType,
                    User32Lib.ShutdownReason.MajorApplication |
                    User32Lib.ShutdownReason.MinorMaintenance |
                    User32Lib.ShutdownReason.FlagPlanned))
                        throw new Win32Exception();
            }
        }

        public static void ShutdownWindows(bool force)
        {
            QuitWindows(User32Lib.ExitWindows.ShutDown | User32Lib.ExitWindows.PowerOff, force);
        }

        public static void RestartWindows(bool force)
        {
            QuitWindows(User32Lib.ExitWindows.Reboot, force);
        }

        public static void SuspendWindows(bool force)
        {
            if (!PowrProfLib.SetSuspendState(false, force, false))
                throw new Win32Exception();
        }

        public static void HybernateWindows(bool force)
        {
            // This is the same call as SuspendWindows with the first argument true, which selects
            // hibernation instead of sleep.
            if (!PowrProfLib.SetSuspendState(true, force, false))
                throw new Win32Exception();
        }

        public static void ScheduleWindowsWakeUpTime(DateTime wakeUtcTime)
        {
            // This overload and the next pass no callback and drop the returned timer, so the
            // caller keeps nothing that could stop the wake-ups.
            ScheduleWindowsWakeUpTime(wakeUtcTime, TimeSpan.Zero, null, null);
        }

        public static void ScheduleWindowsWakeUpTime(DateTime wakeUtcTime, TimeSpan period)
        {
            ScheduleWindowsWakeUpTime(wakeUtcTime, period, null, null);
        }

        public static WaitableTimer ScheduleWindowsWakeUpTime(DateTime wakeUtcTime, TimeSpan period, WaitCallback wakeUpCallback, object state)
        {
            AsyncOperation wakeUpOp = null;
            // AsyncOperationManager captures the caller's synchronization context, so the callback
            // later runs there rather than on the timer thread.
            if (wakeUpCallback != null)
                wakeUpOp = AsyncOperationManager.CreateOperation(wakeUpCallback);
            // A zero period means a single wake-up: the timer is created as one-time, and the loop
            // leaves after the first signal.
            bool oneTime = (period.Ticks == 0);

            using (AutoResetEvent startEvent = new AutoResetEvent(false))
            {
                WaitableTimer timer = null;
                Thread thread = new Thread(delegate(object unused)
                {
                    try
                    {
                        using (timer = new WaitableTimer("System.WakeUp:" + wakeUtcTime + ".Period:" + period, oneTime))
                        {
                            // Set only after timer has been assigned, so the caller's wait below
                            // cannot return before the reference exists.
                            startEvent.Set();
                            timer.Start(null, null, wakeUtcTime, period, true);

                            while (timer.WaitOne()) // will throw ObjectDisposedException once the timer is disposed, which ends the loop.
                            {
                                // Each signal resets the system and display idle timers once,
                                // which pushes back the next idle sleep and display-off.
                                ResetSuspendTimers(true, true);
                                if (wakeUpOp != null)
                                    wakeUpOp.Post(
                                        delegate(object s) { wakeUpCallback(s); },
                                        state);
                                if (oneTime)
                                    break;
                            }
                        }
                        // Completed only when the loop exits normally; if an exception is thrown,
                        // the operation is left open and the error is traced. A timer that could
                        // not be created still releases the caller, which then gets null.
                        if (wakeUpOp != null)
                            wakeUpOp.OperationCompleted();
                    }
                    catch (Exception ex)
                    {
                        Trace.TraceError(ex.ToString());
                        if (timer == null)
                            startEvent.Set();
                    }
                });

                // A background thread does not keep the process alive, so a periodic wake-up loop
                // ends with the process.
                thread.IsBackground = true;
                thread.Start();
                // Waits until the thread has assigned timer, or failed to create it (then null
                // is returned); returning earlier would hand back null.
                startEvent.WaitOne(); // wait for WaitableTimer Handle creation.
                return timer;
            }
        }
        public static void DisableSuspendTimers(bool system, bool display)
        {
            // ES_CONTINUOUS keeps these requirements on the calling thread until they are changed
            // again. EnableSuspendTimers clears them and has to run on the same thread, because
            // the execution state is kept per thread.
            Kernel32Lib.EXECUTION_STATE state = Kernel32Lib.EXECUTION_STATE.ES_CONTINUOUS;
            if (system) state |= Kernel32Lib.EXECUTION_STATE.ES_SYSTEM_REQUIRED;
            if (display) state |= Kernel32Lib.EXECUTION_STATE.ES_DISPLAY_REQUIRED;
            Kernel32Lib.SetThreadExecutionState(state);
        }

        public static void EnableSuspendTimers()
        {
            Kernel32Lib.SetThreadExecutionState(Kernel32Lib.EXECUTION_STATE.ES_CONTINUOUS);
        }

        public static void ResetSuspendTimers(bool system, bool display)
        {
            // Without ES_CONTINUOUS the flags only reset the idle timers once, and nothing stays
            // set.
            Kernel32Lib.EXECUTION_STATE state = 0;
            if (system) state |= Kernel32Lib.EXECUTION_STATE.ES_SYSTEM_REQUIRED;
            if (display) state |= Kernel32Lib.EXECUTION_STATE.ES_DISPLAY_REQUIRED;
            Kernel32Lib.SetThreadExecutionState(state);
        }

        private static uint WriteActivePowerSchemeValueIndex(Guid subGroupOfPowerSettingsGuid, Guid powerSettingGuid, uint index)
        {
            uint indexPrev;
            Guid activeGuid;
            // Only the AC value of the active scheme is read and written; the DC value is left as
            // it was.
            int ret = (int)PowrProfLib.PowerGetActiveScheme(IntPtr.Zero, out activeGuid);
            if (ret != 0)
                throw new Win32Exception(ret);
            ret = (int)PowrProfLib.PowerReadACValueIndex(IntPtr.Zero, activeGuid, subGroupOfPowerSettingsGuid, powerSettingGuid, out indexPrev);
            if (ret != 0)
                throw new Win32Exception(ret);

            ret = (int)PowrProfLib.PowerWriteACValueIndex(IntPtr.Zero, activeGuid, subGroupOfPowerSettingsGuid, powerSettingGuid, index);
            if (ret != 0)
                throw new Win32Exception(ret);

            // Reapplying the active scheme makes the newly written value take effect.
            ret = (int)PowrProfLib.PowerSetActiveScheme(IntPtr.Zero, activeGuid);
            if (ret != 0)
                throw new Win32Exception(ret);

            // The prior index is the cookie that RestoreWakeUpPassword writes back.
            return indexPrev;
        }

        private static PowrProfLib.GlobalPowerPolicyFlags WriteActivePowerSchemeUserFlags(PowrProfLib.GlobalPowerPolicyFlags flagsToAdd, PowrProfLib.GlobalPowerPolicyFlags flagsToRemove)
        {
            // With nothing to change, this returns 0 without reading the policy, which is what
            // happens when RestoreWakeUpPassword gets a cookie of 0.
            if (flagsToAdd == 0 && flagsToRemove == 0)
                return 0;

            PowrProfLib.GLOBAL_POWER_POLICY policy;
            if (!PowrProfLib.ReadGlobalPwrPolicy(out policy))
                throw new Win32Exception();
            PowrProfLib.GlobalPowerPolicyFlags ret = policy.user.GlobalFlags;
            policy.user.GlobalFlags |= flagsToAdd;
            // Removal runs after addition, so a flag that appears in both sets ends up cleared.
            policy.user.GlobalFlags &= ~flagsToRemove;
            // Unchanged flags skip the write and still return the prior value.
            if (ret == policy.user.GlobalFlags)
                return ret;

            uint uScheme;
            if (!PowrProfLib.GetActivePwrScheme(out uScheme))
                throw new Win32Exception();
            // The modified global policy is written together with the index of the currently
            // active scheme.
            if (!PowrProfLib.SetActivePwrScheme(uScheme, ref policy, IntPtr.Zero))
                throw new Win32Exception();

            return ret;
        }

        private static bool IsVista
        {
            get
            {
                // Major version 6 and above selects the per-setting power API path in each method
                // below.
                return Environment.OSVersion.Version.Major >= 6;
            }
        }

        public static bool WakeUpPasswordAccessCheck()
        {
            if (IsVista)
            {
                // All three checks must return 0: the AC value index, the scheme and the active
                // scheme. The first nonzero result returns false.
                uint ret = PowrProfLib.PowerSettingAccessCheck(PowrProfLib.POWER_DATA_ACCESSOR.ACCESS_AC_POWER_SETTING_INDEX, PowrProfLib.REQUIRE_PASSWORD_ON_WAKEUP_GUID);
                if (ret != 0) return false;
                ret = PowrProfLib.PowerSettingAccessCheck(PowrProfLib.POWER_DATA_ACCESSOR.ACCESS_SCHEME, PowrProfLib.REQUIRE_PASSWORD_ON_WAKEUP_GUID);
                if (ret != 0) return false;
                ret = PowrProfLib.PowerSettingAccessCheck(PowrProfLib.POWER_DATA_ACCESSOR.ACCESS_ACTIVE_SCHEME, PowrProfLib.REQUIRE_PASSWORD_ON_WAKEUP_GUID);
                if (ret != 0) return false;

                return true;
            }
            else
            {
                return PowrProfLib.CanUserWritePwrScheme();
            }
        }

        public static object DisableWakeUpPassword()
        {
            if (IsVista)
            {
                return WriteActivePowerSchemeValueIndex(PowrProfLib.NO_SUBGROUP_GUID, PowrProfLib.REQUIRE_PASSWORD_ON_WAKEUP_GUID, 0);
            }
            else
            {
                // The cookie keeps only the EnablePasswordAtLogon bit of the prior flags, so it is
                // that flag if the password was on before and 0 otherwise.
                return WriteActivePowerSchemeUserFlags(0, PowrProfLib.GlobalPowerPolicyFlags.EnablePasswordAtLogon) & PowrProfLib.GlobalPowerPolicyFlags.EnablePasswordAtLogon;
            }
        }

        public static void RestoreWakeUpPassword(object passwordCookie)
        {
            if (IsVista)
            {
                // Unboxing needs the exact type that DisableWakeUpPassword returned on this path:
                // uint here and the flags enum below. A cookie from the other path therefore
                // throws InvalidCastException.
                WriteActivePowerSchemeValueIndex(PowrProfLib.NO_SUBGROUP_GUID, PowrProfLib.REQUIRE_PASSWORD_ON_WAKEUP_GUID, (uint)passwordCookie);
            }
            else
            {
                // This only adds the saved bit back, so a cookie of 0 changes nothing and writes
                // nothing.
                WriteActivePowerSchemeUserFlags((PowrProfLib.GlobalPowerPolicyFlags)passwordCookie, 0);
            }
        }

        public static bool IsWakeUpPasswordEnabled
        {
            get
            {
                if (IsVista)
                {
                    Guid activeGuid;
                    int ret = (int)PowrProfLib.PowerGetActiveScheme(IntPtr.Zero, out activeGuid);
                    if (ret != 0)
                        throw new Win32Exception(ret);

                    uint index;
                    ret = (int)PowrProfLib.PowerReadACValueIndex(IntPtr.Zero, activeGuid, PowrProfLib.NO_SUBGROUP_GUID, PowrProfLib.REQUIRE_PASSWORD_ON_WAKEUP_GUID, out index);
                    if (ret != 0)
                        throw new Win32Exception(ret);

                    // Any nonzero AC index counts as enabled.
                    return (index != 0);
                }
                else
                {
                    PowrProfLib.GLOBAL_POWER_POLICY policy;
                    if (!PowrProfLib.ReadGlobalPwrPolicy(out policy))
                        throw new Win32Exception();
                    return ((policy.user.GlobalFlags & PowrProfLib.GlobalPowerPolicyFlags.EnablePasswordAtLogon) != 0);
                }
            }
        }
    }
}
