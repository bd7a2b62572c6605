/*
 * What the tests share: a plain FS9 and FSX install of the aircraft in a temporary folder,
 * registered where MainForm.DetectSimulators looks; a per-test folder for the editor file; access
 * to MainForm's private members; and a timer that answers the modal forms an action opens.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using RALROTIX;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RALROTIX.Tests
{
    public class Sim : IDisposable
    {
        public static readonly string[] Packages = { "QW_Dispatch_RJ70", "QW_Dispatch_RJ85", "QW_Dispatch_RJ100",
            "QW_Dispatch_146-100QT-200-85", "QW_Dispatch_146-200QT-300", "QW_Dispatch_146-300QT" };
        const string Fs9Key = @"SOFTWARE\Aerosoft\Fslabs\Airbus_Systems\BAe_146_AI";
        const string FsxKey = @"Software\FSLabs\Airbus_Systems\BAe_146";

        readonly string[] previous;
        public readonly string Root = Path.Combine(Path.GetTempPath(), "ralrotix-test-" + Guid.NewGuid().ToString("N"));
        public string Fs9 => Path.Combine(Root, "FS9", "SimObjects", "Airplanes", "FStoDes_BAE_146-300");
        public string Fsx => Path.Combine(Root, "FSX", "SimObjects", "Airplanes", "FStoDes_BAE_146-300", "SimObjects");

        /// <summary>
        /// Both installs, registered until Dispose puts back what was there. Package i of FS9 holds fuel 210 * (3 + i) + 17, pax
        /// 210 * (20 + i), cargo 1000 + i and bags 500 + i; FSX holds other loads and limits.
        /// </summary>
        public Sim()
        {
            for (int i = 0; i < Packages.Length; i++)
            {
                Package(Path.Combine(Fs9, Packages[i]), "FS9", 210 * (3 + i) + 17, 210 * (20 + i), 1000 + i, 500 + i, 16317, 31000, "TRUE");
                Package(Path.Combine(Fsx, Packages[i]), "FSX", 210 * (1 + i), 210 * (30 + i), 1500 + i, 800 + i, 17000, 37000, "FALSE");
            }
            previous = new[] { Get(Registry.LocalMachine, Fs9Key, "sim_folder_path"), Get(Registry.CurrentUser, FsxKey, "SimPath") };
            Register(Path.Combine(Root, "FS9"), Path.Combine(Root, "FSX"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Root, "config"));
        }

        static void Package(string dir, string sim, int fuel, int pax, int cargo, int bags, int oew, int mzfw, string thrust)
        {
            string name = Path.GetFileName(dir);
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "aircraft.cfg"),
                $"[fltsim.0]\r\ntitle=FSLABS {sim} {name}\r\ntexture=House\r\natc_id=G-FSLB\r\n\r\n" +
                $"[fltsim.1]\r\ntitle={sim} Demo Air {name}\r\ntexture=DemoAir\r\natc_id=G-DEMO\r\n");
            File.WriteAllText(Path.Combine(dir, "data.ini"),
                $"[FUEL]\r\nCASIM_def={fuel},0,8306\r\nSASIM_def={pax},0\r\nYASIM_def={cargo}\t0\r\nHOLD_def={bags}\r\n" +
                $"[WEIGHTS]\r\nOEW={oew}\r\nMZFW={mzfw}\r\n");
            File.WriteAllText(Path.Combine(dir, "scasim.cfg"), $"[CASIM]\r\nXENGAZIMUTH_PRESENT={thrust}\r\n");
        }

        /// <summary>Registers the given roots; null removes that key.</summary>
        public static void Register(string fs9Root, string fsxRoot)
        {
            Set(Registry.LocalMachine, Fs9Key, "sim_folder_path", fs9Root);
            Set(Registry.CurrentUser, FsxKey, "SimPath", fsxRoot);
        }

        static string Get(RegistryKey hive, string key, string name)
        {
            using (RegistryKey k = hive.OpenSubKey(key))
                return (string)k?.GetValue(name);
        }

        static void Set(RegistryKey hive, string key, string name, string value)
        {
            if (value == null)
            {
                hive.DeleteSubKeyTree(key, false);
                return;
            }
            using (RegistryKey k = hive.CreateSubKey(key))
                k.SetValue(name, value);
        }

        public string EditorFile => Path.Combine(Root, "config", "QW_Media_Studio", "QWFuelEditor.ini");

        public void Dispose()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
            Directory.Delete(Root, true);
            Register(previous[0], previous[1]);
        }
    }

    public static class UI
    {
        /// <summary>Shows a new MainForm, which runs MainForm_Load.</summary>
        public static MainForm Open()
        {
            MainForm form = new MainForm();
            form.Show();
            return form;
        }

        public static T Get<T>(this object o, string field) =>
            (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        public static string Text(this MainForm form, string control) => form.Get<Control>(control).Text;

        public static object Call(this object o, string method, params object[] args)
        {
            MethodInfo m = o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                return m.Invoke(o, m.GetParameters().Length == 2 && args.Length == 0 ? new object[] { null, EventArgs.Empty } : args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Runs action while a timer hands each modal form it opens to answer, which must close it.
        /// Returns each form's caption and, for a message box, its text.
        /// </summary>
        public static List<string> Answering(Action<Form> answer, Action action)
        {
            var seen = new List<string>();
            var handled = new HashSet<Form>();
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    {
                        if (f.Modal && handled.Add(f))
                        {
                            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                            seen.Add(f.Text + ": " + text?.GetValue(f));
                            answer(f);
                        }
                    }
                };
                timer.Start();
                action();
            }
            return seen;
        }

        /// <summary>Answers every message box with reply.</summary>
        public static List<string> Answering(DialogResult reply, Action action) =>
            Answering(f => f.DialogResult = reply, action);

        /// <summary>The Start job as the program joins it: AppLauncher runs MainForm until it closes.</summary>
        public static void StartApplication()
        {
            typeof(MainForm).Assembly.GetType("Startup.AppLauncher")
                .GetMethod("StartApplication", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);
        }
    }
}
