/*
 * Builds a Param from up to three command-line arguments, falling back to 1000, MHz and 10MHz. It
 * passes the Param through DataShareObjeclpc while a console handler is subscribed, then prints
 * what Setting holds. Finally it unsubscribes and sends a second Param of zeros to show what
 * Setting keeps afterwards.
 */
using System;

namespace Rendalor.IO.Demo.Example
{
    /// <summary>
    /// One short example of the caller's part of DataShareObjeclpc.
    /// Usage: Rendalor.IO.Demo.Example.exe [frequency] [unit] [span], e.g. 1500 MHz 20MHz
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Param setting = new Param();
            setting.frequency = (args.Length > 0) ? args[0] : "1000";
            // Parsing ignores case, so "mhz" is accepted; a name that FreqUnit lacks makes
            // Enum.Parse throw and ends the program.
            setting.freq_unit = (args.Length > 1) ? (FreqUnit)Enum.Parse(typeof(FreqUnit), args[1], true) : FreqUnit.MHz;
            setting.span = (args.Length > 2) ? args[2] : "10MHz";

            DataShareObjeclpc share = new DataShareObjeclpc();
            DataShareObjeclpc.UpdateSettingEventHandler handler = e => Console.WriteLine("Handler received:  " + Describe(e.Setting));
            share.OnSettingParamEventHandler += handler;
            share.UpdateSettingParameter(setting);
            Console.WriteLine("Setting holds:     " + Describe(share.Setting));

            // Removal only works because the very delegate instance that was added is passed here.
            share.OnSettingParamEventHandler -= handler;
            Param later = new Param();
            later.frequency = "0";
            later.span = "0";
            share.UpdateSettingParameter(later);
            Console.WriteLine("After unsubscribing, an update leaves Setting as: " + Describe(share.Setting));
        }

        private static string Describe(Param setting)
        {
            return setting.frequency + " " + setting.freq_unit + ", span " + setting.span;
        }
    }
}
