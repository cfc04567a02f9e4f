/*
 * Keeps a registry of component entries and of named sets that list components and other sets with
 * ordered Add and Remove steps, filled from XML configuration or by calls. ActivateSet expands a
 * set into a flat component list, then tears down active components that are not in it and
 * creates, initializes and activates those that are. Single components can also be activated,
 * deactivated or deleted directly. The active list is guarded by a lock on the list itself; the
 * two maps are read and written without one. The Components section must be loaded before sets
 * that name them, because set loading looks ids up in the component map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Dralevio.Common.Components
{
    /// <summary>
    /// Set expansion is recomputed on every call, so later edits to a set affect the next
    /// ActivateSet but not components already running.
    /// </summary>
    public class k_ComponentLoader: IComponentLoader
    {
        /// <summary>
        /// Event name passed to the event broker after ActivateSet finishes with no collected
        /// exceptions.
        /// </summary>
        public const string ActivateSetEventName = "ActivateSet";

        #region Nested Type(s) & Enumeration(s)

        /// <summary>
        /// Initialized and Marked are independent bits, so an entry can carry both; Marked is only
        /// a scratch flag used while ActivateSet computes its differences.
        /// </summary>
        [Flags]
        enum e_EntryState: byte
        {
            Null = 0,
            Initialized = 1,
            Marked = 2,
        }

        /// <summary>
        /// Verb of a set step; steps are applied in list order, so a later Remove undoes an earlier
        /// Add of the same component and vice versa.
        /// </summary>
        enum e_SetVerb: byte
        {
            Add,
            Remove,
        }

        #endregion

        /// <summary>
        /// Passed to every component's Initialize; when it is null, ComponentEntry.Initialize
        /// throws, so no component can be initialized until it is set.
        /// </summary>
        private IServiceLocator mk_SvLocator;
        /// <summary>
        /// May be null, in which case no ActivateSet event is raised.
        /// </summary>
        private IEventBroker mk_EventBroker;
        private readonly Dictionary<string, k_ComponentEntry> mk_ComponentMap;
        private readonly Dictionary<string, k_ComponentSetEntry> mk_SetMap;
        /// <summary>
        /// Entries currently initialized by this loader, in the order they were added; every read
        /// and write here takes a lock on this list.
        /// </summary>
        private List<k_ComponentEntry> mk_ActiveSet;
        /// <summary>
        /// Holds the null set id after construction or reload, the undefined id while ActivateSet
        /// is switching, and the requested id once initialization is done.
        /// </summary>
        private string ms_ActiveSetId;
        
        #region Static Method(s)

        /// <summary>
        /// String.Replace changes every ".config" in the path, so "App.exe.config" becomes
        /// "App.exe.loader.config".
        /// </summary>
        public static string GetDefaultConfigurationFilePath()
        {
            return AppDomain.CurrentDomain.SetupInformation.ConfigurationFile.Replace(".config", ".loader.config");
        }

        /// <summary>
        /// Resource values are either streams or objects whose ToString is the XML text.
        /// </summary>
        private static TextReader CreateTextReaderFromValue(object ak_Value)
        {
            Stream lk_Stream = ak_Value as Stream;
            if (lk_Stream != null)
            {
                // The false argument turns off byte-order-mark detection, so the stream is always
                // read as UTF-8; disposing the reader also disposes the stream.
                return new StreamReader(lk_Stream, Encoding.UTF8, false);
            }
            
            return new StringReader(ak_Value.ToString());
        }

        #endregion
        
        #region Constructor(s)
        
        public k_ComponentLoader(): this(null, null)
        {
        }
        
        /// <summary>
        /// The built-in null set is registered at once, so ActiveSetId always names a set that
        /// exists when the loader is new.
        /// </summary>
        public k_ComponentLoader(IEventBroker ak_EventBroker, IServiceLocator ak_SvLocator)
        {
            mk_SvLocator = ak_SvLocator;
            mk_EventBroker = ak_EventBroker;
            mk_ComponentMap = new Dictionary<string, k_ComponentEntry>();
            mk_SetMap = new Dictionary<string, k_ComponentSetEntry>();
            mk_ActiveSet = new List<k_ComponentEntry>();
            AddSet("WellKnownSet::Null");
            ms_ActiveSetId = "WellKnownSet::Null";
        }
        
        #endregion

        #region Support Method(s)

        /// <summary>
        /// Does nothing for an entry whose component was never created; otherwise calls the
        /// component's Deactivate, drops it from the active list, then disposes it so a later
        /// activation builds a fresh instance.
        /// </summary>
        private void DeactivateComponent(k_ComponentEntry ak_ComponentEntry)
        {
            if (!ak_ComponentEntry.IsLoaded)
            {
                return;
            }
            
            ak_ComponentEntry.Deactivate();
            lock (mk_ActiveSet)
            {
                mk_ActiveSet.Remove(ak_ComponentEntry);
            }
            ak_ComponentEntry.Uninitialize();
        }

        /// <summary>
        /// Shared by all add and exclude methods: each id that is already a child of the set just
        /// has its verb replaced in place, and only ids that are not yet children are looked up and
        /// appended.
        /// </summary>
        private void AddSetEntries(string as_SetId, string[] ak_ComponentIds, string[] ak_SetIds, e_SetVerb ae_Verb)
        {
            k_ComponentSetEntry lk_Entry;

            if (!mk_SetMap.TryGetValue(as_SetId, out lk_Entry))
            {
                throw new ArgumentException("Unknown set id [" + as_SetId + "] specified", "as_SetId");
            }

            if (ak_ComponentIds != null && ak_ComponentIds.Length != 0)
            {
                foreach (string ls_ComponentId in ak_ComponentIds)
                {
                    // Searching a child entry first since we're going to overide existing entries
                    // (no exception will be thrown)
                    if (!lk_Entry.TrySetChildEntry(ls_ComponentId, ae_Verb))
                    {
                        // An id that is neither a child nor a known component throws, and ids
                        // handled before it in the same call keep their changes.
                        k_ComponentEntry lk_ComponentEntry;
                        // Search for component and if it's not found, throw an exception
                        if (!mk_ComponentMap.TryGetValue(ls_ComponentId, out lk_ComponentEntry))
                        {
                            throw new ArgumentException("Unknown component id [" + ls_ComponentId + "] specified", "ak_ComponentIds");
                        }
                        lk_Entry.AddChildEntry(lk_ComponentEntry, ae_Verb);
                    }
                }
            }

            if (ak_SetIds != null && ak_SetIds.Length != 0)
            {
                foreach (string ls_SubsetId in ak_SetIds)
                {
                    // Searching a child entry first since we're going to overide existing entries
                    // (no exception will be thrown)
                    if (!lk_Entry.TrySetChildEntry(ls_SubsetId, ae_Verb))
                    {
                        k_ComponentSetEntry lk_SetEntry;
                        // Search for set and if it's not found, throw an exception
                        if (!mk_SetMap.TryGetValue(ls_SubsetId, out lk_SetEntry))
                        {
                            throw new ArgumentException("Unknown subset id [" + ls_SubsetId + "] specified", "ak_SetIds");
                        }
                        // Component ids are processed before set ids, so in a single call the
                        // appended set steps come after the component steps.
                        lk_Entry.AddChildEntry(lk_SetEntry, ae_Verb);
                    }
                }
            }
        }

        /// <summary>
        /// Removes every reference to the entry from each set, so deleting it cannot leave dangling
        /// children behind.
        /// </summary>
        private void RemoveEntryFromAllSets(ISetEntry ak_Entry)
        {
            foreach (KeyValuePair<string, k_ComponentSetEntry> kvp_Entry in mk_SetMap)
            {
                kvp_Entry.Value.RemoveChildEntry(ak_Entry);
            }
        }

        /// <summary>
        /// Replaces the component map but does not deactivate components that are running; those
        /// entries stay in the active list.
        /// </summary>
        private void LoadComponents(XmlElement ak_Element)
        {
            mk_ComponentMap.Clear();

            foreach (XmlNode lk_Node in ak_Element.ChildNodes)
            {
                XmlElement lk_ChildElement = lk_Node as XmlElement;
                if (lk_ChildElement == null || lk_ChildElement.LocalName != "Component")
                {
                    continue;
                }

                // The first child whose local name is Arguments is kept as raw XML and only turned
                // into a typed object when the component is initialized.
                XmlElement lk_ArgumentsElement = null;
                foreach (XmlNode lk_ArgumentsNode in lk_ChildElement.ChildNodes)
                {
                    if (lk_ArgumentsNode.LocalName == "Arguments")
                    {
                        lk_ArgumentsElement = (XmlElement) lk_ArgumentsNode;
						break;
					}
                }

                // A missing Id or Type attribute yields an empty string, which the entry
                // constructor rejects with ArgumentNullException.
                string ls_Id = lk_ChildElement.GetAttribute("Id");
                k_ComponentEntry lk_ComponentEntry = new k_ComponentEntry(
                                                        ls_Id,
                                                        lk_ChildElement.GetAttribute("Type"),
                                                        lk_ArgumentsElement);
                // Dictionary.Add throws on a duplicate Id, so each component id may appear only
                // once.
                mk_ComponentMap.Add(ls_Id, lk_ComponentEntry);
            }
        }

        /// <summary>
        /// Rebuilds all sets from XML, re-creating the null set first so a Set element with that id
        /// throws as a duplicate.
        /// </summary>
        private void LoadComponentSets(XmlElement ak_Element)
        {
            mk_SetMap.Clear();
            AddSet("WellKnownSet::Null");
            ms_ActiveSetId = "WellKnownSet::Null";
            string[] lk_Components;
            string[] lk_Sets;

            foreach (XmlNode lk_Node in ak_Element.ChildNodes)
            {
                XmlElement lk_ChildElement = lk_Node as XmlElement;
                if (lk_ChildElement == null || lk_ChildElement.LocalName != "Set")
                {
                    continue;
                }

                string ls_Id = lk_ChildElement.GetAttribute("Id");
                k_ComponentSetEntry lk_SetEntry = new k_ComponentSetEntry(ls_Id);
                // The set is registered before its children are read, so its Sets attribute can
                // refer only to sets registered so far; a subset declared further down throws as
                // unknown.
                mk_SetMap.Add(ls_Id, lk_SetEntry);

                // Iterate over all child element of the set and 
                foreach (XmlNode lk_SetNode in lk_ChildElement.ChildNodes)
                {
                    XmlElement lk_SetElement = lk_SetNode as XmlElement;
                    if (lk_SetElement == null)
                    {
                        continue;
                    }

                    e_SetVerb le_Verb;
                    if (lk_SetElement.LocalName == "Add")
                    {
                        le_Verb = e_SetVerb.Add;
                    }
                    else if (lk_SetElement.LocalName == "Remove")
                    {
                        le_Verb = e_SetVerb.Remove;
                    }
                    else
                    {
                        continue;
                    }

                    // Load components of this set
                    lk_Components = lk_SetElement.GetAttribute("Components").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
                    // Splitting on commas and semicolons with empty entries dropped turns "A;
                    // B,,C" into "A", " B", "C", and trimming gives "A", "B", "C"; an entry of
                    // only spaces trims to an empty id, which never matches a component.
                    for (int li_Index = 0; li_Index < lk_Components.Length; li_Index++)
                    {
                        lk_Components[li_Index] = lk_Components[li_Index].Trim(' ', '\t');
                    }

                    // Each component id must already be in the component map, so the Components
                    // element has to precede ComponentSets in the document.
                    foreach (string ls_ComponentId in lk_Components)
                    {
                        k_ComponentEntry lk_Entry;
                        if (!mk_ComponentMap.TryGetValue(ls_ComponentId, out lk_Entry))
                        {
							throw new ArgumentException("Unknown component id [" + ls_ComponentId + "] in set specified");
						}
						lk_SetEntry.AddChildEntry(lk_Entry, le_Verb);
					}
					
					// Load subsets of this set
					lk_Sets = lk_SetElement.GetAttribute("Sets").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
					for (int li_Index = 0; li_Index < lk_Sets.Length; li_Index++)
                    {
                        lk_Sets[li_Index] = lk_Sets[li_Index].Trim(' ', '\t');
                    }

                    // Subsets are appended after the components of the same Add or Remove element,
                    // which fixes their order when the set is unfolded.
                    foreach (string ls_Subset in lk_Sets)
                    {
                        k_ComponentSetEntry lk_Entry;
                        if (!mk_SetMap.TryGetValue(ls_Subset, out lk_Entry))
                        {
							throw new ArgumentException("Unknown subset id [" + ls_Subset + "] in set specified");
						}
						lk_SetEntry.AddChildEntry(lk_Entry, le_Verb);
					}

				}
			}
		}

        #endregion

        #region Interface Method(s) & Propert(y/ies): IComponentLoader

        public string ActiveSetId
        {
            get { return ms_ActiveSetId; }
        }

        /// <summary>
        /// Copies the entries' components under the lock so callers get a snapshot that later
        /// activation changes cannot alter.
        /// </summary>
        public IComponent[] ActiveComponents
        {
            get
            {
                lock (mk_ActiveSet)
                {
					IComponent[] lk_ActiveComponents = new IComponent[mk_ActiveSet.Count];
					
					int li_Index = 0;
					foreach (k_ComponentEntry lk_Entry in mk_ActiveSet)
					{
						lk_ActiveComponents[li_Index] = lk_Entry.Component;
						li_Index++;
					}

					return lk_ActiveComponents;
				}
			}
		}

        public IServiceLocator ServiceLocator
        {
            get { return mk_SvLocator; }
            set { mk_SvLocator = value; }
        }

        /// <summary>
        /// Here active means initialized; a component counts even if its IActivatable state is
        /// inactive.
        /// </summary>
        public IComponent[] GetActiveComponents(string as_SetId, bool ab_Recursive)
        {
            k_ComponentSetEntry lk_SetEntry;
            if (!mk_SetMap.TryGetValue(as_SetId, out lk_SetEntry))
            {
                throw new ArgumentException("Unknown set id [" + as_SetId + "] specified", "as_SetId");
            }

            IEnumerable<k_ComponentEntry> lk_Entries;
            if (ab_Recursive)
            {
                // Recursive mode expands subsets and applies every Add and Remove step in order;
                // the other mode looks only at the set's direct component steps.
                lk_Entries = lk_SetEntry.Unfold();
            }
            else
            {
                lk_Entries = lk_SetEntry.ComponentEntries;
            }

            List<IComponent> lk_ActiveComponents = new List<IComponent>();
            foreach (k_ComponentEntry lk_Entry in lk_Entries)
            {
                if (lk_Entry.IsInitialized)
                {
                    lk_ActiveComponents.Add(lk_Entry.Component);
                }
            }

            return lk_ActiveComponents.ToArray();
        }

        /// <summary>
        /// The root element must have the expected local name and namespace; children are then
        /// handled in document order, and other elements are ignored.
        /// </summary>
        public void LoadConfiguration(XmlElement ak_XmlElement)
        {
            if (ak_XmlElement.LocalName != "Loader.config" || ak_XmlElement.NamespaceURI != "http://schemas.dralevio.com/Pcf/LoaderConfig/2006")
            {
                throw new ArgumentException("ak_XmlElement");
            }

            foreach (XmlNode lk_Node in ak_XmlElement.ChildNodes)
            {
                XmlElement lk_Element = lk_Node as XmlElement;
                if (lk_Element == null)
                {
                    continue;
                }

                switch (lk_Element.LocalName)
                {
                    case "Components":
                        LoadComponents(lk_Element);
                        break;
                    case "ComponentSets":
                        LoadComponentSets(lk_Element);
                        break;
                    default:
                        break;
                }
            }

        }

        public void LoadConfiguration(Stream ak_Stream)
        {
            XmlDocument lk_Document = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the document
            // loads.
            lk_Document.XmlResolver = null;
            lk_Document.Load(ak_Stream);
            LoadConfiguration(lk_Document.DocumentElement);
        }

        public void LoadConfiguration(TextReader ak_TextReader)
        {
            XmlDocument lk_Document = new XmlDocument();
            lk_Document.XmlResolver = null;
            lk_Document.Load(ak_TextReader);
            LoadConfiguration(lk_Document.DocumentElement);
        }

        public void LoadConfiguration(string as_FilePath)
        {
            XmlDocument lk_Document = new XmlDocument();
            lk_Document.XmlResolver = null;
            lk_Document.Load(as_FilePath);
            LoadConfiguration(lk_Document.DocumentElement);
        }

        /// <summary>
        /// A missing resource throws InvalidOperationException naming the base name, resource name
        /// and assembly.
        /// </summary>
        public void LoadConfigurationFromResource(Assembly ak_Assembly, string as_BaseName, string as_ResourceName)
        {
            ResourceManager lk_Manager = new ResourceManager(as_BaseName, ak_Assembly);
            object lk_Value = lk_Manager.GetObject(as_ResourceName);
            if (lk_Value == null)
            {
                throw new InvalidOperationException("Loader configuration: no resource '" + as_BaseName + '.' + as_ResourceName + "' was found in assembly '" + ak_Assembly.FullName + "'");
            }

            using (TextReader lk_TextReader = CreateTextReaderFromValue(lk_Value))
            {
                LoadConfiguration(lk_TextReader);
            }
        }

        /// <summary>
        /// Throws on a duplicate id, since Dictionary.Add rejects it.
        /// </summary>
        public void AddSet(string as_SetId)
        {
            mk_SetMap.Add(as_SetId, new k_ComponentSetEntry(as_SetId));
        }

        /// <summary>
        /// An unknown id is ignored; the set is first removed as a child of every other set and
        /// then from the map, and the components it listed are left as they are.
        /// </summary>
        public void DeleteSet(string as_SetId)
        {
            k_ComponentSetEntry lk_Entry;
            if (!mk_SetMap.TryGetValue(as_SetId, out lk_Entry))
            {
                return;
            }

            RemoveEntryFromAllSets(lk_Entry);
            mk_SetMap.Remove(as_SetId);
        }

        /// <summary>
        /// Removes only the set's direct component children from the loader entirely, deactivating
        /// each; subset steps and the set itself remain.
        /// </summary>
        public void DeleteAllFromSet(string as_SetId)
        {
            k_ComponentSetEntry lk_Entry;
            if (!mk_SetMap.TryGetValue(as_SetId, out lk_Entry))
            {
                return;
            }

            // ComponentEntries builds a new list, so removing entries from sets and the map inside
            // this loop does not change the sequence being iterated.
            foreach (k_ComponentEntry lk_ChildEntry in lk_Entry.ComponentEntries)
            {
                DeactivateComponent(lk_ChildEntry);
                RemoveEntryFromAllSets(lk_ChildEntry);
                mk_ComponentMap.Remove(lk_ChildEntry.Id);
            }
        }

        /// <summary>
        /// Adds Add steps, or switches existing children of the same id to Add.
        /// </summary>
        public void AddToSet(string as_SetId, string[] ak_ComponentIds, string[] ak_SetIds)
        {
            AddSetEntries(as_SetId, ak_ComponentIds, ak_SetIds, e_SetVerb.Add);
        }

        /// <summary>
        /// Adds Remove steps, or switches existing children to Remove; the Remove takes effect at
        /// the child's position in the list, so [Add A, Add B] becomes [Remove A, Add B] and
        /// unfolds to just B.
        /// </summary>
        public void ExcludeFromSet(string as_SetId, string[] ak_ComponentIds, string[] ak_SetIds)
        {
            AddSetEntries(as_SetId, ak_ComponentIds, ak_SetIds, e_SetVerb.Remove);
        }

        public void AddComponentToSet(string as_SetId, string as_ComponentId)
        {
            AddSetEntries(as_SetId, new[] { as_ComponentId }, null, e_SetVerb.Add);
        }

        public void AddSetToSet(string as_SetId, string as_SetIdToAdd)
        {
            AddSetEntries(as_SetId, null, new[] { as_SetIdToAdd }, e_SetVerb.Add);
        }

        public void ExcludeComponentFromSet(string as_SetId, string as_ComponentId)
        {
            AddSetEntries(as_SetId, new[] { as_ComponentId }, null, e_SetVerb.Remove);
        }

        public void ExcludeSetFromSet(string as_SetId, string as_SetIdToRemove)
        {
            AddSetEntries(as_SetId, null, new[] { as_SetIdToRemove }, e_SetVerb.Remove);
        }

        /// <summary>
        /// Unknown ids throw before anything changes; after that the id is left undefined until
        /// initialization ends, and a throw from a Deactivate call before that point leaves it so.
        /// </summary>
        public void ActivateSet(string as_SetId)
        {
            k_ComponentSetEntry lk_SetEntry;
            if (!mk_SetMap.TryGetValue(as_SetId, out lk_SetEntry))
            {
                throw new ArgumentException("Unknown set id [" + as_SetId + "] specified", "as_SetId");
            }

            // The target set is fully unfolded once, so nested sets and Remove steps are resolved
            // before any component is touched.
            List<k_ComponentEntry> lk_SetComponents = new List<k_ComponentEntry>(lk_SetEntry.Unfold());
            k_ComponentEntry[] lk_ActiveSet;
            lock (mk_ActiveSet)
            {
                lk_ActiveSet = mk_ActiveSet.ToArray();
            }

            // Active entries are unmarked first so marks left over from other code cannot be
            // mistaken for membership in the target set.
            foreach (k_ComponentEntry lk_Entry in lk_ActiveSet)
            {
                lk_Entry.IsMarked = false;
            }

            foreach (k_ComponentEntry lk_Entry in lk_SetComponents)
            {
                lk_Entry.IsMarked = true;
            }

            // After this pass an entry marked true is needed but not yet active, and an active
            // entry left unmarked is not needed and goes to the removal list; entries in both lose
            // their mark and stay running.
            List<k_ComponentEntry> lk_ComponentsToRemove = new List<k_ComponentEntry>();
            foreach (k_ComponentEntry lk_Entry in lk_ActiveSet)
            {
                if (lk_Entry.IsMarked)
                {
                    lk_Entry.IsMarked = false;
                }
                else
                {
                    lk_ComponentsToRemove.Add(lk_Entry);
                }
            }

            ms_ActiveSetId = "WellKnownSet::Undefined";

            // Deactivate all components that were marked to be removed
            for (int li_Index = lk_ComponentsToRemove.Count; li_Index > 0; li_Index--)
            {
                // Deactivation runs in reverse order, and every removed component is deactivated
                // before any of them is disposed.
                lk_ComponentsToRemove[li_Index - 1].Deactivate();
            }

            // Uninitialize all components that were marked to be removed
            for (int li_Index = lk_ComponentsToRemove.Count; li_Index > 0; li_Index--)
            {
                // Each removed entry leaves the active list and is then disposed, again in reverse
                // order.
                lock (mk_ActiveSet)
                {
                    mk_ActiveSet.Remove(lk_ComponentsToRemove[li_Index - 1]);
                }
                lk_ComponentsToRemove[li_Index - 1].Uninitialize();
            }

            // Load all the components that need to be created (only assemblies)
            foreach (k_ComponentEntry lk_Entry in lk_SetComponents)
            {
                // Creating instances up front keeps a failing type from stopping the other loads;
                // a failure is only traced because Initialize loads the entry again and that error
                // is collected.
                if (lk_Entry.IsMarked)
                {
                    try
                    {
                        lk_Entry.Load();
                    }
                    catch (Exception exception)
                    {
                        // Initialize below loads the entry again, and its error is collected
                        // there with the others.
                        Trace.TraceError(exception.ToString());
                    }
                }
            }

            // Collect all exceptions and generate one big exception
            List<Exception> lk_ExceptionList = new List<Exception>();

            // Initialize all the components that need to be initialized
            for (int li_Index = 0; li_Index < lk_SetComponents.Count; li_Index++)
            {
                // Initialization follows unfold order, and only marked entries, those not active
                // before the switch, are initialized and added to the active list.
                k_ComponentEntry lk_Entry = lk_SetComponents[li_Index];
                try
                {
                    if (lk_Entry.IsMarked)
                    {
                        lk_Entry.Initialize(mk_SvLocator);
                        lk_Entry.IsMarked = false;
                        lock (mk_ActiveSet)
                        {
                            mk_ActiveSet.Add(lk_Entry);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Adding exceptions and removing the offending entry
                    lk_ExceptionList.Add(exception);
                    // The failing entry is removed from the list and the index stepped back so the
                    // loop continues with the entry that moved into this slot; its component is
                    // then disposed.
                    lk_SetComponents.RemoveAt(li_Index);
                    li_Index--;
                    try
                    {
                        // Uninitialize in case of an exception
                        lk_Entry.Uninitialize();
                    }
                    catch (Exception e)
                    {
                        lk_ExceptionList.Add(e);
                    }
                    Trace.TraceError(exception.ToString());
                }
            }

            // The new id is set before activation, so it names the requested set even when
            // collected errors are thrown below.
            ms_ActiveSetId = as_SetId;
            
            // Activate the set
            foreach (IComponent lk_Component in ActiveComponents)
            {
                // Walks every active component, including ones kept from the previous set; those
                // already active are skipped.
                IActivatable lk_Activatable = lk_Component as IActivatable;
                if (lk_Activatable != null)
                {
                    try
                    {
                        if (!lk_Activatable.IsActive)
                        {
                            lk_Activatable.Activate();
                        }
                    }
                    catch (Exception exception)
                    {
                        lk_ExceptionList.Add(exception);

                        // A component that reports itself active after a failed Activate is
                        // deactivated so it is not left half running; both errors are collected.
                        if (lk_Activatable.IsActive)
                        {
                            try
                            {
                                lk_Activatable.Deactivate();
                            }
                            catch (Exception e)
                            {
                                lk_ExceptionList.Add(e);
                            }
                        }
                    }
                }
            }
            
            // All collected errors are combined into one exception with a numbered list, so a
            // single failure does not hide the others.
            if (lk_ExceptionList.Count != 0)
            {
                StringBuilder lk_Builder = new StringBuilder();
                lk_Builder.AppendLine(string.Format("Exceptions were thrown during activation of set \"{0}\":", as_SetId));
                int li_Index = 1;
                foreach (Exception exception in lk_ExceptionList)
                {
                    lk_Builder.AppendLine(li_Index + ") " + exception);
                    lk_Builder.AppendLine();
                    li_Index++;
                }

                throw new k_ComponentLoaderException(lk_Builder.ToString(), lk_ExceptionList);
            }
            
            // Listeners are notified only when the whole switch finished with no collected errors.
            if (mk_EventBroker != null)
            {
                mk_EventBroker.FireEvent(ActivateSetEventName, this, new EventArgs());
            }

        }

        /// <summary>
        /// Throws on a duplicate id; the type is kept as given and the arguments are passed to
        /// Initialize unchanged unless they are an XmlElement.
        /// </summary>
        public void AddComponent(string as_ComponentId, Type ak_Type, object ak_Arguments)
        {
            mk_ComponentMap.Add(as_ComponentId, new k_ComponentEntry(as_ComponentId, ak_Type, ak_Arguments));
        }

        public void DeleteComponent(string as_ComponentId)
        {
            k_ComponentEntry lk_ComponentEntry;
            if (!mk_ComponentMap.TryGetValue(as_ComponentId, out lk_ComponentEntry))
            {
                return;
            }

            DeactivateComponent(lk_ComponentEntry);
            RemoveEntryFromAllSets(lk_ComponentEntry);
            mk_ComponentMap.Remove(as_ComponentId);
        }

        /// <summary>
        /// A duplicate id throws in AddComponent before any activation is tried.
        /// </summary>
        public void AddAndActivateComponent(string as_ComponentId, Type ak_Type, object ak_Arguments)
        {
            AddComponent(as_ComponentId, ak_Type, ak_Arguments);
            ActivateComponent(as_ComponentId);
        }

        /// <summary>
        /// Returns false and does nothing when the entry already holds a component instance;
        /// otherwise initializes it with the service locator, activates it if it supports
        /// IActivatable, and records it as active.
        /// </summary>
        public bool ActivateComponent(string as_ComponentId)
        {
            k_ComponentEntry lk_Entry;
            if (!mk_ComponentMap.TryGetValue(as_ComponentId, out lk_Entry))
            {
                throw new ArgumentException("Unknown component id [" + as_ComponentId + "] specified", "as_ComponentId");
            }

            // If component is already loaded, refuse to activate.
            if (lk_Entry.IsLoaded)
            {
                return false;
            }

            try
            {
                lk_Entry.Initialize(mk_SvLocator);
            }
            catch
            {
                // Disposes whatever Initialize created before the error is rethrown, so the next
                // attempt starts from a new instance.
                lk_Entry.Uninitialize();
                throw;
            }

            IActivatable lk_Activatable = lk_Entry.Component as IActivatable;
            if (lk_Activatable != null && !lk_Activatable.IsActive)
            {
                lk_Activatable.Activate();
            }
            // The Contains check stops the entry from being listed twice.
            lock (mk_ActiveSet)
            {
                if (!mk_ActiveSet.Contains(lk_Entry))
                {
                    mk_ActiveSet.Add(lk_Entry);
                }
            }

            return true;
        }

        /// <summary>
        /// Unknown ids throw, unlike DeleteComponent, which ignores them.
        /// </summary>
        public void DeactivateComponent(string as_ComponentId)
        {
            k_ComponentEntry lk_Entry;
            if (!mk_ComponentMap.TryGetValue(as_ComponentId, out lk_Entry))
            {
                throw new ArgumentException("Unknown component id [" + as_ComponentId + "] specified", "as_ComponentId");
            }

            DeactivateComponent(lk_Entry);
        }

        #endregion

        #region Nested Class(es): k_ComponentEntry

        /// <summary>
        /// Wraps one configured component: its id, its type (a Type or a type name string), its raw
        /// arguments, the live instance once created, and its state flags.
        /// </summary>
        class k_ComponentEntry: ISetEntry
        {
            private readonly string ms_Id;
            private readonly object mk_Arguments;
            private IComponent mk_Component;
            private e_EntryState me_State;
            /// <summary>
            /// Holds either the type name string from configuration or the resolved Type;
            /// ComponentType swaps the string for the Type on first use.
            /// </summary>
            private object mk_ComponentType;

            /// <summary>
            /// Empty strings are rejected just like null ones, with ArgumentNullException.
            /// </summary>
            public k_ComponentEntry(string as_Id, string as_ComponentType, object ak_Arguments)
            {
                if (string.IsNullOrEmpty(as_Id))
                {
                    throw new ArgumentNullException("as_Id");
                }

                if (string.IsNullOrEmpty(as_ComponentType))
                {
                    throw new ArgumentNullException("as_ComponentType");
                }

                ms_Id = as_Id;
                mk_ComponentType = as_ComponentType;
                mk_Arguments = ak_Arguments;
            }

            public k_ComponentEntry(string as_Id, Type ak_ComponentType, object ak_Arguments)
            {
                if (string.IsNullOrEmpty(as_Id))
                {
                    throw new ArgumentNullException("as_Id");
                }

                if (ak_ComponentType == null)
                {
                    throw new ArgumentNullException("ak_ComponentType");
                }

                ms_Id = as_Id;
                mk_ComponentType = ak_ComponentType;
                mk_Arguments = ak_Arguments;
            }

            public IComponent Component
            {
                get { return mk_Component; }
            }

            public Type ComponentType
            {
                get
                {
                    Type lk_Type = mk_ComponentType as Type;
                    if (lk_Type == null)
                    {
                        // Type.GetType with throwOnError true throws if the name cannot be
                        // resolved, and the resolved Type is cached so lookup happens once.
                        mk_ComponentType = lk_Type = Type.GetType((string) mk_ComponentType, true);
                    }

                    return lk_Type;
                }
            }

            public bool IsInitialized
            {
                get { return (me_State & e_EntryState.Initialized) == e_EntryState.Initialized; }
            }

            public bool IsMarked
            {
                get
                {
                    return (me_State & e_EntryState.Marked) == e_EntryState.Marked;
                }
                set
                {
                    if (value)
                    {
                        me_State |= e_EntryState.Marked;
                    }
                    else
                    {
                        me_State &= ~e_EntryState.Marked;
                    }
                }
            }

            /// <summary>
            /// True from Load until Uninitialize, whether or not Initialize has succeeded.
            /// </summary>
            public bool IsLoaded
            {
                get { return mk_Component != null; }
            }

            /// <summary>
            /// Repeated calls reuse the existing instance; creation needs a parameterless
            /// constructor, and the cast throws if the type does not implement IComponent.
            /// </summary>
            public void Load()
            {
                if (mk_Component == null)
                {
                    mk_Component = (IComponent) Activator.CreateInstance(ComponentType);
                }
            }

            /// <summary>
            /// The null locator check comes before the IsInitialized check, so even an initialized
            /// entry throws when given a null locator.
            /// </summary>
            public void Initialize(IServiceLocator ak_ServiceLocator)
            {
                if (ak_ServiceLocator == null)
                {
                    throw new ArgumentNullException("Service locator missing. Cannot initialize components without service locator.");
                }

                if (IsInitialized)
                {
                    return;
                }
                Load();

                // XML arguments are turned into a typed object only when the component type
                // carries a ComponentConfigurationTypeAttribute; otherwise the XmlElement itself,
                // or any non-XML value, is passed unchanged.
                XmlElement lk_ArgumentsXmlElement = mk_Arguments as XmlElement;
                object lk_Arguments = mk_Arguments;

                if (lk_ArgumentsXmlElement != null)
                {
                    Type lk_ArgumentsType = null;
                    // Attributes are read through TypeDescriptor from the instance, and the first
                    // matching one found is used.
                    AttributeCollection lk_TypeAttributes = TypeDescriptor.GetAttributes(mk_Component, true);
                    foreach (Attribute lk_Attribute in lk_TypeAttributes)
                    {
                        ComponentConfigurationTypeAttribute lk_ConfigurationTypeAttribute = lk_Attribute as ComponentConfigurationTypeAttribute;
                        if (lk_ConfigurationTypeAttribute != null)
                        {
                            lk_ArgumentsType = lk_ConfigurationTypeAttribute.Type;
                            break;
                        }
                    }

                    if (lk_ArgumentsType != null)
                    {
                        // XmlSerializer reads the Arguments element as the root of the configured
                        // type, so element names must match what that type expects.
                        XmlSerializer lk_Serializer = new XmlSerializer(lk_ArgumentsType);
                        using (XmlNodeReader lk_XmlNodeReader = new XmlNodeReader(lk_ArgumentsXmlElement))
                        {
                            lk_Arguments = lk_Serializer.Deserialize(lk_XmlNodeReader);
                        }
                    }
                }

                // The Initialized bit is set only after the component's Initialize returns, so a
                // throw leaves the entry loaded but not initialized.
                mk_Component.Initialize(ak_ServiceLocator, lk_Arguments);
                me_State |= e_EntryState.Initialized;
            }

            /// <summary>
            /// Disposes and drops the instance and clears the Initialized bit; the Marked bit is
            /// left unchanged, and an entry without an instance is left alone.
            /// </summary>
            public void Uninitialize()
            {
                if (mk_Component == null)
                {
                    return;
                }
                
                mk_Component.Dispose();
                mk_Component = null;
                me_State &= ~e_EntryState.Initialized;
            }

            /// <summary>
            /// Activates only components that implement IActivatable and report themselves
            /// inactive; with no instance it does nothing.
            /// </summary>
            public void Activate()
            {
                IActivatable lk_Activatable = mk_Component as IActivatable;
                if (lk_Activatable != null && !lk_Activatable.IsActive)
                {
                    lk_Activatable.Activate();
                }
            }

            public void Deactivate()
            {
                IActivatable lk_Activatable = mk_Component as IActivatable;
                if (lk_Activatable != null && lk_Activatable.IsActive)
                {
                    lk_Activatable.Deactivate();
                }
            }

            #region ISetEntry Members

            public string Id
            {
                get { return ms_Id; }
            }

            /// <summary>
            /// A component unfolds to itself, which lets sets treat component and subset children
            /// the same way.
            /// </summary>
            public IEnumerable<k_ComponentEntry> Unfold()
            {
                return new[] {this};
            }

            #endregion
        }

        #endregion

        #region Nested Class(es): k_ComponentSetEntry

        /// <summary>
        /// An ordered list of Add and Remove steps over components and subsets; its contents are
        /// computed on demand from these steps, not stored.
        /// </summary>
        class k_ComponentSetEntry: ISetEntry
        {
            private readonly string ms_Id;
            private readonly List<r_Entry> mk_EntryList;

            public k_ComponentSetEntry(string as_Id)
            {
                ms_Id = as_Id;
                mk_EntryList = new List<r_Entry>();
            }

            /// <summary>
            /// Direct component steps only, subsets ignored: [Add A, Add B, Remove A, Add A] gives
            /// [B, A].
            /// </summary>
            public IEnumerable<k_ComponentEntry> ComponentEntries
            {
                get
                {
                    List<k_ComponentEntry> lk_Entries = new List<k_ComponentEntry>(mk_EntryList.Count);
                    foreach (r_Entry lr_Entry in mk_EntryList)
                    {
                        k_ComponentEntry lk_ComponentEntry = lr_Entry.mk_Entry as k_ComponentEntry;
                        if (lk_ComponentEntry == null)
                        {
                            continue;
                        }

                        switch (lr_Entry.me_Verb)
                        {
                            case e_SetVerb.Add:
                                 if (lk_Entries.Contains(lk_ComponentEntry))
                                 {
                                     continue;
                                 }
                                lk_Entries.Add(lk_ComponentEntry);
                                break;
                            case e_SetVerb.Remove:
                                lk_Entries.Remove(lk_ComponentEntry);
                                break;
                        }
                    }

                    return lk_Entries;
                }
            }

            public string Id
            {
                get { return ms_Id; }
            }

            /// <summary>
            /// Subsets are expanded recursively, with duplicates skipped on Add: if T is [Add A,
            /// Add B], then [Add T, Remove B] unfolds to [A].
            /// </summary>
            public IEnumerable<k_ComponentEntry> Unfold()
            {
                List<k_ComponentEntry> lk_Entries = new List<k_ComponentEntry>();
                foreach (r_Entry lr_Entry in mk_EntryList)
                {
                    switch (lr_Entry.me_Verb)
                    {
                        case e_SetVerb.Add:
                            foreach (k_ComponentEntry lk_Entry in lr_Entry.mk_Entry.Unfold())
                            {
                                if (!lk_Entries.Contains(lk_Entry))
                                {
                                    lk_Entries.Add(lk_Entry);
                                }
                            }
                            break;
                        case e_SetVerb.Remove:
                            foreach (k_ComponentEntry lk_Entry in lr_Entry.mk_Entry.Unfold())
                            {
                                lk_Entries.Remove(lk_Entry);
                            }
                            break;
                    }
                }

                return lk_Entries;
            }

            public void AddChildEntry(ISetEntry ak_SetEntry, e_SetVerb ae_Verb)
            {
                mk_EntryList.Add(new r_Entry(ae_Verb, ak_SetEntry));
            }

            /// <summary>
            /// Matches by reference and removes every step that points to the entry; the index is
            /// stepped back after each removal so the next step is not skipped.
            /// </summary>
            public void RemoveChildEntry(ISetEntry ak_SetEntry)
            {
                for (int li_Index = 0; li_Index < mk_EntryList.Count; li_Index++)
                {
                    if (mk_EntryList[li_Index].mk_Entry == ak_SetEntry)
                    {
                        mk_EntryList.RemoveAt(li_Index);
                        li_Index--;
                    }
                }
            }

            /// <summary>
            /// Finds the first step whose child has this id, component or set alike, and returns
            /// false when none does.
            /// </summary>
            public bool TrySetChildEntry(string as_Id, e_SetVerb ae_Verb)
            {
                int li_Index = mk_EntryList.FindIndex(ar_Entry => ar_Entry.mk_Entry.Id == as_Id);
                if (li_Index == -1)
                {
                    return false;
                }

                // The step is rebuilt because its fields are readonly; it keeps its position,
                // which decides where the new verb applies.
                mk_EntryList[li_Index] = new r_Entry(ae_Verb, mk_EntryList[li_Index].mk_Entry);
                return true;
            }

            public void ClearEnries()
            {
                mk_EntryList.Clear();
            }

            #region Nested Structure(s)

            /// <summary>
            /// Immutable pair of a verb and the component or set it applies to.
            /// </summary>
            struct r_Entry
            {
                public readonly e_SetVerb me_Verb;
                public readonly ISetEntry mk_Entry;

                public r_Entry(e_SetVerb ae_Verb, ISetEntry ak_Entry)
                {
                    me_Verb = ae_Verb;
                    mk_Entry = ak_Entry;
                }
            }

            #endregion

        }

        #endregion

        /// <summary>
        /// Common view of components and sets, so a set's steps can hold either kind and expand
        /// them through Unfold.
        /// </summary>
        interface ISetEntry
        {
            string Id { get; }
            IEnumerable<k_ComponentEntry> Unfold();
        }
    }
}
