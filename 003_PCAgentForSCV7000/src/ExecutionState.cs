/*
 * Keeps the system from sleeping by calling SetThreadExecutionState. DisableSuspend sets a
 * continuous system-required state, and EnableSuspend clears it by passing ES_CONTINUOUS alone.
 * Both go through SetState. SetState ignores a missing kernel32 or entry point, so the same calls
 * can run where that API does not exist.
 */
using System;
using System.Runtime.InteropServices;

namespace PCAgentForSCV7000
{
    /// <summary>
    /// PCのスリープ抑止（SetThreadExecutionState）
    /// </summary>
    static class ExecutionState
    {
        [Flags]
        private enum EXECUTION_STATE : uint
        {
            ES_SYSTEM_REQUIRED = 0x00000001,
            /// <summary>
            /// With this flag set, the state holds until the next call that includes it, rather
            /// than resetting the idle timer only once.
            /// </summary>
            ES_CONTINUOUS = 0x80000000,
        }

        [DllImport("kernel32.dll")]
        private static extern EXECUTION_STATE SetThreadExecutionState(EXECUTION_STATE esFlags);

        /// <summary>
        /// スリープを抑止する
        /// </summary>
        public static void DisableSuspend()
        {
            SetState(EXECUTION_STATE.ES_CONTINUOUS | EXECUTION_STATE.ES_SYSTEM_REQUIRED);
        }

        /// <summary>
        /// スリープ抑止を解除する
        /// </summary>
        public static void EnableSuspend()
        {
            // Passing ES_CONTINUOUS without ES_SYSTEM_REQUIRED drops the requirement set by
            // DisableSuspend.
            SetState(EXECUTION_STATE.ES_CONTINUOUS);
        }

        private static void SetState(EXECUTION_STATE state)
        {
            try
            {
                SetThreadExecutionState(state);
            }
            catch (Exception e) when (e is DllNotFoundException || e is EntryPointNotFoundException)
            {
                // kernel32が無い環境（Windows以外）ではスリープ抑止をしない
            }
        }
    }
}
