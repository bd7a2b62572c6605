/*
 * Edits the three extra masses of the per-user editor file (section FuelEditor: FuelWeight,
 * OtherWeight and PayloadWeight, whole pounds). They are shown in the unit that MainForm passes
 * in, and OK writes them back in pounds; Cancel writes nothing.
 */
using System;
using System.Windows.Forms;

using IniFiles;

namespace RALROTIX
{
    public class FuelDlg : Form
    {
        private System.Windows.Forms.Label labelFuelWeight;
        private System.Windows.Forms.NumericUpDown numericFuelWeight;
        private System.Windows.Forms.Label labelOtherWeight;
        private System.Windows.Forms.NumericUpDown numericOtherWeight;
        private System.Windows.Forms.Label labelPayloadWeight;
        private System.Windows.Forms.NumericUpDown numericPayloadWeight;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;

        /// <summary>
        /// The editor file, read in the constructor and reopened by buttonOK_Click so that OK
        /// writes to the same file it read.
        /// </summary>
        string path;
        /// <summary>
        /// Fixed at construction; ConvertMass and ToPounds both branch on KG alone, so display and
        /// write-back use the same unit.
        /// </summary>
        Units units;

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.labelFuelWeight = new System.Windows.Forms.Label();
            this.numericFuelWeight = new System.Windows.Forms.NumericUpDown();
            this.labelOtherWeight = new System.Windows.Forms.Label();
            this.numericOtherWeight = new System.Windows.Forms.NumericUpDown();
            this.labelPayloadWeight = new System.Windows.Forms.Label();
            this.numericPayloadWeight = new System.Windows.Forms.NumericUpDown();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numericFuelWeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericOtherWeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPayloadWeight)).BeginInit();
            this.SuspendLayout();
            // 
            // labelFuelWeight
            // 
            this.labelFuelWeight.AutoSize = true;
            this.labelFuelWeight.Location = new System.Drawing.Point(12, 14);
            this.labelFuelWeight.Name = "labelFuelWeight";
            this.labelFuelWeight.Text = "Fuel Mass";
            // 
            // numericFuelWeight
            // 
            this.numericFuelWeight.Location = new System.Drawing.Point(128, 12);
            this.numericFuelWeight.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numericFuelWeight.Name = "numericFuelWeight";
            this.numericFuelWeight.Size = new System.Drawing.Size(100, 20);
            this.numericFuelWeight.TabIndex = 0;
            // 
            // labelOtherWeight
            // 
            this.labelOtherWeight.AutoSize = true;
            this.labelOtherWeight.Location = new System.Drawing.Point(12, 40);
            this.labelOtherWeight.Name = "labelOtherWeight";
            this.labelOtherWeight.Text = "Other Mass";
            // 
            // numericOtherWeight
            // 
            this.numericOtherWeight.Location = new System.Drawing.Point(128, 38);
            this.numericOtherWeight.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numericOtherWeight.Name = "numericOtherWeight";
            this.numericOtherWeight.Size = new System.Drawing.Size(100, 20);
            this.numericOtherWeight.TabIndex = 1;
            // 
            // labelPayloadWeight
            // 
            this.labelPayloadWeight.AutoSize = true;
            this.labelPayloadWeight.Location = new System.Drawing.Point(12, 66);
            this.labelPayloadWeight.Name = "labelPayloadWeight";
            this.labelPayloadWeight.Text = "Payload Mass";
            // 
            // numericPayloadWeight
            // 
            this.numericPayloadWeight.Location = new System.Drawing.Point(128, 64);
            this.numericPayloadWeight.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this.numericPayloadWeight.Name = "numericPayloadWeight";
            this.numericPayloadWeight.Size = new System.Drawing.Size(100, 20);
            this.numericPayloadWeight.TabIndex = 2;
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(72, 98);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 3;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(153, 98);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 4;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // FuelDlg
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(240, 133);
            this.Controls.Add(this.labelFuelWeight);
            this.Controls.Add(this.numericFuelWeight);
            this.Controls.Add(this.labelOtherWeight);
            this.Controls.Add(this.numericOtherWeight);
            this.Controls.Add(this.labelPayloadWeight);
            this.Controls.Add(this.numericPayloadWeight);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FuelDlg";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Fuel/Payload Editor";
            ((System.ComponentModel.ISupportInitialize)(this.numericFuelWeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericOtherWeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericPayloadWeight)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// Fills the three fields from the file at path in the given unit; missing keys read as 0.
        /// </summary>
        public FuelDlg(string path, Units units)
        {
            InitializeComponent();

            this.path = path;
            this.units = units;

            // Any unit other than KG is labelled Lbs; the suffix is appended to the designer text,
            // so "Fuel Mass" becomes "Fuel Mass (Kg)".
            string unit = (units == Units.KG) ? @" (Kg)" : @" (Lbs)";
            labelFuelWeight.Text += unit;
            labelOtherWeight.Text += unit;
            labelPayloadWeight.Text += unit;

            IniFile editorIni = new IniFile(path);
            // Stored values must be whole numbers: Convert.ToInt32 throws on text such as "12.5".
            // The converted value must also lie within the control's range of 0 to 1000000, or the
            // Value setter throws.
            numericFuelWeight.Value = ConvertMass(Convert.ToInt32(editorIni.GetStringValue("FuelEditor", "FuelWeight", "0")));
            numericOtherWeight.Value = ConvertMass(Convert.ToInt32(editorIni.GetStringValue("FuelEditor", "OtherWeight", "0")));
            numericPayloadWeight.Value = ConvertMass(Convert.ToInt32(editorIni.GetStringValue("FuelEditor", "PayloadWeight", "0")));
        }

        /// <summary>
        /// Pounds to the display unit: KG is pounds times 0.454, rounded, so that a value entered in
        /// KG reads back the same and an untouched field writes back what it read.
        /// </summary>
        private int ConvertMass(int mass)
        {
            if (units == Units.KG)
            {
                // Worked example: 220 lb times 0.454 is 99.88, which rounds to 100 kg; Math.Round
                // sends exact halves to the even neighbour.
                return (int)Math.Round((double)mass * 0.454);
            }
            return mass;
        }

        /// <summary>
        /// A displayed value back in whole pounds; a KG entry is divided by 0.454 and rounded.
        /// </summary>
        private int ToPounds(decimal value)
        {
            if (units == Units.KG)
            {
                // Worked example: 227 kg / 0.454 = 500 lb, and the 100 kg shown for a stored 220
                // gives 220.26, which rounds back to 220.
                return (int)Math.Round((double)value / 0.454);
            }
            // In pounds the cast drops any fraction instead of rounding it.
            return (int)value;
        }

        /// <summary>
        /// Writes the three values back as whole pounds; the button's DialogResult then closes the
        /// dialog with OK.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            // Only OK has a Click handler, so closing with Cancel or Escape never reaches these
            // writes.
            IniFile editorIni = new IniFile(path);
            editorIni.SetValue("FuelEditor", "FuelWeight", ToPounds(numericFuelWeight.Value).ToString());
            editorIni.SetValue("FuelEditor", "OtherWeight", ToPounds(numericOtherWeight.Value).ToString());
            editorIni.SetValue("FuelEditor", "PayloadWeight", ToPounds(numericPayloadWeight.Value).ToString());
        }
    }
}
