/*
 * Holds tab-menu appearance settings that LoadXml reads from an XML file. The root tabmenu element
 * gives a CSS class and base path, a line element gives line styling, and each named style element
 * holds four per-state sets of classes and image URLs. Reading is a single forward pass with
 * XmlTextReader: LoadXml, ReadStyle and ReadState each consume their element's children up to the
 * next end tag and pass nested elements down one level. Image paths are combined with the base
 * path as they are read, which works because basepath is an attribute of the enclosing tabmenu
 * element and is read first.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Dralevio.Web.Controls
{
	class k_Configuration
	{
		/// <summary>
		/// The numeric values index k_TabStyle.mk_States, so the four members and that array's
		/// length must stay in step.
		/// </summary>
		public enum e_State
		{
			Active,
			Inactive,
			Hovered,
			Disabled,
		}

		public class k_TabState
		{
			public string ms_LeftClass;
			public string ms_LeftImg;

			public string ms_RightClass;
			public string ms_RightImg;

			public string ms_MiddleClass;
			public string ms_MiddleImg;

			public string ms_TextClass;

			public string ms_ImgClass;

			public bool IsEmpty
			{
				get
				{
					// Null fields concatenate as empty strings, so a state counts as empty when
					// every field is null or empty.
					return (
						ms_LeftClass + ms_LeftImg +
						ms_RightClass + ms_RightImg +
						ms_MiddleClass+ ms_MiddleImg +
						ms_TextClass +
						ms_ImgClass
						).Length == 0;
				}
			}
		}

		public class k_TabStyle
		{
			public k_TabState[] mk_States;

			public k_TabStyle()
			{
				mk_States = new k_TabState[4];

				for ( int i=0; i<4; ++i )
					mk_States[i] = new k_TabState();
			}

			public k_TabState Active { get { return mk_States[(int)e_State.Active]; } }
			public k_TabState Inactive { get { return mk_States[(int)e_State.Inactive]; } }
			public k_TabState Hovered { get { return mk_States[(int)e_State.Hovered]; } }
			public k_TabState Disabled { get { return mk_States[(int)e_State.Disabled]; } }
		}


		/// <summary>
		/// Keyed by each style element's name attribute.
		/// </summary>
		public Dictionary<string, k_TabStyle> mk_Styles = new Dictionary<string, k_TabStyle>();

		public string ms_Class;
		public string ms_BasePath;

		public string ms_LineStyle;
		public string ms_LineClass;
		public string ms_LineCellClass;

		public k_TabStyle GetStyle( string as_Key )
		{
			// An unknown key throws KeyNotFoundException.
			return mk_Styles[as_Key];
		}

		public void LoadXml( string as_FullPath )
		{
			using ( StreamReader sr = new StreamReader(as_FullPath) )
			{
				XmlTextReader xr = new XmlTextReader(sr);
				// With no resolver, external resources such as DTDs and entities referenced by the
				// file are not fetched.
				xr.XmlResolver = null;

				while ( xr.Read() )
				{
					// Any top-level element not named tabmenu is skipped with its whole subtree,
					// so tabmenu must be the document's root element.
					if ( xr.NodeType == XmlNodeType.Element )
					{
						if ( xr.Name == "tabmenu" )
						{
							ms_Class = xr.GetAttribute("class");
							ms_BasePath = xr.GetAttribute("basepath");

							// Stops at the first end tag met at this level; style children are
							// consumed by ReadStyle, so that is normally tabmenu's closing tag.
							while ( xr.Read() && xr.NodeType != XmlNodeType.EndElement )
							{
								if ( xr.NodeType == XmlNodeType.Element )
								{
									switch ( xr.Name )
									{
										case "line":
											ms_LineStyle = xr.GetAttribute("style");
											ms_LineClass = xr.GetAttribute("class");
											ms_LineCellClass = xr.GetAttribute("cellclass");
											break;

										case "style":
											// A style element with no attributes is ignored. A
											// name that is already loaded makes Dictionary.Add
											// throw, and so does a missing name attribute, which
											// gives a null key.
											if ( xr.HasAttributes )
											{
												k_TabStyle r_Style = new k_TabStyle();
												string s_Name = xr.GetAttribute("name");

												ReadStyle(xr, r_Style);

												mk_Styles.Add(s_Name, r_Style);
											}
											break;
									}
								}
							}
						}
						else
							xr.Skip();
					}
				}
			}
		}

		private string MakeFullUrl( string as_Path )
		{
			// A missing imgsrc stays null rather than becoming the base path.
			if ( as_Path == null || this.ms_BasePath == null )
				return as_Path;

			return k_UrlPath.Combine(ms_BasePath, as_Path);
		}

		private void ReadStyle( XmlTextReader ak_Reader, k_TabStyle ak_Style )
		{
			// An empty element such as <style name='x'/> has no children to read, so all four
			// states stay empty.
			if (
				ak_Reader.NodeType != XmlNodeType.Element ||
				ak_Reader.IsEmptyElement
				)
				return;

			while ( ak_Reader.Read() && ak_Reader.NodeType != XmlNodeType.EndElement )
			{
				if ( ak_Reader.NodeType != XmlNodeType.Element )
					continue;

				switch ( ak_Reader.Name )
				{
					case "active":
						ReadState(ak_Reader, ak_Style.Active);
						break;

					case "inactive":
						ReadState(ak_Reader, ak_Style.Inactive);
						break;

					case "hovered":
						ReadState(ak_Reader, ak_Style.Hovered);
						break;

					case "disabled":
						ReadState(ak_Reader, ak_Style.Disabled);
						break;
				}
			}
		}

		private void ReadState( XmlTextReader ak_Reader, k_TabState ak_State )
		{
			if (
				ak_Reader.NodeType != XmlNodeType.Element || 
				ak_Reader.IsEmptyElement
				)
				return;

			// Child elements are read from their attributes only and are expected to be empty,
			// since the loop ends at the first end tag it reaches.
			while ( ak_Reader.Read() && ak_Reader.NodeType != XmlNodeType.EndElement )
			{
				if ( ak_Reader.NodeType != XmlNodeType.Element )
					continue;

				switch ( ak_Reader.Name )
				{
					case "left":
						ak_State.ms_LeftImg = MakeFullUrl(ak_Reader.GetAttribute("imgsrc"));
						ak_State.ms_LeftClass = ak_Reader.GetAttribute("class");
						break;

					case "right":
						ak_State.ms_RightImg = MakeFullUrl(ak_Reader.GetAttribute("imgsrc"));
						ak_State.ms_RightClass = ak_Reader.GetAttribute("class");
						break;

					case "middle":
						ak_State.ms_MiddleImg = MakeFullUrl(ak_Reader.GetAttribute("imgsrc"));
						ak_State.ms_MiddleClass = ak_Reader.GetAttribute("class");
						break;

					case "text":
						ak_State.ms_TextClass = ak_Reader.GetAttribute("class");
						break;

					case "img":
						ak_State.ms_ImgClass = ak_Reader.GetAttribute("class");
						break;
				}
			}
		}
	}
}
