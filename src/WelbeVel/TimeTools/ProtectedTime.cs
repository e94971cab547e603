/*
 * Gives the current UTC time, read from the system clock.
 */
using System;

namespace WelbeVel.TimeTools
{
    public static class ProtectedTime
    {
        public static DateTime GetUTCTime()
        {
            return DateTime.UtcNow;
        }
    }
}
