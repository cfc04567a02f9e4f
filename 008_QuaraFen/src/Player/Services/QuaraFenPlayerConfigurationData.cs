/*
 * XML-serialised player settings whose field initialisers supply the defaults, both for a fresh
 * file and for elements missing from an existing one.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using QuaraFen.Player.Contracts;

namespace QuaraFen.Player.Services
{
  [Serializable]
  public class QuaraFenPlayerConfigurationData
  {
    public static QuaraFenPlayerConfigurationData Load(string configFilePath)
    {

      // A missing file and a deserialisation error both return null. That lets the caller tell a
      // usable file apart from none and write a default one in its place.
      if (!File.Exists(configFilePath))
      {
        return null;
      }

      XmlSerializer s = new XmlSerializer(typeof(QuaraFenPlayerConfigurationData));

      try
      {
        using (StreamReader sr = new StreamReader(configFilePath))
        {
          return (QuaraFenPlayerConfigurationData)s.Deserialize(sr);
        }
      }
      catch
      {
      }
     return null;
    }

    /// <summary>
    /// Overwrites the whole file. Any exception, such as a missing directory or denied access, is
    /// swallowed, so the caller gets no signal.
    /// </summary>
    public void Save(string configFilePath)
    {
      XmlSerializer s = new XmlSerializer(typeof(QuaraFenPlayerConfigurationData));

      try
      {
        using (StreamWriter sw = new StreamWriter(configFilePath))
        {
          s.Serialize(sw, this);
        }
      }
      catch
      {
      }
    }

    public double PlayableCompletionPercentage = .95;

    public double MinPlayableCompletionThresholdInSeconds = 1.0;

    public double RestartIntervalInMinutes = 375;

    public bool AllowTimedRestarts = true;

    public bool AllowRestartAfterSyncFail = true;

    /// <summary>
    /// The %CommonDocuments% token is stored as written; nothing here expands it.
    /// </summary>
    public string IdleImagePath = "%CommonDocuments%\\QuaraFen\\QuaraFen.png";

    public POPAILogLevel POPAILogLevel = POPAILogLevel.Basic;

    public bool UseOfflineBroadcasts = false;

    public int RemoteControlFirstPort = 5400;

    public int RemoteControlLastPort = 5410;
  }
}
