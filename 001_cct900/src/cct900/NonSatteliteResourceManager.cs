/*
 * Loads a form's localized property values through a resource manager that serves resource sets
 * built directly from the base name and culture, and walks the control tree so that nested
 * controls and list view columns receive their values too. ApplyResoursesRecursive decides which
 * children are visited, and InternalGetResourceSet supplies and caches the NonSatteliteResourceSet
 * instances that every ApplyResources call reads from.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;


namespace cct900
{
    class NonSatteliteResourceManager : System.ComponentModel.ComponentResourceManager
    {
        public NonSatteliteResourceManager(System.Type t) : base(t)
        {
        }
        /// <summary>
        /// Applies resources keyed by each control's Name, depth first. Only Form, GroupBox and
        /// Panel children are descended into, so controls inside any other container type keep
        /// their existing values.
        /// </summary>
        public void ApplyResoursesRecursive(Control ak_Control)
        {
            ApplyResources( ak_Control, ak_Control.Name);
            // The Form branch does not return, but a Form matches none of the later type tests, so
            // nothing else runs for it.
            if (ak_Control is Form)
            {
                Control.ControlCollection lk_Controls = (ak_Control as Form).Controls;
                for (int i = 0; i < lk_Controls.Count; i++)
                {
                    ApplyResoursesRecursive(lk_Controls[i]);
                }
            }
            if (ak_Control is GroupBox)
            {
                Control.ControlCollection lk_Controls = (ak_Control as GroupBox).Controls;
                for (int i = 0; i < lk_Controls.Count; i++)
                {
                    ApplyResoursesRecursive(lk_Controls[i]);
                }
                return;
            }
            if (ak_Control is Panel)
            {
                Control.ControlCollection lk_Controls = (ak_Control as Panel).Controls;
                for (int i = 0; i < lk_Controls.Count; i++)
                {
                    ApplyResoursesRecursive(lk_Controls[i]);
                }
                return;
            }
            // A ListView's column headers are not in its Controls collection, so each column is
            // localized separately under its own Name.
            if (ak_Control is ListView)
            {
                ListView lk_ListView = ak_Control as ListView;
                for (int i = 0; i < lk_ListView.Columns.Count; i++)
                {
                    this.ApplyResources(lk_ListView.Columns[i], lk_ListView.Columns[i].Name);
                }
            }
        }
        /// <summary>
        /// Looks up resource sets by culture name alone; the createIfNotExists and tryParents flags
        /// are not consulted.
        /// </summary>
        protected override System.Resources.ResourceSet InternalGetResourceSet(System.Globalization.CultureInfo culture, bool createIfNotExists, bool tryParents)
        {
            System.Resources.ResourceSet rs = null;

            if (this.ResourceSets.Contains(culture.Name))
            {
                rs = this.ResourceSets[culture.Name] as NonSatteliteResourceSet;
            }
            else
            {
                // If building the set throws, nothing is cached and null is returned, so the next
                // request for that culture tries again.
                try
                {
                    rs = new NonSatteliteResourceSet(this.BaseName, culture);
                    this.ResourceSets.Add(culture.Name, rs);
                }
                catch
                {
                }
            }
            return rs;
        }
    }
}
