/*
 * Flag set of weekdays plus Holiday stored in a short; values combine bitwise, so Monday|Friday is
 * 34 and All is 255.
 */
using System;

namespace Dralevio.Longinus.Server.Components.QuaraFen
{
    [Flags]
    public enum Weekday : short
    {
        None = 0,
        Sunday = 1,
        Monday = 2,
        Tuesday = 4,
        Wednesday = 8,
        Thursday = 16,
        Friday = 32,
        Saturday = 64,
        Holiday = 128,
        All = Sunday | Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Holiday,
    }
}
