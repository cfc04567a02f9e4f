/*
 * Adds fluent And, Or and Not to any IAction by wrapping it in the matching composite action.
 */
namespace Dralevio.Longinus.Common.Watchdog.Actions
{
   public static class IActionExt
   {
      public static IAction And(this IAction ak_Action, IAction ak_Other)
      {
         return new k_AndAction(ak_Action, ak_Other);
      }

      public static IAction Or(this IAction ak_Action, IAction ak_Other)
      {
         return new k_OrAction(ak_Action, ak_Other);
      }

      public static IAction Not(this IAction ak_Action)
      {
         return new k_NotAction(ak_Action);
      }
   }
}
