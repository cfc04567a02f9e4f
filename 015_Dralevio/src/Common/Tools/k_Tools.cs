/*
 * Stateless helpers: formatting byte counts for display, rounding a time to a minute grid, and
 * reducing phone numbers to a form with a leading plus.
 */
using System;
using System.Text;
using Dralevio.Common.Win32Api;

namespace Dralevio.Common.Tools
{
    public class k_Tools
    {
       /// <summary>
       /// Units are powers of 1024, chosen only when the absolute size exceeds them, so 1024 prints
       /// "1,024 Bytes" and 1536 prints "1.50 KB"; negative sizes keep their sign and separators
       /// follow the current culture. Math.Abs throws OverflowException for long.MinValue.
       /// </summary>
       public static string FormatMemSize(long al_Value)
       {
           double ld_Divider = 0;
           string ls_Units = null;

           long abs = Math.Abs(al_Value);
           if(abs > 1024 * 1024 * 1024)
           {
               ld_Divider = 1024.0 * 1024 * 1024;
               ls_Units = "GB";
           }
           else if(abs > 1024 * 1024)
           {
               ld_Divider = 1024.0 * 1024;
               ls_Units = "MB";
           }
           else if(abs > 1024)
           {
               ld_Divider = 1024.0;
               ls_Units = "KB";
           }
           else
           {
               // No divider, bytes
               return string.Format("{0:N0} Bytes", al_Value);
           }

           return string.Format("{0:N2} {1}", al_Value / ld_Divider, ls_Units);
       }

       /// <summary>
       /// Rounds first to the nearest whole minute by seconds, then to the nearest multiple of
       /// ai_Minutes with halves going up. Example with 15: 10:07:40 becomes 10:08, the rest 8
       /// doubled is not below 15, so 10:15. A zero ai_Minutes throws DivideByZeroException.
       /// </summary>
       public static DateTime RoundToMinutes(DateTime ak_Time, int ai_Minutes)
       {
           DateTime ak_Result = ak_Time;

           if(ak_Result.Second >= 30)
           {
               // round up
               ak_Result = ak_Result.AddMinutes(1);
           }

           ak_Result = ak_Result.AddSeconds(- ak_Result.Second);

           int ai_Rest = ak_Result.Minute % ai_Minutes;
           if(ai_Rest != 0)
           {
               if(ai_Rest * 2 < ai_Minutes)
               {
                   // round down
                   ak_Result = ak_Result.AddMinutes(- ai_Rest);
               }
               else
               {
                   // round up
                   ak_Result = ak_Result.AddMinutes(ai_Minutes - ai_Rest);
               }
           }

           return ak_Result;
       }

       /// <summary>
       /// Keeps only digits and '+'. With country code "+49", "(030) 123-45" becomes "03012345",
       /// takes the local branch and gives "+493012345"; "0049 30 12" gives "+493012". A null input
       /// throws at as_Input.Length.
       /// </summary>
       public static string NormalizePhoneNumber(string as_Input, string as_CountryCode)
       {
           StringBuilder lk_OutputBuffer = new StringBuilder(as_Input.Length);

           foreach(char lc_Char in as_Input)
           {
               if(Char.IsDigit(lc_Char) || lc_Char == '+')
               {
                   lk_OutputBuffer.Append(lc_Char);
               }
           }

           string ls_Result = lk_OutputBuffer.ToString();
           if(ls_Result.StartsWith("+"))
           {
               // + начинает номер: не трогаем
               return ls_Result;
           }
           else if(ls_Result.StartsWith("00"))
           {
               // код страны указан: заменяем 00 на +
               return "+" + ls_Result.Substring(2);
           }
           else
           {
               // номер местный: заменяем код страны
               return as_CountryCode + ls_Result.TrimStart('0');
           }
       }
    }
}
