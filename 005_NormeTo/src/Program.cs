/*
 * Lets only one instance run: a named mutex taken without waiting decides whether the settings
 * form opens, and otherwise an error box is shown.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace NormeTo
{
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main()
    {
      string strMutexName = "SEIKOEPSON.DcAgentForSC-V7000Utility.StartUpMutex";
      Mutex cMutex = new Mutex(false, strMutexName);
      bool mutResult = false;

      // WaitOne(0) returns at once; a mutex abandoned by a process that ended without releasing it
      // counts as acquired.
      try
      {
        // アプリケーションの実行状態を確認。(アプリケーション多重チェック) 
        mutResult = cMutex.WaitOne(0, false);
      }
      catch (AbandonedMutexException)
      {
        // [Mutex取得：アプリの異常終了チェック]
        // アプリが異常終了した場合、（閉じ忘れなど）ミューテックスは解放されない不安定な状態になる。
        // AbandonedMutexExceptionは正常に取得されたロックを解放しようとしなかったスレッドを示します。
        mutResult = true;
      }

      if (mutResult == false)
      {
        // “多重起動防止”メッセージ表示
        MessageBox.Show(
          Properties.Resources.AppAlreadyRunning,
          PROCESS_NAME,
          MessageBoxButtons.OK, MessageBoxIcon.Error);

        // アプリケーションを終了
        return;
      }
      try
      {
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new Form_Main());
      }
      finally
      {
        // ミューテックスを解放(アプリケーション多重チェック) 
        if (mutResult == true)
        {
          cMutex.ReleaseMutex();
        }
        // ReleaseMutex runs only if the mutex was acquired, since releasing an unowned mutex
        // throws; Close always runs.
        cMutex.Close();
      }
    }

    /// <summary>
    /// Also used as the error caption, and by Form_Main to detect the running process.
    /// </summary>
    public readonly static string PROCESS_NAME = "DC Agent for SC-V7000";
  }
}
