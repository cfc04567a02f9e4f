/*
 * Reorders the z-index of a canvas's children of type T so that one element ends up on top or at
 * the bottom.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace QuaraFen.Shared
{
	public static class CanvasExtensions
	{
		public static void BringToFront<T>(this Canvas canvas, UIElement element)
		{
			var children = canvas.Children.Cast<UIElement>().Where(x => x is T).ToList();
			// Max throws on an empty sequence, so the canvas needs at least one child of type T.
			int zIndex = children.Max(x => Panel.GetZIndex(x));
			// Example: T children at 0, 1 and 2, element at 1; all shift to -1, 0 and 1, then the
			// element takes 2, leaving the others at -1 and 1.
			children.ForEach(x => Panel.SetZIndex(x, Panel.GetZIndex(x) - 1));
			Panel.SetZIndex(element, zIndex);
		}
		public static void SendToBack<T>(this Canvas canvas, UIElement element)
		{
			var children = canvas.Children.Cast<UIElement>().Where(x => x is T).ToList();
			int zIndex = children.Min(x => Panel.GetZIndex(x));
			children.ForEach(x => Panel.SetZIndex(x, Panel.GetZIndex(x) + 1));
			Panel.SetZIndex(element, zIndex);
		}
	}
}
