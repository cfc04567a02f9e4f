/*
 * Formats a byte count as a human-readable size using binary steps of 1024, with up to two
 * decimals.
 */
using System;
using QuaraFen.Shared;

namespace QuaraFen.Shared
{
    public class MemoryUnitConverter
    {
        static string[] extension = new string[] {
            "B", "KB", "MB", "GB", "TB", "PB"
        };

        static string[] longExtension = new string[] {
            "Byte", "Kilobyte", "Megabyte", "Gigabyte", "Terabyte", "Petabyte"
        };

        public static string BytesToString(long memoryInBytes, bool useLongNames)
        {
            double accumulator = memoryInBytes;

            int i = 0;
            // Divides by 1024 per unit step: 1536 gives "1.5 KB" and 1048576 gives "1 MB", while
            // values under 1024, negatives included, stay in bytes.
            while (i < extension.Length && accumulator >= 1024)
            {
                accumulator /= 1024;
                ++i;
            }

            return accumulator.ToString("0.##") + " " + (useLongNames ? longExtension[i] : extension[i]);
        }
    }
}
