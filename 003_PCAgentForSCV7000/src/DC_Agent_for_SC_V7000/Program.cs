/*
 * Runs the agent as a console program limited to one instance per machine. A named mutex in the
 * Global namespace detects an instance already running in any session. If this process created the
 * mutex, the agent is started, runs until input is read from the console, and is then stopped.
 */
using System;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Threading;

using PCAgentForSCV7000;

namespace DC_Agent_for_SC_V7000
{
    /// <summary>
    /// DGウィンドウサービスを実行するクラスです.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // 名前付きMutexを作成するためのセキュリティ設定を作成
            string SharedMutexName = @"Global\" + "WELNEZO_DcAgentforSCV7000";
            // Granting full control to the Everyone SID lets processes running under other
            // accounts open the same mutex rather than fail with an access error.
            MutexAccessRule mutexAccessRule = new MutexAccessRule(new SecurityIdentifier(WellKnownSidType.WorldSid, null), MutexRights.FullControl, AccessControlType.Allow);
            MutexSecurity mutexSecurity = new MutexSecurity();
            mutexSecurity.AddAccessRule(mutexAccessRule);

            // 名前付きMutexの作成（存在しなければ）
            bool bSharedMuteX;
            // 引数の名前付きMutexを持つMutexが既に存在するか確認する.存在していたら戻り値がbool.FalseになるのでErrorExitする。
            Mutex mtxSharedMutex = new Mutex(false, SharedMutexName, out bSharedMuteX, mutexSecurity);
            // createdNew is false when another process has already created a mutex of this name,
            // so this process exits without starting the agent.
            if (bSharedMuteX == false)
            {
                mtxSharedMutex.Close();
                return;
            }

            // エージェントインスタンスを生成.
            PCAgentForSCV7000.PCAgentForSCV7000 client = new PCAgentForSCV7000.PCAgentForSCV7000(args);

            try
            {
                // WaitOneのタイムアウトを0にすると待ち時間なく即判定が返ってくる.
                if (mtxSharedMutex.WaitOne(0, false))
                {
                    // サーバー起動.
                    client.OnStart(args);

                    // wait ENTER
                    Console.WriteLine("DC Agent for SC-V7000. WAIT ENTER> ");
                    // Console.Read blocks until input is available, so pressing Enter ends the
                    // wait and leads to OnStop.
                    Console.Read();

                    // サーバー停止.
                    client.OnStop();

                    // 共有Mutex開放
                    mtxSharedMutex.ReleaseMutex();
                }

            }
            finally
            {
                // Close runs even if OnStart or OnStop throws, and it releases this process's
                // handle to the mutex.
                mtxSharedMutex.Close();
            }
        }
    }
}
