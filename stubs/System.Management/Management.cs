// Stand-in for WMI's System.Management on Linux: the Win32_Printer queries that PostInstall sends,
// answered from printers.txt (NAME<TAB>PORT<TAB>WORKOFFLINE<TAB>DRIVER) in the machine folder
// named by STUB_MACHINE_DIR (README.md).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace System.Management
{
    public class ManagementObjectSearcher
    {
        private static readonly Regex printerQuery = new Regex(@"^SELECT \* FROM Win32_Printer(?: WHERE Name = '((?:[^'\\]|\\.)*)')?$");
        private readonly Match query;

        /// <summary>
        /// The scope argument is ignored in this stub. In System.Management it names the WMI
        /// namespace to query.
        /// </summary>
        public ManagementObjectSearcher(string scope, string queryString)
        {
            query = printerQuery.Match(queryString);
            if (!query.Success)
            {
                // Any other query throws here, while the real searcher accepts any WQL query.
                throw new NotSupportedException("Not a query of this stand-in: " + queryString);
            }
        }

        public ManagementObjectCollection Get()
        {
            string name = Regex.Replace(query.Groups[1].Value, @"\\(.)", "$1");
            return new ManagementObjectCollection(ManagementObject.ReadPrinters()
                .Where(printer => !query.Groups[1].Success || string.Equals(printer[0], name, StringComparison.OrdinalIgnoreCase))
                .Select(printer => new ManagementObject(printer)).ToList());
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public int Count
        {
            get { return objects.Count; }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    /// <summary>
    /// One Win32_Printer: the fields of its line in printers.txt.
    /// </summary>
    public class ManagementObject
    {
        private readonly string[] printer;

        internal ManagementObject(string[] printer)
        {
            this.printer = printer;
        }

        public object this[string propertyName]
        {
            get
            {
                switch (propertyName)
                {
                    case "DeviceID": return printer[0];
                    case "PortName": return printer[1];
                    case "WorkOffLine": return bool.Parse(printer[2]);
                    // Other Win32_Printer properties throw NotSupportedException in this stub. The
                    // real indexer returns them and throws ManagementException only for names the
                    // class lacks.
                    default: throw new NotSupportedException("Not a property of this stand-in: " + propertyName);
                }
            }
        }

        public object InvokeMethod(string methodName, object[] args)
        {
            if (methodName != "RenamePrinter")
            {
                throw new NotSupportedException("Not a method of this stand-in: " + methodName);
            }
            // The spooler refuses a name that another printer holds: ERROR_PRINTER_ALREADY_EXISTS.
            if (ReadPrinters().Any(line => string.Equals(line[0], (string)args[0], StringComparison.OrdinalIgnoreCase)))
            {
                return 1802u;
            }
            string oldName = printer[0];
            printer[0] = (string)args[0];
            File.WriteAllLines(PrintersFile, ReadPrinters().Select(line => string.Join("\t", line[0] == oldName ? printer : line)));
            return 0u;
        }

        private static string PrintersFile
        {
            get { return Path.Combine(Environment.GetEnvironmentVariable("STUB_MACHINE_DIR"), "printers.txt"); }
        }

        internal static IEnumerable<string[]> ReadPrinters()
        {
            return File.ReadAllLines(PrintersFile).Where(line => line != "").Select(line => line.Split('\t'));
        }
    }
}
