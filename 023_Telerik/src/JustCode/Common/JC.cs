/*
 * Runs a delegate and swallows any exception it throws: Try passes it to Logger.LogException,
 * which also reports it to exception listeners, while TrySilently only logs it.
 */
using System;

namespace Telerik.JustCode.Common
{
    public static class JC
    {
        public static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex);
            }
        }

        public static void TrySilently(Action action)
        {
            try
            {
                action();
            }
            catch (Exception ex)
            {
                Logger.LogSilently(ex);
            }
        }
    } 
}
