// Stand-in for the driver installer program DriverWizard.exe on Linux. It installs and removes
// printers in printers.txt (NAME<TAB>PORT<TAB>WORKOFFLINE<TAB>DRIVER) in the machine folder named
// by STUB_MACHINE_DIR (README.md):
//   DriverWizard install /name:"N" /model:"M" /port:"P"   adds printer N, online, on port P with driver M,
//                                                         and fails, as the spooler does, where N is taken
//   DriverWizard remove /printer:"N"                      removes printer N
using System;
using System.IO;
using System.Linq;

namespace DriverWizard
{
    static class Program
    {
        static int Main(string[] args)
        {
            string printers = Path.Combine(Environment.GetEnvironmentVariable("STUB_MACHINE_DIR"), "printers.txt");
            var options = args.Skip(1).Select(arg => arg.Split(new[] { ':' }, 2)).ToDictionary(option => option[0], option => option[1]);
            if (args[0] == "install")
            {
                if (File.ReadAllLines(printers).Any(line => string.Equals(line.Split('\t')[0], options["/name"], StringComparison.OrdinalIgnoreCase)))
                {
                    Console.Error.WriteLine("A printer named " + options["/name"] + " exists already");
                    return 1;
                }
                File.AppendAllText(printers, options["/name"] + "\t" + options["/port"] + "\tFalse\t" + options["/model"] + "\n");
            }
            else if (args[0] == "remove")
            {
                File.WriteAllLines(printers, File.ReadAllLines(printers).Where(line => line.Split('\t')[0] != options["/printer"]));
            }
            else
            {
                Console.Error.WriteLine("DriverWizard install /name:\"N\" /model:\"M\" /port:\"P\" | remove /printer:\"N\"");
                return 1;
            }
            return 0;
        }
    }
}
