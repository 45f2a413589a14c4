/*
 * Runs a settings window where the user opens the terms and privacy documents, ticks the agree
 * box, enters an agent key and switches data collection on or off, keeping all settings in an
 * encrypted config file through ConfigManager. On load it makes sure the config exists, sets the
 * controls from the stored communication and gateway statuses, and refills the key box from a
 * saved copy. Apply either updates only the job-name flag or parses the key, stores the server
 * credentials, checks the server with an echo request and enables both statuses. Every control
 * change goes through SetControl, which a shared guard flag shields from its own CheckedChanged
 * events.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.IO;

using Configuration;
using Gateway.Log;

namespace NormeTo
{
  public partial class Form_Main : Form
  {
    //-- Constructor --
    public Form_Main()
    {
      // Both read flags start false, so the agree box stays disabled until both document buttons
      // have been clicked (see the AGREE branch of SetControl).
      InitializeComponent();
      _userTermsRead = false;
      _userProvacyRead = false;
    }

    //*** Form Control ***
    private void Form_Main_Load(object sender, EventArgs e)
    {
      // Resource strings replace the designer texts, and the version label is filled in.
      UpdateControlText();

      string configFilePath = Common.Path.GetConfigFile();

      using (ConfigManager config = ConfigManager.GetInstance())
      {
        // Make setting file and copy internal file
        if (!MakeSettingDirAndFile(config, configFilePath))
        {
          // A missing base config, or a config that cannot be read, leads here; the user is told
          // to reinstall. The return stops the rest of Load, because Application.Exit does not end
          // the current method.
          MessageBox.Show(
            Properties.Resources.ReInstall,
            Properties.Resources.Error,
            MessageBoxButtons.OK, MessageBoxIcon.Error
          );
          Application.Exit();
          return;
        }

        // If service has already been started, disable controls
        if ((config.AppConfig.Common.CommunicationStatus != FunctionStatus.STATUS_DISABLE) && 
            (config.AppConfig.Common.GatewayStatus != FunctionStatus.STATUS_DISABLE))
        {
          // Collection counts as active only when neither status is disabled; the stored
          // JobNameSend value is then shown and the key box becomes read-only.
          SetControl(ControlState.ENABLE, config.AppConfig.Common.JobNameSend);
          // This flag picks Apply's branch and decides whether unticking the agree box needs a
          // teardown.
          _alreadyStartCollectData = true;
        }
        else
        {
          SetControl(ControlState.DISABLE);
          _alreadyStartCollectData = false;
        }

        //override setting
        try
        {
          // A key saved by an earlier Apply is shown again, read as UTF-8 without a BOM to match
          // how it was written; any read failure leaves the box empty.
          if (File.Exists(Common.Path.GetAgentKeySaveFile()))
          {
            Encoding enc = new UTF8Encoding(false);
            textBox_AgentKey.Text = File.ReadAllText(Common.Path.GetAgentKeySaveFile(), enc);
          }
        }
        catch (Exception)
        {
        }
      }
    }

    private void checkBox_SendInfoAgree_CheckedChanged(object sender, EventArgs e)
    {
      // True only while SetControl is changing Checked itself, so programmatic updates never run
      // this handler's logic.
      if (_controlEventGuard == true)
      {
        return;
      }

      // Checked "Agree" checkBox
      if (checkBox_SendInfoAgree.Checked == true)
      {
        // AGREE enables Apply and the key box only when both documents have been opened.
        SetControl(ControlState.AGREE);
        checkBox_JobSendAgree.Enabled = true;
      }
      // Unchecked "Agree" checkBox
      else
      {
        // Never done "設定ボタン"
        if (_alreadyStartCollectData == false)
        {
          // Before activation, unticking only disables Apply and the job checkbox; nothing on disk
          // changes.
          SetControl(ControlState.DISAGREE);
          return;
        }

        // Show confirmation dialog
        // Is your UVFC working?
        if (CheckProccessStart(Program.PROCESS_NAME))
        {
          // The teardown is refused while the process named Program.PROCESS_NAME is running;
          // CANCEL_SEND ticks the agree box again under the guard, so this handler is not
          // re-entered.
          MessageBox.Show(
            Properties.Resources.StopUVFC,
            Properties.Resources.Error,
            MessageBoxButtons.OK, MessageBoxIcon.Error
          );
          SetControl(ControlState.CANCEL_SEND, checkBox_JobSendAgree.Checked);
          return;
        }
        // Is your UVFC not working?
        if (MessageBox.Show(
              Properties.Resources.StopAgentDataCollection,
              Properties.Resources.Warning,
              MessageBoxButtons.OKCancel, MessageBoxIcon.Warning
            ) == DialogResult.OK)
        {
          // Read setting file
          using (ConfigManager config = ConfigManager.GetInstance())
          {
            // On failure ReadConfigFile has already shown an error dialog, so this only returns.
            if (!ReadConfigFile(config))
            {
              return;
            }

            // Disable all function
            config.AppConfig.Common.CommunicationStatus = FunctionStatus.STATUS_DISABLE;
            // Both statuses are set to disabled, which is what Load checks, so the next launch
            // opens in the DISABLE state.
            config.AppConfig.Common.GatewayStatus = FunctionStatus.STATUS_DISABLE;
            // Save Setting file
            config.WriteCryptedConfigFile(Common.Path.GetConfigFile());
          }

          // Delete startup file and key files
          try
          {
            // All deletes share one try block, so an exception on one skips the deletes after it;
            // the UI is reset either way.
            if (File.Exists(Common.Path.GetStartupBatFile()))
            {
              File.Delete(Common.Path.GetStartupBatFile());
            }

            File.Delete(Common.Path.GetConfigDirectory() + "\\" + Common.Path.PRIVATE_KEY_FILE_NAME);
            File.Delete(Common.Path.GetConfigDirectory() + "\\" + Common.Path.CERTIFICATION_FILE_NAME);
          }
          catch (Exception)
          {
            // NOP.
          }

          // for Recall setting UI screen
          SetControl(ControlState.DISABLE, false);
          // Cleared so that the next Apply parses the agent key again.
          _alreadyStartCollectData = false;
        }
        // Press "Cancel"
        else
        {
          // Cancel leaves the settings as they were and only ticks the agree box again.
          SetControl(ControlState.CANCEL_SEND);
        }
      }
    }

    private void button_TermsOfService_Click(object sender, EventArgs e)
    {
      try
      {
        // The document counts as read even when no program can open the link, because the
        // Win32Exception is caught before the flag is set.
        Process.Start(@"https://license.example/terms");
      }
      catch (Win32Exception)
      {
        // NOP. (no program to open the link)
      }
      _userTermsRead = true;
      // Checks again whether both documents are read, which may enable the agree box.
      SetControl(ControlState.AGREE);
    }

    private void button_PrivacyPolicy_Click(object sender, EventArgs e)
    {
      try
      {
        Process.Start("https://license.example/privacy");
      }
      catch (Win32Exception)
      {
        // NOP. (no program to open the link)
      }
      // Same pattern as the terms button: the read flag is set and the agree state re-checked.
      _userProvacyRead = true;
      SetControl(ControlState.AGREE);
    }

    private void button_Save_Click(object sender, EventArgs e)
    {
      // Show check dialog
      if (checkBox_SendInfoAgree.Checked == false)
        return;

      // Answering No leaves every setting unchanged.
      if (MessageBox.Show(
        Properties.Resources.SaveConfirmation,
        Properties.Resources.Information,
        MessageBoxButtons.YesNo, MessageBoxIcon.Information) == DialogResult.No)
      {
        return;
      }

      // Get param from control
      bool documentSend;
      // The job-name flag is the only value taken from the controls at this point.
      GetSetting(out documentSend);

      // Start collect data
      if (_alreadyStartCollectData == true)
      {
        // Is your UVFC working?
        if (CheckProccessStart(Program.PROCESS_NAME))
        {
          // While that process runs, the saved job flag may not be changed.
          MessageBox.Show(
            Properties.Resources.StopUVFC,
            Properties.Resources.Error,
            MessageBoxButtons.OK, MessageBoxIcon.Error
          );
          return;
        }

        // Read setting file
        using (ConfigManager config = ConfigManager.GetInstance())
        {
          if (!ReadConfigFile(config))
          {
            return;
          }

          // Set send document name
          config.AppConfig.Common.JobNameSend = documentSend;
          // Save Setting file
          config.WriteCryptedConfigFile(Common.Path.GetConfigFile());
        }

        MessageBox.Show(
          Properties.Resources.SuccessSetting,
          Properties.Resources.Information,
          MessageBoxButtons.OK, MessageBoxIcon.Information
        );
      }
      // need analyze AgentKey
      else
      {
        // Analyze Agent Key
        AgentKeyAnalyzer analyzer = new AgentKeyAnalyzer();
        KeyInfo keyInfo;
        string agentKey = textBox_AgentKey.Text;
        // Any result other than SUCCESS means the key is invalid; the text is kept so the user can
        // correct it.
        if (analyzer.AnalyzeKey(agentKey, out keyInfo) != AgentKeyAnalyzer.SUCCESS)
        {
          //テキストボックスはクリアしない
          MessageBox.Show(
            Properties.Resources.AgenyKeyIsInvalid,
            Properties.Resources.Error,
            MessageBoxButtons.OK, MessageBoxIcon.Error
          );
          return;
        }

        // Read setting file
        CommunicationConfig commConfig = null;
        using (ConfigManager config = ConfigManager.GetInstance())
        {
          if (!ReadConfigFile(config))
          {
            return;
          }

          // NUL characters are removed from the server URL before it is stored, e.g. "abc\0\0"
          // becomes "abc".
          config.AppConfig.Communication.Domain = keyInfo.ServerURL.Replace("\0", "");
          config.AppConfig.JsonHeader.CustomerId = keyInfo.CustomerID;
          // The customer ID fills both CustomerId and UserCode.
          config.AppConfig.JsonHeader.UserCode = keyInfo.CustomerID;
          config.AppConfig.Communication.AuthServiceID = keyInfo.AuthenticationServerID;
          config.AppConfig.Communication.AuthServicePassword = keyInfo.AuthenticationServerPassword;
          // Set send document name
          config.AppConfig.Common.JobNameSend = documentSend;
          config.AppConfig.JsonHeader.CloudPlatform = 0;
          // This section is kept for the echo call after the using block. The credentials are
          // written before the echo, so if the echo fails they stay saved while both statuses keep
          // their old values.
          commConfig = config.AppConfig.Communication;
          // Save Setting file
          config.WriteCryptedConfigFile(Common.Path.GetConfigFile());
        }

        // Stays -1 when no HTTP response arrived, and the error message then shows -1.
        int statusCode = -1;
        if (SendEcho(commConfig, out statusCode) != true)
        {
          // The "<ID>" marker in the resource text is replaced by the status code.
          MessageBox.Show(
            Properties.Resources.SendEchoError.Replace(REPLACE_MARKDER_ECHO_ERROR, statusCode.ToString()),
            Properties.Resources.Error,
            MessageBoxButtons.OK, MessageBoxIcon.Error
          );
          return;
        }

        string ProcessName = "";

        // The config is read from disk again before both statuses are enabled.
        using (ConfigManager config = ConfigManager.GetInstance())
        {
          if (!ReadConfigFile(config))
          {
            return;
          }

          config.AppConfig.Common.CommunicationStatus = FunctionStatus.STATUS_ENABLE;
          config.AppConfig.Common.GatewayStatus = FunctionStatus.STATUS_ENABLE;
          config.WriteCryptedConfigFile(Common.Path.GetConfigFile());

          // The gateway process name comes from the config and is used below for the restart
          // notice.
          ProcessName = config.AppConfig.Common.GatewayProcessName;
        }
                
        // Bat file deploy
        if (File.Exists(Common.Path.GetStartupBatFile()) == false)
        {
          // Written only when missing: it holds the app's full path in quotes so spaces in the
          // path are kept, UTF-8 without BOM.
          StreamWriter sw = new StreamWriter(Common.Path.GetStartupBatFile(), false, new UTF8Encoding(false));

          // Write App path
          sw.Write("\"" + Common.Path.GetAppDirectory() + "\\" + APP_FILE_NAME + "\"");

          // Close
          sw.Close();
        }

        //Backup Agent Key
        try
        {
          // Saved in the same encoding that Load reads; a failure is ignored because the settings
          // are already stored.
          Encoding enc = new UTF8Encoding(false);
          File.WriteAllText(Common.Path.GetAgentKeySaveFile(), agentKey, enc);
        }
        catch (Exception)
        {
          //NOP
        }

        // Show message UVFC restart request
        if (CheckProccessStart(ProcessName) == true)
        {
          // A running gateway process has to be restarted to use the new settings, so a warning is
          // shown instead of the plain success message.
          MessageBox.Show(
            Properties.Resources.SuccessSetting + Environment.NewLine + Properties.Resources.RebootUVFC,
            Properties.Resources.Warning,
            MessageBoxButtons.OK, MessageBoxIcon.Warning
          );
        }
        else
        {
          MessageBox.Show(
            Properties.Resources.SuccessSetting,
            Properties.Resources.Information,
            MessageBoxButtons.OK, MessageBoxIcon.Information
          );
        }

        // Reflect setting into control
        SetControl(ControlState.ENABLE);
        // From now on Apply only updates the job flag, and unticking the agree box runs the
        // teardown.
        _alreadyStartCollectData = true;
      }
    }


    //*** Private Method ***
    // Text content set to exe configuration file
    private void UpdateControlText()
    {
      // Create Function
      label_Top.Text = Properties.Resources.ServiceUsageTop;
      label_ServiceLisence.Text = Properties.Resources.ServiceUsageUserCheck;
      label_AgentTop.Text = Properties.Resources.AgentKeyTop;
      checkBox_SendInfoAgree.Text = Properties.Resources.DataTransmissionPermissionCheck;
      checkBox_JobSendAgree.Text = Properties.Resources.JobNameSendPermissionCheck;

      button_TermsOfService.Text = Properties.Resources.TermsOfService;
      button_PrivacyPolicy.Text = Properties.Resources.PrivacyPolicy;
      button_Save.Text = Properties.Resources.Apply;

      // Get Version
      object[] attr = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyFileVersionAttribute), false);
      label_AppVersion.Text = @"Ver." + ((AssemblyFileVersionAttribute)attr[0]).Version;
    }

    /// <summary>
    /// Maps a ControlState to the checked, enabled and read-only settings of the controls. jobSend
    /// is read only by ENABLE, where null keeps the job checkbox as it is.
    /// </summary>
    private void SetControl(ControlState setState, bool? jobSend = null)
    {
      if (_controlEventGuard == true)
      {
        return;
      }

      // Setting Checked below raises CheckedChanged, and the handler returns at once while this
      // guard is set.
      _controlEventGuard = true;

      // Make UI
      if (setState == ControlState.DISABLE)
      {
        // Both checkboxes are cleared and disabled; only AGREE enables the agree box again, after
        // both documents are read.
        checkBox_SendInfoAgree.Checked = false;
        checkBox_SendInfoAgree.Enabled = false;
        checkBox_JobSendAgree.Checked = false;
        checkBox_JobSendAgree.Enabled = false;
        textBox_AgentKey.ReadOnly = false;
        button_Save.Enabled = false;
      }
      else if (setState == ControlState.DISAGREE)
      {
        // The agree box stays enabled so the user can tick it again.
        checkBox_JobSendAgree.Enabled = false;
        textBox_AgentKey.ReadOnly = false;
        button_Save.Enabled = false;
      }
      // When setting is done or calling，reflect setting value into control
      else if (setState == ControlState.ENABLE)
      {
        checkBox_SendInfoAgree.Checked = true;
        checkBox_JobSendAgree.Enabled = true;
        if (jobSend != null)
        {
          checkBox_JobSendAgree.Checked = (bool)jobSend;
        }
        // The active key cannot be edited; Apply then only saves the job flag.
        textBox_AgentKey.ReadOnly = true;
        button_Save.Enabled = true;
      }
      else if (setState == ControlState.AGREE)
      {
        // E.g. after both documents are opened, the first AGREE only enables the checkbox; ticking
        // it calls AGREE again, and this branch then enables Apply.
        if ((_userProvacyRead == true) && (_userTermsRead == true) && (checkBox_SendInfoAgree.Checked == true))
        {
          textBox_AgentKey.ReadOnly = false;
          button_Save.Enabled = true;
        }
        else
        {
          if ((_userProvacyRead == true) && (_userTermsRead == true))
          {
            checkBox_SendInfoAgree.Enabled = true;
          }
        }
      }
      // No operation, status is revert
      else if (setState == ControlState.CANCEL_SEND)
      {
        // Restores the ticked state after the user declines or a teardown is refused.
        checkBox_SendInfoAgree.Checked = true;
      }

      // The guard is released so that user clicks reach the handler again.
      _controlEventGuard = false;
    }

    // Make Setting dir and setting file
    private bool MakeSettingDirAndFile(ConfigManager configManager, string configFilePath)
    {
      // Check Setting file
      if (File.Exists(configFilePath) == false)
      {
        // Copy config file
        if (File.Exists(Common.Path.GetBaseConfigFilePath()) == false)
        {
          // There is no user config and no base file to copy, so Load shows the reinstall message.
          return false;
        }

        // Make Folder
        Directory.CreateDirectory(Common.Path.GetConfigDirectory());

        // The base file is copied only when no user config exists, so an existing config is never
        // overwritten.
        File.Copy(Common.Path.GetBaseConfigFilePath(), Common.Path.GetConfigFile());
      }

      // Load settig file
      if (configManager.ReadCryptedConfigFile(configFilePath, false) != ConfigManager.SUCCESS)
      {
        return false;
      }

      return true;
    }

    // Read setting file
    private bool ReadConfigFile(ConfigManager configManager)
    {
      string configFilePath = Common.Path.GetConfigFile();

      // Load settig file
      if (configManager.ReadCryptedConfigFile(configFilePath, false) != ConfigManager.SUCCESS)
      {
        // A fixed error text is shown here, not a resource string.
        MessageBox.Show(
          "Internal Error: 0x0000",
          Properties.Resources.Error,
          MessageBoxButtons.OK, MessageBoxIcon.Error
        );
        return false;
      }

      return true;
    }

    private void GetSetting(out bool documentSend)
    {
      documentSend = checkBox_JobSendAgree.Checked;
    }

    private bool SendEcho(CommunicationConfig commConfig, out int statusCodeNum)
    {
      // Tries at most CommRetry times. Only 408 and 5xx responses are retried, and any other
      // response, or no response at all, stops the loop. E.g. with CommRetry 3 and three 503
      // replies, it returns false with 503. With CommRetry 0 it returns false with -1.
      bool bSendOk = false;
      statusCodeNum = -1;

      // Make Comm instance
      Communication comm = new Communication(commConfig);

      // Send request for echo
      for (int retry = 0; retry < commConfig.CommRetry; ++retry)
      {
        // Set POST contents data
        string strResp = null;

        // Send request for echo
        HttpWebResponse httpResp;
        LogManager.OutputLogI(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
          , "<COMM-ECHO> Send Start"
          , LogLevel.LOG_TRACE);
        int commResult = comm.SendEcho(out strResp, out httpResp);
        LogManager.OutputLogI(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name
          , "<COMM-ECHO> Send end"
          , LogLevel.LOG_TRACE);

        // Comminucation failure
        if (commResult != Communication.SUCCESS)
        {
          // A null response means no HTTP reply was received, so there is no status to judge and
          // no retry.
          if (httpResp != null)
          {
            LogManager.OutputLogE(
              GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
              "<COMM> Error Send -> Code: " + httpResp.StatusCode + ", Description: " + httpResp.StatusDescription, 
              LogLevel.LOG_TRACE);
            // Request timeout judgment
            statusCodeNum = (int)httpResp.StatusCode;
            // The status is recorded before deciding, so the last code seen is the one shown to
            // the user.
            if (statusCodeNum == (int)HttpStatusCode.RequestTimeout)
            {
              // Request again
              continue;
            }
            // 50x judgment
            else if ((statusCodeNum >= 500) && (statusCodeNum < 600))
            {
              //不可中リトライ対応
              continue;
            }
            else
            {
              // Other HTTP errors, e.g. 401, are not retried.
              break;
            }
          }
          else
          {
            LogManager.OutputLogE(
              GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name,
              "<COMM> Error Send -> (null)", 
              LogLevel.LOG_TRACE);
            break;
          }
        }

        // Comminucation sucsess
        bSendOk = true;
        // Only a SUCCESS result reaches this point; the response body is logged.
        LogManager.OutputLogI(GetType().FullName + "." + MethodInfo.GetCurrentMethod().Name, "<COMM> Send Success, Response: " + strResp, LogLevel.LOG_TRACE);
        break;
      }

      // Return
      if (bSendOk != true)
      {
        return false;
      }
      return true;
    }

    // check process start
    private bool CheckProccessStart(string targetProcessName)
    {
      // A match needs both the process name and the main module's CompanyName equal to
      // Common.Path.MANUFACTURER. A process whose module information cannot be read throws, and it
      // is skipped.
      Process[] processes = Process.GetProcesses();
      foreach (Process process in processes)
      {
        // Check specified name process start?
        try
        {
          if (process.ProcessName == targetProcessName)
          {
            if (FileVersionInfo.GetVersionInfo(process.MainModule.FileName).CompanyName == Common.Path.MANUFACTURER)
            {
              return true;
            }
          }
        }
        catch (Exception)
        {
          //NOP;
        }
      }
      return false;
    }

    //*** Private Field ***
    private static readonly string APP_FILE_NAME = "DC Agent for SC-V7000.exe";
    /// <summary>
    /// Marker in the SendEchoError text that is replaced by the HTTP status code.
    /// </summary>
    private static readonly string REPLACE_MARKDER_ECHO_ERROR = "<ID>";
    /// <summary>
    /// These fields are static, so they are shared by every Form_Main instance; the constructor
    /// resets the two read flags.
    /// </summary>
    private static bool _controlEventGuard = false;
    /// <summary>
    /// Set by Load from the stored statuses, set to true by a successful Apply, cleared by a
    /// teardown.
    /// </summary>
    private static bool _alreadyStartCollectData = false;
    /// <summary>
    /// Set by the terms button; the AGREE checks in SetControl read this flag together with the
    /// privacy flag.
    /// </summary>
    private static bool _userTermsRead = false;
    private static bool _userProvacyRead = false;
  }
}
