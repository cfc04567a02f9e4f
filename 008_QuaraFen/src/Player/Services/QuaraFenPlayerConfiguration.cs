using System;
using QuaraFen.Shared;
using QuaraFen.Player.Contracts;
using Unity;
using System.IO;
using QuaraFen.Player.Services.ModuleDefinitions;

namespace QuaraFen.Player.Services
{
  /// <summary>
  /// Player settings kept in an XML file under CommonApplicationData; any change to that file exits
  /// the application so that it restarts with the new values.
  /// </summary>
  public class QuaraFenPlayerConfiguration : IQuaraFenPlayerConfiguration
  {
    private IUnityContainer container;
    private string configFilePath;
    private FileSystemWatcher fileSystemWatcher;
    private QuaraFenPlayerConfigurationData configProperties = new QuaraFenPlayerConfigurationData();

    public QuaraFenPlayerConfiguration(IUnityContainer container)
    {
      this.container = container;
      configFilePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      var configPath = Path.Combine(configFilePath, "Dralevio", "QuaraFen");
      configFilePath = Path.Combine(configPath, "QuaraFen.config");

      try
      {
          DirectoryEx.CreateSecurityLessDirectory(configPath);
      }
      catch { /*if this fails there is nothing we can do about it. it's probably because the directory already exists  */ }

      // Writes the defaults when the file is missing or cannot be deserialized.
      if(!Load())
      {
        //no config file exsits so lets create it
        Save();
      }

      // The watcher is created after the initial Save, so writing the default file here does not
      // trigger a restart.
      try
      {          
          fileSystemWatcher = new FileSystemWatcher(configPath, "QuaraFen.config");
          fileSystemWatcher.Created += new FileSystemEventHandler(fileSystemWatcher_Changed);
          fileSystemWatcher.Changed += new FileSystemEventHandler(fileSystemWatcher_Changed);
          fileSystemWatcher.EnableRaisingEvents = true;
      }
      catch { /*if this fails there is nothing we can do about it. the quarafen player will need to be restarted for changes to happen. */ }
    }

    /// <summary>
    /// Fires for any create or change of the file, including a Save made by this process after
    /// startup, and may be raised more than once per edit.
    /// </summary>
    void fileSystemWatcher_Changed(object sender, FileSystemEventArgs e)
    {
        ApplicationStartHelper.ExitApplication(container.Resolve<System.Windows.Threading.Dispatcher>(), 1); //this will cause the application to be restarted
    }

    public double PlayableCompletionPercentage
    {
      get { return configProperties.PlayableCompletionPercentage; }
      set { configProperties.PlayableCompletionPercentage = value; }
    }

    public double MinPlayableCompletionThresholdInSeconds
    {
      get { return configProperties.MinPlayableCompletionThresholdInSeconds; }
      set { configProperties.MinPlayableCompletionThresholdInSeconds = value; }
    }

    public double RestartIntervalInMinutes
    {
      get { return configProperties.RestartIntervalInMinutes; }
      set { configProperties.RestartIntervalInMinutes = value; }
    }

    public bool AllowTimedRestarts
    {
      get { return configProperties.AllowTimedRestarts; }
      set { configProperties.AllowTimedRestarts = value; }
    }

    public bool AllowRestartAfterSyncFail
    {
      get { return configProperties.AllowRestartAfterSyncFail; }
      set { configProperties.AllowRestartAfterSyncFail = value; }
    }

    public string IdleImagePath
    {
      get { return configProperties.IdleImagePath; }
      set { configProperties.IdleImagePath = value; }
    }

    public POPAILogLevel POPAILogLevel
    {
      get { return configProperties.POPAILogLevel; }
      set { configProperties.POPAILogLevel = value; }
    }

    /// <summary>
    /// The command-line switch can only force offline broadcasts on; it ignores any value given
    /// with it, and the file setting applies only when the switch is absent.
    /// </summary>
    public bool UseOfflineBroadcasts
    {
        get 
        {
            //the quarafen.config file just says true or false
            //we want to always allow the command line argument to force offline broadcasts on

            if (CommandLine.Arguments.ContainsKey("useofflinebroadcasts"))
            {
                return true;
            }

            return configProperties.UseOfflineBroadcasts;
        }
        set { configProperties.UseOfflineBroadcasts = value; }
    }

    public int RemoteControlFirstPort
    {
      get { return configProperties.RemoteControlFirstPort; }
      set { configProperties.RemoteControlFirstPort = value; }
    }

    public int RemoteControlLastPort
    {
      get { return configProperties.RemoteControlLastPort; }
      set { configProperties.RemoteControlLastPort = value; }
    }

    /// <summary>
    /// Returns false and keeps the current values when the file is missing or unreadable.
    /// </summary>
    public bool Load()
    {
      var loaded = QuaraFenPlayerConfigurationData.Load(configFilePath);
      if(loaded == null)
      {
        return false;
      }
      this.configProperties = loaded;
      return true;
    }

    public void Save()
    {
      configProperties.Save(configFilePath);
    }
  }
}
