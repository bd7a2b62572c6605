/*
 * Checks MainForm's load planning against the Sim install. The tests cover switching simulator,
 * picking a model, moving the four load bars, the All, Random and None buttons, saving defaults to
 * data.ini, showing masses in KG, and the engine option that rewrites reversable_thrust in each
 * package's aircraft.cfg. Masses lists the seven displayed values in order, and Shown reads them
 * as text so that one array compares them all. A test sets a bar's Value and then calls its
 * private Scroll handler by reflection.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IniFiles;
using Xunit;

namespace RALROTIX.Tests
{
    public class PlanningTests : System.IDisposable
    {
        /// <summary>
        /// Order: OEW, fuel, pax, cargo, carry-on, ZFW, max ZFW; every mass assertion below follows
        /// it.
        /// </summary>
        static readonly string[] Masses = { "valueOEW", "valueFuelWeight", "valuePaxWeight", "valueCargoWeight", "valueCarryonWeight", "valueZFW", "valueMaxZFW" };
        readonly Sim sim = new Sim();
        MainForm form;

        public void Dispose() => sim.Dispose();

        string[] Liveries => form.Get<ListBox>("listBoxLiveries").Items.Cast<string>().ToArray();

        string[] Shown => Masses.Select(m => form.Text(m)).ToArray();

        TrackBar Bar(string name) => form.Get<TrackBar>("trackBar" + name);

        [Fact]
        public void SwitchingSimulatorLoadsTheOtherInstallsDataAndLiveries()
        {
            form = UI.Open();

            form.Call("buttonFSVersion_Click");

            Assert.Equal("FSX", form.Text("buttonFSVersion"));
            // FSX RJ70: OEW 17000, fuel 210 * 1, pax 210 * 30 = 6300, cargo 1500, bags 800; 17000
            // + 210 + 6300 + 1500 + 800 = 25810.
            Assert.Equal(new[] { "17000", "210", "6300", "1500", "800", "25810", "37000" }, Shown);
            Assert.Equal(new[] { "FSLABS FSX QW_Dispatch_RJ70", "FSX Demo Air QW_Dispatch_RJ70" }, Liveries);
            // FSX's scasim.cfg has XENGAZIMUTH_PRESENT=FALSE and expects Reverse; FS9's TRUE
            // expects Forward.
            Assert.True(form.Get<RadioButton>("radioButtonReverse").Checked);

            form.Call("buttonFSVersion_Click");

            Assert.Equal("FS9", form.Text("buttonFSVersion"));
            Assert.Equal("22647", form.Text("valueZFW"));
            // Both expected lists are in alphabetical order: "FS9 D" sorts before "FSLABS", which
            // sorts before "FSX D".
            Assert.Equal(new[] { "FS9 Demo Air QW_Dispatch_RJ70", "FSLABS FS9 QW_Dispatch_RJ70" }, Liveries);
            Assert.True(form.Get<RadioButton>("radioButtonForward").Checked);
        }

        [Fact]
        public void SelectingAModelBringsItsFolderLimitsAndData()
        {
            // Per model in the order Fuel, Pax, Cargo, Bags; the three BAe rows repeat the three
            // RJ rows. The bar maxima are in steps for fuel and pax, so 10 fuel steps are 2100 lb.
            int[][] maxima = { new[] { 10, 60, 2300, 2700 }, new[] { 20, 65, 3350, 3350 }, new[] { 30, 70, 3860, 4511 },
                               new[] { 10, 60, 2300, 2700 }, new[] { 20, 65, 3350, 3350 }, new[] { 30, 70, 3860, 4511 } };
            form = UI.Open();

            for (int i = 0; i < Sim.Packages.Length; i++)
            {
                form.Get<ComboBox>("comboBoxModel").SelectedIndex = i;

                Assert.Contains("FS9 Demo Air " + Sim.Packages[i], Liveries);
                Assert.Equal(maxima[i], new[] { "Fuel", "Pax", "Cargo", "Bags" }.Select(b => Bar(b).Maximum));
                // Fuel 210 * (3 + i) + 17 lbs comes back as whole 210-lb steps.
                Assert.Equal(new[] { 3 + i, 20 + i, 1000 + i, 500 + i }, new[] { "Fuel", "Pax", "Cargo", "Bags" }.Select(b => Bar(b).Value));
                // For i = 0, 647 lb gives 3 steps, shown as 630.
                Assert.Equal((210 * (3 + i)).ToString(), form.Text("valueFuelWeight"));
                Assert.Equal((1000 + i).ToString(), form.Text("valueCargoWeight"));
            }
        }

        [Fact]
        public void EachMassLabelNamesTheLoadBesideIt()
        {
            form = UI.Open();

            foreach (var (value, name) in new[] { ("valueFuelWeight", "Fuel Mass:"), ("valuePaxWeight", "Pax Mass:"),
                                                  ("valueCargoWeight", "Cargo Mass:"), ("valueCarryonWeight", "Carryon:") })
            {
                Control shown = form.Get<Control>(value);
                // Single fails if no other label, or more than one, shares the value's Top.
                Assert.Equal(name, form.Controls.OfType<Label>().Single(l => l != shown && l.Top == shown.Top).Text);
            }
            // Pax 4200 lbs, cargo 1000, bags 500.
            Assert.Equal(new[] { "630", "4200", "1000", "500" }, Shown.Skip(1).Take(4));
        }

        [Fact]
        public void MovingABarUpdatesItsValueTheTotalAndTheWarningAboveMaxZfw()
        {
            form = UI.Open();
            Label warning = form.Get<Label>("labelWFWarning");
            // Save Defaults stays disabled until a load changes.
            Assert.False(form.Get<Button>("buttonSaveDefaults").Enabled);

            // 16317 + 2100 + 10500 + 1583 + 500 is exactly the limit of 31000.
            foreach (var (bar, value) in new[] { ("Fuel", 10), ("Pax", 50), ("Cargo", 1583) })
            {
                Bar(bar).Value = value;
                form.Call("trackBar" + bar + "_Scroll");
            }

            // Pax 50 steps * 210 = 10500 and the bags stay at 500. A ZFW equal to the 31000 limit
            // raises no warning, so the warning is for values strictly above it.
            Assert.Equal(new[] { "16317", "2100", "10500", "1583", "500", "31000", "31000" }, Shown);
            Assert.False(warning.Visible);
            Assert.True(form.Get<Button>("buttonSaveDefaults").Enabled);

            // One more pound of bags gives 31001 and the warning.
            Bar("Bags").Value = 501;
            form.Call("trackBarBags_Scroll");

            Assert.Equal("31001", form.Text("valueZFW"));
            Assert.True(warning.Visible);
        }

        [Fact]
        public void AllMaxAllRandomAndAllMinMoveEveryBarWithinItsLimits()
        {
            form = UI.Open();
            TrackBar[] bars = new[] { "Fuel", "Pax", "Cargo", "Bags" }.Select(Bar).ToArray();

            form.Call("buttonAll_Click");
            Assert.All(bars, b => Assert.Equal(b.Maximum, b.Value));
            // At maximum: 10 * 210 = 2100 fuel, 60 * 210 = 12600 pax, cargo 2300, bags 2700; 16317
            // + 2100 + 12600 + 2300 + 2700 = 36017.
            Assert.Equal(new[] { "16317", "2100", "12600", "2300", "2700", "36017", "31000" }, Shown);
            Assert.True(form.Get<Label>("labelWFWarning").Visible);
            Assert.True(form.Get<Button>("buttonSaveDefaults").Enabled);

            form.Call("buttonRandom_Click");
            Assert.All(bars, b => Assert.InRange(b.Value, 0, b.Maximum));
            // Random values vary, so only the ranges and the 210-lb fuel step are checked.
            Assert.Equal((bars[0].Value * 210).ToString(), form.Text("valueFuelWeight"));

            form.Call("buttonNone_Click");
            Assert.All(bars, b => Assert.Equal(0, b.Value));
            // With every bar at 0, ZFW is OEW alone.
            Assert.Equal(new[] { "16317", "0", "0", "0", "0", "16317", "31000" }, Shown);
            Assert.False(form.Get<Label>("labelWFWarning").Visible);
        }

        [Fact]
        public void SaveDefaultsWritesTheLoadsInPoundsAndTheyComeBack()
        {
            form = UI.Open();
            form.Call("buttonAll_Click");

            var seen = UI.Answering(DialogResult.OK, () => form.Call("buttonSaveDefaults_Click"));

            // One confirmation box is expected, and saving disables the button again.
            Assert.Single(seen);
            Assert.False(form.Get<Button>("buttonSaveDefaults").Enabled);
            IniFile data = new IniFile(Path.Combine(sim.Fs9, "QW_Dispatch_RJ70", "data.ini"));
            // Each key's whole value is compared, so the written value must be the bare pound
            // figure.
            Assert.Equal(new[] { "2100", "12600", "2300", "2700" },
                new[] { "CASIM_def", "SASIM_def", "YASIM_def", "HOLD_def" }.Select(k => data.GetStringValue("FUEL", k, "")));

            // Switching to another model and back reloads RJ70 from data.ini, which shows that the
            // saved loads come back.
            form.Get<ComboBox>("comboBoxModel").SelectedIndex = 1;
            form.Get<ComboBox>("comboBoxModel").SelectedIndex = 0;

            Assert.Equal(new[] { "16317", "2100", "12600", "2300", "2700", "36017", "31000" }, Shown);
        }

        [Fact]
        public void KgShowsEveryMassTimes0454TruncatedWhileFilesKeepPounds()
        {
            form = UI.Open();

            form.Get<ComboBox>("comboBoxMassUnits").SelectedIndex = 1;

            Assert.Equal("Mass (Kg)", form.Text("labelMassHeading"));
            // Each value is converted, not summed: 16317 * 0.454 = 7407.9, shown as 7407. ZFW
            // 22647 * 0.454 = 10281.7 gives 10281, while the shown parts add up to only 10280.
            Assert.Equal(new[] { "7407", "286", "1906", "454", "227", "10281", "14074" }, Shown);
            UI.Answering(DialogResult.OK, () => form.Call("buttonSaveDefaults_Click"));
            IniFile data = new IniFile(Path.Combine(sim.Fs9, "QW_Dispatch_RJ70", "data.ini"));
            // Saving while in KG still writes the pound figures 630 and 4200.
            Assert.Equal("630", data.GetStringValue("FUEL", "CASIM_def", ""));
            Assert.Equal("4200", data.GetStringValue("FUEL", "SASIM_def", ""));

            form.Get<ComboBox>("comboBoxMassUnits").SelectedIndex = 0;

            Assert.Equal("Mass (Lbs)", form.Text("labelMassHeading"));
            Assert.Equal(new[] { "16317", "630", "4200", "1000", "500", "22647", "31000" }, Shown);
        }

        [Fact]
        public void EngineOptionRewritesTheThrustFlagsOfEveryPackageButTheStartRewritesNothing()
        {
            // Lowercase false on RJ70 is expected to select Reverse at start. The deleted package
            // checks that a missing folder is skipped and not recreated.
            File.WriteAllText(Path.Combine(sim.Fs9, "QW_Dispatch_RJ70", "scasim.cfg"), "[CASIM]\r\nXENGAZIMUTH_PRESENT=false\r\n");
            Directory.Delete(Path.Combine(sim.Fs9, "QW_Dispatch_146-200QT-300"), true);
            string[] packages = Sim.Packages.Where(p => p != "QW_Dispatch_146-200QT-300").ToArray();
            string[] Cfgs() => packages.Select(p => File.ReadAllText(Path.Combine(sim.Fs9, p, "aircraft.cfg"))).ToArray();
            string[] before = Cfgs();

            form = UI.Open();

            Assert.True(form.Get<RadioButton>("radioButtonReverse").Checked);
            // Opening the form alone must leave every aircraft.cfg unchanged.
            Assert.Equal(before, Cfgs());

            // RJ packages take a single flag and the other packages a "False:" list of four; the
            // one ending in 300QT gets a fifth entry equal to the RJ flag. With Forward, 146-300QT
            // expects "False:True,True,True,True,True".
            foreach (var (button, rj, others) in new[] { ("radioButtonForward", "True", "False:True,True,True,True"),
                                                         ("radioButtonReverse", "False", "False:False,False,False,False") })
            {
                form.Get<RadioButton>(button).Checked = true;

                foreach (string p in packages)
                {
                    IniFile cfg = new IniFile(Path.Combine(sim.Fs9, p, "aircraft.cfg"));
                    Assert.All(new[] { 0, 1 }, i => Assert.Equal(p.Contains("RJ") ? rj : p.EndsWith("300QT") ? others + "," + rj : others, cfg.GetStringValue("fltsim." + i, "reversable_thrust", "")));
                    // Only the existing fltsim.0 and fltsim.1 sections are rewritten; no new
                    // section appears.
                    Assert.False(cfg.SectionExists("fltsim.2", null));
                }
            }
            Assert.False(Directory.Exists(Path.Combine(sim.Fs9, "QW_Dispatch_146-200QT-300")));
        }
    }
}
