/*
 * Keeps system suspend off for this object's lifetime: the constructor calls
 * ExecutionState.DisableSuspend, and Dispose or the finalizer calls EnableSuspend.
 */
using System;

namespace PCAgentForSCV7000
{
    public class SuspendDisabler : IDisposable
    {
        public SuspendDisabler()
        {
            ExecutionState.DisableSuspend();
        }
        
        protected virtual void Dispose(bool disposing)
        {
            ExecutionState.EnableSuspend();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        ~SuspendDisabler()
        {
            Dispose(false);
        }
    }

}
