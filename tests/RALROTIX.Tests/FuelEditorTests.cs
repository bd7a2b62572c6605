/*
 * Drives the fuel/payload editor through MainForm and checks both the editor file and MainForm's
 * totals. Values entered in pounds are written as they are, values in KG are shown converted and
 * written back in pounds, and Cancel leaves the file byte for byte as it was. Each test builds a
 * fresh Sim install and disposes it afterwards. Edit opens the dialog through MainForm's private
 * click handler, and UI.Answering's timer fills in the dialog and closes it while that call is
 * blocked.
 */
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace RALROTIX.Tests
{
    public class FuelEditorTests : System.IDisposable
    {
        readonly Sim sim = new Sim();
        MainForm form;

        public void Dispose() => sim.Dispose();

        /// <summary>Opens the editor from MainForm; edit gets the dialog's three fields, then it is closed with button.</summary>
        void Edit(string button, System.Action<NumericUpDown, NumericUpDown, NumericUpDown> edit)
        {
            UI.Answering(f =>
            {
                // The fields are read by name from the dialog's private members, so renaming them
                // in FuelDlg breaks this helper.
                edit(f.Get<NumericUpDown>("numericFuelWeight"), f.Get<NumericUpDown>("numericOtherWeight"), f.Get<NumericUpDown>("numericPayloadWeight"));
                f.Get<Button>(button).PerformClick();
            }, () => form.Call("buttonFuelEditor_Click"));
        }

        [Fact]
        public void EditorValuesInPoundsAreWrittenAndAddedToTheTotal()
        {
            form = UI.Open();
            Edit("buttonOK", (fuel, other, payload) => { fuel.Value = 100; other.Value = 200; payload.Value = 300; });

            // The three editor values, 100 + 200 + 300, give 600. ZFW is the RJ70 default of 22647
            // plus those 600 lb.
            Assert.Equal("600", form.Text("valueUsableFuel"));
            Assert.Equal("23247", form.Text("valueZFW"));
            string ini = File.ReadAllText(sim.EditorFile);
            Assert.Contains("FuelWeight=100", ini);
            Assert.Contains("OtherWeight=200", ini);
            Assert.Contains("PayloadWeight=300", ini);
        }

        [Fact]
        public void InKgTheEditorShowsKilogramsAndWritesPounds()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(sim.EditorFile));
            // 220 lb is stored so that it shows as a whole 100 kg (220 * 0.454 = 99.88) and
            // divides back to 220.
            File.WriteAllText(sim.EditorFile, "[FuelEditor]\r\nFuelWeight=220\r\n");
            form = UI.Open();
            form.Get<ComboBox>("comboBoxMassUnits").SelectedIndex = 1;
            decimal shownFuel = -1, shownOther = -1;

            Edit("buttonOK", (fuel, other, payload) => { shownFuel = fuel.Value; shownOther = other.Value; other.Value = 227; });

            Assert.Equal(100, shownFuel);
            // OtherWeight is absent from the file, so it reads as 0.
            Assert.Equal(0, shownOther);
            string ini = File.ReadAllText(sim.EditorFile);
            Assert.Contains("FuelWeight=220", ini);
            // The 227 kg entered for Other divides to 500 lb; FuelWeight, left untouched, stays
            // 220.
            Assert.Contains("OtherWeight=500", ini);
            Assert.Contains("PayloadWeight=0", ini);
            // 220 + 500 + 0 = 720 lb, and 720 * 0.454 = 326.88, which MainForm is expected to show
            // truncated as 326.
            Assert.Equal("326", form.Text("valueUsableFuel"));
            form.Get<ComboBox>("comboBoxMassUnits").SelectedIndex = 0;
            Assert.Equal("720", form.Text("valueUsableFuel"));
            // 22647 + 720 = 23367.
            Assert.Equal("23367", form.Text("valueZFW"));
        }

        [Fact]
        public void CancelWritesNothing()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(sim.EditorFile));
            File.WriteAllText(sim.EditorFile, "[FuelEditor]\r\nFuelWeight=50\r\n");
            form = UI.Open();

            Edit("buttonCancel", (fuel, other, payload) => { fuel.Value = 900; other.Value = 900; });

            // The whole text is compared, so even rewriting the same values in another layout
            // would fail.
            Assert.Equal("[FuelEditor]\r\nFuelWeight=50\r\n", File.ReadAllText(sim.EditorFile));
            Assert.Equal("50", form.Text("valueUsableFuel"));
        }
    }
}
