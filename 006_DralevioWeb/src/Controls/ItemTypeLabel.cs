/*
 * Renders text chosen by the type of the nearest enclosing RepeaterItem. It uses AlternatingText,
 * EditText or SelectedText for those row types, and Text otherwise or when the specific text is
 * unset. GetText is static so other controls can reuse the same lookup with their own strings.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Dralevio.Web.Controls
{
    [ToolboxData("<{0}:ItemTypeLabel runat=server />")]
    public class ItemTypeLabel : Control
    {      
        /// <summary>
        /// An unset Text reads as an empty string. The other three properties read as null when
        /// unset, which makes GetText fall back to Text.
        /// </summary>
        public string Text 
        {
            get
            {
                string ls_Text = (string)ViewState["Text"];
                if (ls_Text == null)
                    return string.Empty;

                return ls_Text;
            }
            set
            {
                ViewState["Text"] = value; 
            }
        }

        public string AlternatingText
        {
            get
            {
                return (string)ViewState["AlternatingText"];
            }
            set
            {
                ViewState["AlternatingText"] = value;
            }
        }

        public string EditText
        {
            get
            {
                return (string)ViewState["EditText"];
            }
            set
            {
                ViewState["EditText"] = value;
            }
        }

        public string SelectedText
        {
            get
            {
                return (string)ViewState["SelectedText"];
            }
            set
            {
                ViewState["SelectedText"] = value;
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            output.Write(GetText(this, Text, AlternatingText, EditText, SelectedText));         
        }

        /// <summary>
        /// Walks up the Parent chain and stops at the first RepeaterItem. The extra strings are
        /// positional: 0 for alternating, 1 for edit and 2 for selected rows. A missing or null
        /// entry falls back to as_Text. Example: in an EditItem with texts ("A", null), index 1 is
        /// null, so as_Text is returned.
        /// </summary>
        public static string GetText(Control ak_Control, string as_Text, params string[] ak_Texts) 
        {
            for(Control lk_Control = ak_Control; lk_Control != null; lk_Control = lk_Control.Parent) 
            {
                RepeaterItem lk_RepeaterItem = lk_Control as RepeaterItem;
                if (lk_RepeaterItem != null)
                {
                    string ls_Text = null;
                    switch (lk_RepeaterItem.ItemType)
                    {
                        case ListItemType.AlternatingItem:
                            ls_Text = ak_Texts.Length > 0 ? ak_Texts[0] : null;
                            break;
                        case ListItemType.EditItem:
                            ls_Text = ak_Texts.Length > 1 ? ak_Texts[1] : null;
                            break;
                        case ListItemType.SelectedItem:
                            ls_Text = ak_Texts.Length > 2 ? ak_Texts[2] : null;
                            break;
                    }

                    if (ls_Text != null)
                        return ls_Text;

                    return as_Text;
                }
            }

            // Reached when no ancestor is a RepeaterItem, including when the control has no parent
            // yet.
            throw new Exception("Must only be placed inside of RepeaterItem.");
        }

    }

}
