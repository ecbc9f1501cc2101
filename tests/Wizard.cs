using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PostInstall;

// Globals and the machine folder are one for all tests.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace PostInstall.Tests
{
    /// <summary>
    /// Drives the wizard pages as the program and the user do, on a machine folder of its own.
    /// </summary>
    static class Wizard
    {
        public static string Machine(string printers, string devices = "")
        {
            string folder = Path.Combine(Path.GetTempPath(), "PostInstall.Tests", Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "printers.txt"), printers);
            File.WriteAllText(Path.Combine(folder, "devices.txt"), devices);
            Environment.SetEnvironmentVariable("STUB_MACHINE_DIR", folder);
            return folder;
        }

        public static void Printer(string name, string port, string language, string pnpID = "IntermecPX4iIPL")
        {
            Globals.PrinterName = name;
            Globals.PrinterPort = port;
            Globals.PrinterLanguage = language;
            Globals.PrinterModel = "PX4";
            Globals.PrinterPnPID = pnpID;
        }

        public static string Text(string key)
        {
            return AppLocalization.Globals.GetString(key);
        }

        public static object Call(object target, string method, params object[] args)
        {
            Type type = target as Type ?? target.GetType();
            return type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance)
                .Invoke(target is Type ? null : target, args);
        }

        public static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
        }

        /// <summary>
        /// The timer's ticks, as many as asked.
        /// </summary>
        public static void Tick(ChangeLanguage page, int ticks)
        {
            for (int i = 0; i < ticks; i++)
            {
                Call(page, "timerProgress_Tick", null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Runs show while a timer closes each form that it opens, and returns what each showed:
        /// its type and the texts of its visible controls.
        /// </summary>
        public static List<string> CloseForms(Action show)
        {
            List<string> seen = new List<string>();
            using (Timer closer = new Timer { Interval = 100 })
            {
                closer.Tick += (sender, e) =>
                {
                    foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                    {
                        seen.Add(form.GetType().Name + ": " + Texts(form));
                        form.Close();
                    }
                };
                closer.Start();
                show();
            }
            return seen;
        }

        private static string Texts(Control control)
        {
            return control.Text + string.Concat(control.Controls.Cast<Control>().Where(c => c.Visible).Select(c => " | " + Texts(c)));
        }
    }
}
