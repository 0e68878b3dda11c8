/*
 * Connects the IDE process to a QA harness that records what the program does. The harness starts
 * the IDE with the switch /QAActionReportingAddress followed by the address of its
 * IActionReportingService endpoint (a plain HTTP binding). Initialize, given the IDE's command line
 * split into arguments, reports the startup with the whole command line to that address.
 * Without the switch, or when the channel cannot be made, nothing is reported.
 */
using System;
using System.ServiceModel;
using Telerik.JustCode.Common;

namespace Telerik.JustCode.Application
{
    public static class QAActionReporter
    {
        private const string AddressSwitch = "QAActionReportingAddress";

        public static void Initialize(string[] arguments)
        {
            string address = GetAddress(arguments);
            if (address == null)
            {
                return;
            }

            try
            {
                var factory = new ChannelFactory<IActionReportingService>(new BasicHttpBinding(), new EndpointAddress(address));
                factory.CreateChannel().Report("Startup", string.Join(" ", arguments));
                factory.Close();
            }
            catch (Exception ex)
            {
                Logger.LogException(ex, "QA action reporting could not connect to " + address);
            }
        }

        /// <summary>
        /// The argument after the switch, which may be written with '/' or '-' in any case; null
        /// when the switch is missing or last.
        /// </summary>
        private static string GetAddress(string[] arguments)
        {
            if (arguments == null)
            {
                return null;
            }

            for (int i = 0; i < arguments.Length - 1; i++)
            {
                string argument = arguments[i];
                if (argument.Length > 1 && (argument[0] == '/' || argument[0] == '-') &&
                    string.Equals(argument.Substring(1), AddressSwitch, StringComparison.OrdinalIgnoreCase))
                {
                    return arguments[i + 1];
                }
            }

            return null;
        }
    }
}
