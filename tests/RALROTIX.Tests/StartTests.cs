/*
 * Tests the program's startup against the fixture install that Sim builds: they start the
 * application, read the main form's controls, and assert livery lists, weights, slider limits and
 * the simulator switch. Timers created before UI.StartApplication fire on its message loop,
 * capture form state or close the form, and the assertions run only after that call returns. xUnit
 * makes a new StartTests for each test, so each test gets a fresh Sim, disposed afterwards.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace RALROTIX.Tests
{
    public class StartTests : System.IDisposable
    {
        readonly Sim sim = new Sim();

        public void Dispose() => sim.Dispose();

        [Fact]
        public void StartShowsTheFs9InstallsRj70WithItsLiveriesLoadsAndLimits()
        {
            string[] liveries = null, values = null;
            int[] maxima = null;
            bool switchEnabled = false;
            string simText = null, model = null;
            var timer = new Timer { Interval = 100 };
            // Polls every 100 ms until a MainForm exists, then stops itself so the capture runs
            // only once.
            timer.Tick += (s, e) =>
            {
                MainForm form = Application.OpenForms.OfType<MainForm>().FirstOrDefault();
                if (form == null)
                    return;
                timer.Stop();
                liveries = form.Get<ListBox>("listBoxLiveries").Items.Cast<string>().ToArray();
                values = new[] { "valueOEW", "valueFuelWeight", "valuePaxWeight", "valueCargoWeight", "valueCarryonWeight", "valueZFW", "valueMaxZFW" }
                    .Select(c => form.Text(c)).ToArray();
                maxima = new[] { "trackBarFuel", "trackBarPax", "trackBarCargo", "trackBarBags" }
                    .Select(t => form.Get<TrackBar>(t).Maximum).ToArray();
                switchEnabled = form.Get<Button>("buttonFSVersion").Enabled;
                simText = form.Text("buttonFSVersion");
                model = form.Text("comboBoxModel");
                // Closing the form lets UI.StartApplication return, so the assertions below can
                // run.
                form.Close();
            };
            timer.Start();

            UI.StartApplication();

            Assert.Equal(new[] { "FS9 Demo Air QW_Dispatch_RJ70", "FSLABS FS9 QW_Dispatch_RJ70" }, liveries);
            // Fuel 647 lbs is read as 3 steps of 210; OEW 16317 + 630 + 4200 + 1000 + 500.
            Assert.Equal(new[] { "16317", "630", "4200", "1000", "500", "22647", "31000" }, values);
            Assert.Equal(new[] { 10, 60, 2300, 2700 }, maxima);
            Assert.True(switchEnabled);
            Assert.Equal("FS9", simText);
            Assert.Equal("RJ70", model);
        }

        [Fact]
        public void WithoutAnInstallTheProgramShowsItsErrorAndCloses()
        {
            // Calls Sim.Register with two nulls, the case this test treats as having no install.
            Sim.Register(null, null);
            bool stillOpen = false;
            // Should the program stay open, this ends it after a while so the test fails instead
            // of hanging.
            var guard = new Timer { Interval = 3000 };
            guard.Tick += (s, e) =>
            {
                guard.Stop();
                // ToList copies the open forms first, because closing one changes
                // Application.OpenForms while it is being iterated.
                foreach (MainForm f in Application.OpenForms.OfType<MainForm>().Where(f => !f.IsDisposed).ToList())
                {
                    stillOpen = true;
                    f.Close();
                }
            };
            guard.Start();

            // seen holds the dialog texts answered with OK while the program ran; exactly one
            // error message is expected.
            var seen = UI.Answering(DialogResult.OK, UI.StartApplication);
            guard.Dispose();

            Assert.Equal(new[] { "Installation Error: This program requires FSLabs BAe 146 to be installed." }, seen);
            // False means the program closed itself before the 3-second guard fired.
            Assert.False(stillOpen);
        }

        [Fact]
        public void AKeyWhoseFolderIsGoneIsIgnoredAndASingleInstallCannotBeSwitched()
        {
            // Only the FS9 folder is removed, so FSX is the one install left, and the switch
            // button shows it and is disabled.
            Directory.Delete(sim.Fs9, true);

            MainForm form = UI.Open();

            Assert.Equal("FSX", form.Text("buttonFSVersion"));
            Assert.False(form.Get<Button>("buttonFSVersion").Enabled);
            Assert.Contains("FSX Demo Air QW_Dispatch_RJ70", form.Get<ListBox>("listBoxLiveries").Items.Cast<string>());
        }
    }
}
