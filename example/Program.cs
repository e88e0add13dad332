using System;
using Agilent.TMFramework.InstrumentIO;

namespace Example
{
    /// <summary>
    /// Opens the instrument at the address on the command line (GPIB0::22::INSTR when none),
    /// writes a line and a list of numbers, reads each back, prints them and closes.
    /// </summary>
    public class Program
    {
        public static void Main(string[] args)
        {
            string address = args.Length > 0 ? args[0] : "GPIB0::22::INSTR";

            DirectIO instrument = new DirectIO(address);
            try
            {
                Console.WriteLine("Opened {0}", instrument.Address);

                string line = "*IDN?";
                instrument.WriteLine(line);
                Console.WriteLine("Wrote \"{0}\", read \"{1}\"", line, instrument.Read());

                double[] values = { 1.5, -2.25, 1000 };
                instrument.WriteList(values);
                double[] readValues = instrument.ReadListAsDoubleArray();
                Console.WriteLine("Wrote {0}, read {1}", Join(values), Join(readValues));
            }
            finally
            {
                instrument.Close();
            }
        }

        private static string Join(double[] values)
        {
            string[] items = new string[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                items[i] = values[i].ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            return string.Join(",", items);
        }
    }
}
