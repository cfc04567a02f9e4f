/*
 * Defines serializable configuration records for sensor devices that can trigger a screensaver,
 * plus a container that discovers and tracks them. ScreensaverActivatorsData uses reflection on
 * the assembly holding ComponentData, creates an instance of each type implementing IActivators,
 * and keys those instances by clsid in a default dictionary. The activator property merges missing
 * defaults into whatever dictionary was assigned to it. currentActivator reads or sets which
 * device is enabled. Each device class returns a constant clsid and sets up its own default
 * sequences in its constructor.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Reflection;
using Newtonsoft.Json.Converters;
using System.ServiceModel;

namespace RenmeVan.Data.GarmeVanConfiguration {

    /// <summary>
    /// IBM MotionSensorAnyPlace. Url: http://www-03.ibm.com/systems/mobileflexiblecomputing/anyplace/en_US/
    /// </summary>
    public class IBMMotionSensorAnyPlaceKioskData : ComponentData, IActivators {
        /// <summary>
        /// Returned by clsid, so it is the key this device gets in the activator dictionaries.
        /// </summary>
        public const string Clsid = "4549cfd3-8383-49b3-82f2-cd211ed535d7";

        public IBMMotionSensorAnyPlaceKioskData() {
            name = "IBM MotionSensor AnyPlace Kiosk 4838-5xx, 7xx,9xx";
            logicalname = "";
        }

        [JsonProperty("@name")]
        public override string name { get; set; }

        /// <summary>
        /// The empty setter discards any assigned or deserialized value, so clsid always yields the
        /// constant and the dictionary key stays stable.
        /// </summary>
        public override string clsid {
            get { return Clsid; }
            set { }
        }

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonProperty("logical-name")]
        public string logicalname { get; set; }
    }

    /// <summary>
    /// Larco USB Mat. Url: http://www.larcotech.com/tech_support/page7.html#usb73212
    /// </summary>
    public class LarcoUSBMatData : ComponentData, IActivators {
        public const string Clsid = "f062a0e7-1577-454a-9257-0e05a5b338ac";

        public LarcoUSBMatData() {
            name = "Larco USB mat (USB-Port mat)";
            idletime = 1;
            // Both sequences use Ctrl+Alt+Shift without the Windows key and differ only in the
            // key: F11 for enter and F9 for exit.
            entersequence = new SequenceData() {
                idletime = 75,
                hotkey = new HotkeyData() {
                    vkey = (int)System.Windows.Forms.Keys.F11,
                    alt = true,
                    control = true,
                    shift = true,
                    windows = false
                }
            };
            exitsequence = new SequenceData() {
                idletime = 75,
                hotkey = new HotkeyData() {
                    vkey = (int)System.Windows.Forms.Keys.F9,
                    alt = true,
                    control = true,
                    shift = true,
                    windows = false
                }
            };
        }

        [JsonProperty("@name")]
        public override string name { get; set; }

        /// <summary>
        /// As in the other devices, the setter ignores its value so the key stays the constant.
        /// </summary>
        public override string clsid {
            get { return Clsid; }
            set { }
        }

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonProperty]
        public int idletime { get; set; }

        [JsonProperty("enter-sequence")]
        public SequenceData entersequence { get; set; }

        [JsonProperty("exit-sequence")]
        public SequenceData exitsequence { get; set; }
    }

    /// <summary>
    /// <see cref="TF2000PcProxData"/> and <see cref="LarcoUSBMatData"/> are used for viewing the standard sensor input devices, and/or using
    /// them for a proximity-aware screensaver with most garmevan versions. 
    /// </summary>
    public class ScreensaverActivatorsData {
        private Dictionary<string, ComponentData> _activator;
        /// <summary>
        /// Holds "init" until currentActivator is first read, then holds a clsid or "none".
        /// </summary>
        private string currentClsId;

        public ScreensaverActivatorsData() {
            loadonlyactive = true;
            default_activator = new Dictionary<string, ComponentData>();
            // default_activator must be filled before activator is assigned, because the activator
            // getter compares against it. Dictionary.Add throws if two discovered types report the
            // same clsid.
            List<IActivators> list = LoadDevices();
            foreach (IActivators act in list)
                default_activator.Add(act.clsid, act as ComponentData);

            // Both fields now refer to the same dictionary, so the merge in the getter has nothing
            // to do until a different dictionary is assigned.
            activator = default_activator;
            currentClsId = "init";
        }

        [JsonProperty("@loadonlyactive")]
        public bool loadonlyactive { get; set; }



        /// <summary>
        /// Returns all available devices. 
        /// </summary>
        [JsonConverter(typeof(ActivatorConverter))]
        [JsonProperty]
        public Dictionary<string, ComponentData> activator {
            get {
                // Only a count mismatch triggers the merge. For example, if the assigned
                // dictionary holds 1 of 3 known devices, the other 2 defaults are added to it in
                // place and keep their constructor settings.
                if (_activator.Count != default_activator.Count) {
                    foreach (var item in default_activator) {
                        if (!_activator.ContainsKey(item.Key))
                            _activator.Add(item.Key, item.Value);
                    }
                }
                return _activator;
            }
            set { _activator = value; }
        }

        [JsonIgnore]
        public string currentActivator {
            get {
                // Resolved lazily on the first read. Every entry is scanned and the clsid of the
                // last enabled one in iteration order is kept. If two devices are enabled, the
                // later one wins. If none is enabled, the value becomes "none" and is not
                // rescanned later.
                if (currentClsId == "init") {
                    foreach (var item in activator) {
                        if (item.Value.enabled == true) {
                            currentClsId = item.Value.clsid;
                        }
                    }
                    if (currentClsId == "init") {
                        currentClsId = "none";
                    }
                }
                return currentClsId;
            }
            set {
                // Enables only the entry whose clsid equals the value and disables every other
                // entry. A value that matches no entry, such as "none", disables all devices and
                // is still stored.
                foreach (var item in activator) {
                    if (item.Value.clsid == value) {
                        item.Value.enabled = true;
                    } else {
                        item.Value.enabled = false;
                    }
                }
                currentClsId = value;
            }
        }

        /// <summary>
        /// Caches all known optional sensor devices. Requires 'IActivators' interface implementation.
        /// </summary>
        private Dictionary<string, ComponentData> default_activator { get; set; }

        /// <summary>
        /// Static so the constructor can call it. The order of the returned list follows
        /// Assembly.GetTypes, and that order in turn decides the order in which entries are added
        /// to the dictionary.
        /// </summary>
        public static List<IActivators> LoadDevices() {
            List<IActivators> list = new List<IActivators>();
            Assembly assem = Assembly.GetAssembly(typeof(ComponentData));

            foreach (var item in assem.GetTypes()) {
                // GetInterface looks the interface up by its full name, so only types declaring
                // that interface are instantiated, each through its parameterless constructor.
                if (item.GetInterface(typeof(IActivators).FullName) != null) {
                    IActivators dev = System.Activator.CreateInstance(item) as IActivators;
                    list.Add(dev);
                }
            }
            return list;
        }
    }

    #region serial devices
    public class TF2000PcProxData : ComponentData, IActivators {
        public const string Clsid = "8aeae269-ef28-4315-bca6-acac1ca9c7f5";

        public TF2000PcProxData() {
            name = "TF2000/pcProx (Proximity Sensor)";
            // The enter and exit sequences below use the same Ctrl+Alt+Shift modifiers as the
            // Larco mat, but with End and Down as the keys.
            idletime = 1;
            entersequence = new SequenceData() {
                idletime = 75,
                hotkey = new HotkeyData() {
                    vkey = (int)System.Windows.Forms.Keys.End,
                    alt = true,
                    control = true,
                    shift = true,
                    windows = false
                }
            };
            exitsequence = new SequenceData() {
                idletime = 75,
                hotkey = new HotkeyData() {
                    vkey = (int)System.Windows.Forms.Keys.Down,
                    alt = true,
                    control = true,
                    shift = true,
                    windows = false
                }
            };
            // The sonar settings take their defaults from the SonarData constructor.
            sonar = new SonarData();
        }

        [JsonProperty("@name")]
        public override string name { get; set; }

        public override string clsid {
            get { return Clsid; }
            set { }
        }

        [JsonProperty("@enabled")]
        public override bool enabled { get; set; }

        [JsonProperty]
        public int idletime { get; set; }

        [JsonProperty("enter-sequence")]
        public SequenceData entersequence { get; set; }

        [JsonProperty("exit-sequence")]
        public SequenceData exitsequence { get; set; }

        [JsonProperty]
        public SonarData sonar { get; set; }
    }

    /// <summary>
    /// Pairs an idle time with a hotkey. The constructor default of 75 matches the value the device
    /// constructors set explicitly.
    /// </summary>
    public class SequenceData {
        public SequenceData() {
            idletime = 75;
            hotkey = new HotkeyData();
        }
        [JsonProperty("@idle-time")]
        public int idletime { get; set; }
        [JsonProperty]
        public HotkeyData hotkey { get; set; }
    }

    /// <summary>
    /// Supplies the default minimum distance, maximum distance and ping rate that a new
    /// TF2000PcProxData starts with.
    /// </summary>
    public class SonarData {
        public SonarData() {
            mindistance = 41;
            maxdistance = 92;
            pingrate = 332;
        }
        [JsonProperty("@min-distance")]
        public int mindistance { get; set; }
        [JsonProperty("@max-distance")]
        public int maxdistance { get; set; }
        [JsonProperty("@ping-rate")]
        public int pingrate { get; set; }
    }
    #endregion

}
