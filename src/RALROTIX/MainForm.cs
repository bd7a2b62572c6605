/*
 * Runs a single window that finds the simulator install through two registry keys, then reads and
 * writes files under the chosen aircraft folder. It uses aircraft.cfg for the livery list and
 * thrust flags, data.ini for default loads and weight limits, and scasim.cfg for the current
 * thrust setting. Control flows from MainForm_Load through DetectSimulators, SetSimVersion and
 * SelectModel, which set airplanesFolder and modelFolder; every later file path is built from
 * these two fields, so they must be set before any handler touches a file. The four trackbars
 * drive shared weight fields held in pounds, and FormatMass converts only for display, so files
 * always receive pounds. UpdateTotal adds those fields to an extra mass read from a per-user
 * editor file and flags the sum when it passes the zero-fuel limit, while livery zip packages are
 * path-checked before extraction and then get a new fltsim section.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Microsoft.Win32;

using IniFiles;

using Ionic.Zip;

namespace RALROTIX
{
    /// <summary>
    /// Holds all state as instance fields that the handlers share instead of passing values, so the
    /// order in which MainForm_Load and SelectModel run decides which paths and limits every other
    /// handler sees.
    /// </summary>
    public class MainForm : Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.PictureBox pictureBoxAircraft;
        private System.Windows.Forms.TrackBar trackBarFuel;
        private System.Windows.Forms.Label labelFuel;
        private System.Windows.Forms.ProgressBar progressBarFuel;
        private System.Windows.Forms.ProgressBar progressBarPax;
        private System.Windows.Forms.Label labelPax;
        private System.Windows.Forms.TrackBar trackBarPax;
        private System.Windows.Forms.ProgressBar progressBarBags;
        private System.Windows.Forms.Label labelBags;
        private System.Windows.Forms.TrackBar trackBarBags;
        private System.Windows.Forms.ProgressBar progressBarCargo;
        private System.Windows.Forms.Label labelCargo;
        private System.Windows.Forms.TrackBar trackBarCargo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button buttonAll;
        private System.Windows.Forms.Button buttonRandom;
        private System.Windows.Forms.Button buttonNone;
        private System.Windows.Forms.Label labelOEW;
        private System.Windows.Forms.Label valueOEW;
        private System.Windows.Forms.Label valueFuelWeight;
        private System.Windows.Forms.Label labelFuelWeight;
        private System.Windows.Forms.Label valuePaxWeight;
        private System.Windows.Forms.Label labelPaxWeight;
        private System.Windows.Forms.Label valueCargoWeight;
        private System.Windows.Forms.Label labelCargoWeight;
        private System.Windows.Forms.Label valueCarryonWeight;
        private System.Windows.Forms.Label labelCarryonWeight;
        private System.Windows.Forms.Label valueZFW;
        private System.Windows.Forms.Label labelZFW;
        private System.Windows.Forms.Label valueMaxZFW;
        private System.Windows.Forms.Label labelMaxZFW;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private System.Windows.Forms.Button buttonSaveDefaults;
        private System.Windows.Forms.PictureBox pictureBoxLogo;
        private System.Windows.Forms.Label valueUsableFuel;
        private System.Windows.Forms.Label labelUsableFuel;
        private System.Windows.Forms.Panel panelLine1;
        private System.Windows.Forms.Label labelWFWarning;
        private System.Windows.Forms.Label labelMassHeading;
        private System.Windows.Forms.Button buttonFSVersion;
        private System.Windows.Forms.Label labelModel;
        private System.Windows.Forms.ComboBox comboBoxModel;
        private System.Windows.Forms.ListBox listBoxLiveries;
        private System.Windows.Forms.Button buttonAdd;
        private System.Windows.Forms.Button buttonRemove;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label labelEngine;
        private System.Windows.Forms.RadioButton radioButtonForward;
        private System.Windows.Forms.RadioButton radioButtonReverse;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label labelModelSelection;
        private System.Windows.Forms.Button buttonFuelEditor;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboBoxMassUnits;
        private System.Windows.Forms.PictureBox pictureBoxThumbnail;
        private System.Windows.Forms.Button buttonBalancingGuide;

        // Folders
        string fs9SimPath;
        /// <summary>
        /// Together with fs9SimPath, holds an install root read from the registry: empty when its
        /// key is missing, otherwise always ending in a separator; SetSimVersion appends the
        /// aircraft path to it.
        /// </summary>
        string fsxSimPath;
        /// <summary>
        /// Aircraft root for the chosen simulator, ending with a separator; package destination
        /// folders and the six folders rewritten by the thrust handler are resolved under it.
        /// </summary>
        string airplanesFolder;
        FSVersion fsVersion;
        /// <summary>
        /// Taken from comboBoxModel.SelectedIndex by a cast, so the Models order must match the six
        /// combo items.
        /// </summary>
        Models model;
        /// <summary>
        /// airplanesFolder plus the model's package folder (GetModelFolder) and a trailing
        /// separator; aircraft.cfg, data.ini and scasim.cfg are all read from here.
        /// </summary>
        string modelFolder;
        /// <summary>
        /// Display unit only; the weight fields below stay in pounds whatever it holds.
        /// </summary>
        Units units;

        // Saved values
        int fuelWeight;
        /// <summary>
        /// These four mirror the trackbars in pounds: fuel and pax are steps times 210, while cargo
        /// and bags equal the bar value. They are what Save Defaults writes.
        /// </summary>
        int paxWeight;
        int cargoWeight;
        int bagsWeight;

        // Additional aircraft mass.
        int editorWeight;

        /// <summary>
        /// Read from the WEIGHTS section of data.ini; it enters the total with editorWeight (the
        /// sum of the three editor-file values) but no trackbar changes it.
        /// </summary>
        int oewWeight;
        /// <summary>
        /// Upper bound for the total; UpdateTotal warns only when the total is strictly greater.
        /// </summary>
        int maxZfw;

        // Limits of mass values.
        int fuelMaximum;
        /// <summary>
        /// Per-model maxima set by SelectModel and copied to the bars. Fuel and pax count 210-pound
        /// steps, so an RJ70 fuel maximum of 10 allows 2100 lbs, while cargo and bags are plain
        /// pounds.
        /// </summary>
        int paxMaximum;
        int cargoMaximum;
        int bagsMaximum;

        /// <summary>
        /// Set while LoadEngineOption moves the radio buttons, so radioButtonThrust_CheckedChanged
        /// returns at once instead of rewriting every aircraft.cfg for a change that only mirrors
        /// the file.
        /// </summary>
        bool updatingEngineOption;

        /// <summary>
        /// Releases the designer components only when disposing is true, then lets Form release the
        /// window and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.trackBarFuel = new System.Windows.Forms.TrackBar();
            this.labelFuel = new System.Windows.Forms.Label();
            this.progressBarFuel = new System.Windows.Forms.ProgressBar();
            this.progressBarPax = new System.Windows.Forms.ProgressBar();
            this.labelPax = new System.Windows.Forms.Label();
            this.trackBarPax = new System.Windows.Forms.TrackBar();
            this.progressBarBags = new System.Windows.Forms.ProgressBar();
            this.labelBags = new System.Windows.Forms.Label();
            this.trackBarBags = new System.Windows.Forms.TrackBar();
            this.progressBarCargo = new System.Windows.Forms.ProgressBar();
            this.labelCargo = new System.Windows.Forms.Label();
            this.trackBarCargo = new System.Windows.Forms.TrackBar();
            this.label1 = new System.Windows.Forms.Label();
            this.buttonAll = new System.Windows.Forms.Button();
            this.buttonRandom = new System.Windows.Forms.Button();
            this.buttonNone = new System.Windows.Forms.Button();
            this.labelOEW = new System.Windows.Forms.Label();
            this.valueOEW = new System.Windows.Forms.Label();
            this.valueFuelWeight = new System.Windows.Forms.Label();
            this.labelFuelWeight = new System.Windows.Forms.Label();
            this.valuePaxWeight = new System.Windows.Forms.Label();
            this.labelPaxWeight = new System.Windows.Forms.Label();
            this.valueCargoWeight = new System.Windows.Forms.Label();
            this.labelCargoWeight = new System.Windows.Forms.Label();
            this.valueCarryonWeight = new System.Windows.Forms.Label();
            this.labelCarryonWeight = new System.Windows.Forms.Label();
            this.valueZFW = new System.Windows.Forms.Label();
            this.labelZFW = new System.Windows.Forms.Label();
            this.valueMaxZFW = new System.Windows.Forms.Label();
            this.labelMaxZFW = new System.Windows.Forms.Label();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.buttonSaveDefaults = new System.Windows.Forms.Button();
            this.pictureBoxLogo = new System.Windows.Forms.PictureBox();
            this.pictureBoxAircraft = new System.Windows.Forms.PictureBox();
            this.valueUsableFuel = new System.Windows.Forms.Label();
            this.labelUsableFuel = new System.Windows.Forms.Label();
            this.panelLine1 = new System.Windows.Forms.Panel();
            this.labelWFWarning = new System.Windows.Forms.Label();
            this.labelMassHeading = new System.Windows.Forms.Label();
            this.buttonFSVersion = new System.Windows.Forms.Button();
            this.labelModel = new System.Windows.Forms.Label();
            this.comboBoxModel = new System.Windows.Forms.ComboBox();
            this.listBoxLiveries = new System.Windows.Forms.ListBox();
            this.buttonAdd = new System.Windows.Forms.Button();
            this.buttonRemove = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this.labelEngine = new System.Windows.Forms.Label();
            this.radioButtonForward = new System.Windows.Forms.RadioButton();
            this.radioButtonReverse = new System.Windows.Forms.RadioButton();
            this.label5 = new System.Windows.Forms.Label();
            this.labelModelSelection = new System.Windows.Forms.Label();
            this.buttonFuelEditor = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.comboBoxMassUnits = new System.Windows.Forms.ComboBox();
            this.pictureBoxThumbnail = new System.Windows.Forms.PictureBox();
            this.buttonBalancingGuide = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFuel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBags)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCargo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAircraft)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxThumbnail)).BeginInit();
            this.SuspendLayout();
            // 
            // trackBarFuel
            // 
            this.trackBarFuel.BackColor = System.Drawing.Color.White;
            this.trackBarFuel.Location = new System.Drawing.Point(143, 334);
            this.trackBarFuel.Maximum = 15;
            this.trackBarFuel.Name = "trackBarFuel";
            this.trackBarFuel.Size = new System.Drawing.Size(104, 45);
            this.trackBarFuel.TabIndex = 9;
            this.trackBarFuel.TickFrequency = 5;
            this.trackBarFuel.Scroll += new System.EventHandler(this.trackBarFuel_Scroll);
            // 
            // labelFuel
            // 
            this.labelFuel.BackColor = System.Drawing.Color.White;
            this.labelFuel.Location = new System.Drawing.Point(140, 362);
            this.labelFuel.Name = "labelFuel";
            this.labelFuel.Size = new System.Drawing.Size(107, 17);
            this.labelFuel.TabIndex = 24;
            this.labelFuel.Text = "Fuel (Approx.)";
            // 
            // progressBarFuel
            // 
            this.progressBarFuel.BackColor = System.Drawing.Color.White;
            this.progressBarFuel.Location = new System.Drawing.Point(143, 379);
            this.progressBarFuel.MarqueeAnimationSpeed = 1;
            this.progressBarFuel.Name = "progressBarFuel";
            this.progressBarFuel.Size = new System.Drawing.Size(104, 17);
            this.progressBarFuel.TabIndex = 25;
            // 
            // progressBarPax
            // 
            this.progressBarPax.Location = new System.Drawing.Point(357, 379);
            this.progressBarPax.MarqueeAnimationSpeed = 10;
            this.progressBarPax.Name = "progressBarPax";
            this.progressBarPax.Size = new System.Drawing.Size(104, 17);
            this.progressBarPax.TabIndex = 27;
            // 
            // labelPax
            // 
            this.labelPax.BackColor = System.Drawing.Color.White;
            this.labelPax.Location = new System.Drawing.Point(354, 362);
            this.labelPax.Name = "labelPax";
            this.labelPax.Size = new System.Drawing.Size(107, 17);
            this.labelPax.TabIndex = 26;
            this.labelPax.Text = "0";
            // 
            // trackBarPax
            // 
            this.trackBarPax.BackColor = System.Drawing.Color.White;
            this.trackBarPax.Location = new System.Drawing.Point(357, 334);
            this.trackBarPax.Name = "trackBarPax";
            this.trackBarPax.Size = new System.Drawing.Size(104, 45);
            this.trackBarPax.TabIndex = 10;
            this.trackBarPax.TickFrequency = 10;
            this.trackBarPax.Scroll += new System.EventHandler(this.trackBarPax_Scroll);
            // 
            // progressBarBags
            // 
            this.progressBarBags.Location = new System.Drawing.Point(357, 559);
            this.progressBarBags.MarqueeAnimationSpeed = 10;
            this.progressBarBags.Name = "progressBarBags";
            this.progressBarBags.Size = new System.Drawing.Size(104, 17);
            this.progressBarBags.TabIndex = 31;
            // 
            // labelBags
            // 
            this.labelBags.BackColor = System.Drawing.Color.White;
            this.labelBags.Location = new System.Drawing.Point(357, 542);
            this.labelBags.Name = "labelBags";
            this.labelBags.Size = new System.Drawing.Size(104, 17);
            this.labelBags.TabIndex = 30;
            this.labelBags.Text = "0";
            this.labelBags.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // trackBarBags
            // 
            this.trackBarBags.BackColor = System.Drawing.Color.White;
            this.trackBarBags.LargeChange = 500;
            this.trackBarBags.Location = new System.Drawing.Point(357, 514);
            this.trackBarBags.Maximum = 5000;
            this.trackBarBags.Name = "trackBarBags";
            this.trackBarBags.Size = new System.Drawing.Size(104, 45);
            this.trackBarBags.SmallChange = 100;
            this.trackBarBags.TabIndex = 12;
            this.trackBarBags.TickFrequency = 500;
            this.trackBarBags.Scroll += new System.EventHandler(this.trackBarBags_Scroll);
            // 
            // progressBarCargo
            // 
            this.progressBarCargo.Location = new System.Drawing.Point(143, 559);
            this.progressBarCargo.MarqueeAnimationSpeed = 10;
            this.progressBarCargo.Name = "progressBarCargo";
            this.progressBarCargo.Size = new System.Drawing.Size(104, 17);
            this.progressBarCargo.TabIndex = 29;
            // 
            // labelCargo
            // 
            this.labelCargo.BackColor = System.Drawing.Color.White;
            this.labelCargo.Location = new System.Drawing.Point(143, 542);
            this.labelCargo.Name = "labelCargo";
            this.labelCargo.Size = new System.Drawing.Size(104, 17);
            this.labelCargo.TabIndex = 28;
            this.labelCargo.Text = "0";
            this.labelCargo.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // trackBarCargo
            // 
            this.trackBarCargo.BackColor = System.Drawing.Color.White;
            this.trackBarCargo.LargeChange = 500;
            this.trackBarCargo.Location = new System.Drawing.Point(143, 514);
            this.trackBarCargo.Maximum = 5000;
            this.trackBarCargo.Name = "trackBarCargo";
            this.trackBarCargo.Size = new System.Drawing.Size(104, 45);
            this.trackBarCargo.SmallChange = 100;
            this.trackBarCargo.TabIndex = 11;
            this.trackBarCargo.TickFrequency = 500;
            this.trackBarCargo.Scroll += new System.EventHandler(this.trackBarCargo_Scroll);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(9, 305);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(88, 13);
            this.label1.TabIndex = 23;
            this.label1.Text = "Weight Values";
            // 
            // buttonAll
            // 
            this.buttonAll.Location = new System.Drawing.Point(12, 597);
            this.buttonAll.Name = "buttonAll";
            this.buttonAll.Size = new System.Drawing.Size(148, 23);
            this.buttonAll.TabIndex = 13;
            this.buttonAll.Text = "All Max";
            this.buttonAll.UseVisualStyleBackColor = true;
            this.buttonAll.Click += new System.EventHandler(this.buttonAll_Click);
            // 
            // buttonRandom
            // 
            this.buttonRandom.Location = new System.Drawing.Point(166, 597);
            this.buttonRandom.Name = "buttonRandom";
            this.buttonRandom.Size = new System.Drawing.Size(148, 23);
            this.buttonRandom.TabIndex = 14;
            this.buttonRandom.Text = "All Random";
            this.buttonRandom.UseVisualStyleBackColor = true;
            this.buttonRandom.Click += new System.EventHandler(this.buttonRandom_Click);
            // 
            // buttonNone
            // 
            this.buttonNone.Location = new System.Drawing.Point(324, 597);
            this.buttonNone.Name = "buttonNone";
            this.buttonNone.Size = new System.Drawing.Size(132, 23);
            this.buttonNone.TabIndex = 15;
            this.buttonNone.Text = "All Min";
            this.buttonNone.UseVisualStyleBackColor = true;
            this.buttonNone.Click += new System.EventHandler(this.buttonNone_Click);
            // 
            // labelOEW
            // 
            this.labelOEW.AutoSize = true;
            this.labelOEW.Location = new System.Drawing.Point(654, 343);
            this.labelOEW.Name = "labelOEW";
            this.labelOEW.Size = new System.Drawing.Size(76, 13);
            this.labelOEW.TabIndex = 34;
            this.labelOEW.Text = "OEW + Crew:";
            // 
            // valueOEW
            // 
            this.valueOEW.Location = new System.Drawing.Point(737, 343);
            this.valueOEW.Name = "valueOEW";
            this.valueOEW.Size = new System.Drawing.Size(85, 32);
            this.valueOEW.TabIndex = 35;
            this.valueOEW.Text = "0";
            this.valueOEW.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // valueFuelWeight
            // 
            this.valueFuelWeight.Location = new System.Drawing.Point(737, 368);
            this.valueFuelWeight.Name = "valueFuelWeight";
            this.valueFuelWeight.Size = new System.Drawing.Size(85, 32);
            this.valueFuelWeight.TabIndex = 37;
            this.valueFuelWeight.Text = "0";
            this.valueFuelWeight.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelFuelWeight
            // 
            this.labelFuelWeight.AutoSize = true;
            this.labelFuelWeight.Location = new System.Drawing.Point(654, 368);
            this.labelFuelWeight.Name = "labelFuelWeight";
            this.labelFuelWeight.Size = new System.Drawing.Size(77, 13);
            this.labelFuelWeight.TabIndex = 36;
            this.labelFuelWeight.Text = "Fuel Mass:";
            // 
            // valuePaxWeight
            // 
            this.valuePaxWeight.Location = new System.Drawing.Point(737, 393);
            this.valuePaxWeight.Name = "valuePaxWeight";
            this.valuePaxWeight.Size = new System.Drawing.Size(85, 32);
            this.valuePaxWeight.TabIndex = 39;
            this.valuePaxWeight.Text = "0";
            this.valuePaxWeight.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelPaxWeight
            // 
            this.labelPaxWeight.AutoSize = true;
            this.labelPaxWeight.Location = new System.Drawing.Point(654, 393);
            this.labelPaxWeight.Name = "labelPaxWeight";
            this.labelPaxWeight.Size = new System.Drawing.Size(79, 13);
            this.labelPaxWeight.TabIndex = 38;
            this.labelPaxWeight.Text = "Pax Mass:";
            // 
            // valueCargoWeight
            // 
            this.valueCargoWeight.Location = new System.Drawing.Point(737, 418);
            this.valueCargoWeight.Name = "valueCargoWeight";
            this.valueCargoWeight.Size = new System.Drawing.Size(85, 32);
            this.valueCargoWeight.TabIndex = 41;
            this.valueCargoWeight.Text = "0";
            this.valueCargoWeight.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelCargoWeight
            // 
            this.labelCargoWeight.AutoSize = true;
            this.labelCargoWeight.Location = new System.Drawing.Point(654, 418);
            this.labelCargoWeight.Name = "labelCargoWeight";
            this.labelCargoWeight.Size = new System.Drawing.Size(62, 13);
            this.labelCargoWeight.TabIndex = 40;
            this.labelCargoWeight.Text = "Cargo Mass:";
            // 
            // valueCarryonWeight
            // 
            this.valueCarryonWeight.Location = new System.Drawing.Point(737, 443);
            this.valueCarryonWeight.Name = "valueCarryonWeight";
            this.valueCarryonWeight.Size = new System.Drawing.Size(85, 32);
            this.valueCarryonWeight.TabIndex = 43;
            this.valueCarryonWeight.Text = "0";
            this.valueCarryonWeight.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelCarryonWeight
            // 
            this.labelCarryonWeight.AutoSize = true;
            this.labelCarryonWeight.Location = new System.Drawing.Point(654, 443);
            this.labelCarryonWeight.Name = "labelCarryonWeight";
            this.labelCarryonWeight.Size = new System.Drawing.Size(51, 13);
            this.labelCarryonWeight.TabIndex = 42;
            this.labelCarryonWeight.Text = "Carryon:";
            // 
            // valueZFW
            // 
            this.valueZFW.Font = new System.Drawing.Font("Nirmala UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.valueZFW.Location = new System.Drawing.Point(737, 498);
            this.valueZFW.Name = "valueZFW";
            this.valueZFW.Size = new System.Drawing.Size(85, 32);
            this.valueZFW.TabIndex = 48;
            this.valueZFW.Text = "0";
            this.valueZFW.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelZFW
            // 
            this.labelZFW.AutoSize = true;
            this.labelZFW.Font = new System.Drawing.Font("Nirmala UI", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelZFW.Location = new System.Drawing.Point(654, 498);
            this.labelZFW.Name = "labelZFW";
            this.labelZFW.Size = new System.Drawing.Size(80, 13);
            this.labelZFW.TabIndex = 47;
            this.labelZFW.Text = "Total Planned:";
            // 
            // valueMaxZFW
            // 
            this.valueMaxZFW.Location = new System.Drawing.Point(736, 523);
            this.valueMaxZFW.Name = "valueMaxZFW";
            this.valueMaxZFW.Size = new System.Drawing.Size(85, 32);
            this.valueMaxZFW.TabIndex = 50;
            this.valueMaxZFW.Text = "0";
            this.valueMaxZFW.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelMaxZFW
            // 
            this.labelMaxZFW.AutoSize = true;
            this.labelMaxZFW.Location = new System.Drawing.Point(654, 523);
            this.labelMaxZFW.Name = "labelMaxZFW";
            this.labelMaxZFW.Size = new System.Drawing.Size(42, 13);
            this.labelMaxZFW.TabIndex = 49;
            this.labelMaxZFW.Text = "Lim ZFW:";
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "zip";
            this.openFileDialog.Filter = "Livery Package Files (*.qwf)|*.qwf|All Files (*.*)|*.*";
            this.openFileDialog.Multiselect = true;
            this.openFileDialog.Title = "Select Livery Package Files (.qwf)";
            // 
            // buttonSaveDefaults
            // 
            this.buttonSaveDefaults.Enabled = false;
            this.buttonSaveDefaults.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSaveDefaults.Location = new System.Drawing.Point(674, 597);
            this.buttonSaveDefaults.Name = "buttonSaveDefaults";
            this.buttonSaveDefaults.Size = new System.Drawing.Size(148, 23);
            this.buttonSaveDefaults.TabIndex = 16;
            this.buttonSaveDefaults.Text = "Save Defaults";
            this.buttonSaveDefaults.UseVisualStyleBackColor = true;
            this.buttonSaveDefaults.Click += new System.EventHandler(this.buttonSaveDefaults_Click);
            // 
            // pictureBoxLogo
            // 
            this.pictureBoxLogo.Image = global::RALROTIX.Properties.Resources.QW_Dispatch_Logo;
            this.pictureBoxLogo.Location = new System.Drawing.Point(-3, 17);
            this.pictureBoxLogo.Name = "pictureBoxLogo";
            this.pictureBoxLogo.Size = new System.Drawing.Size(418, 85);
            this.pictureBoxLogo.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxLogo.TabIndex = 51;
            this.pictureBoxLogo.TabStop = false;
            // 
            // pictureBoxAircraft
            // 
            this.pictureBoxAircraft.BackColor = System.Drawing.Color.White;
            this.pictureBoxAircraft.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxAircraft.Image = global::RALROTIX.Properties.Resources.RJ_70;
            this.pictureBoxAircraft.Location = new System.Drawing.Point(12, 321);
            this.pictureBoxAircraft.Name = "pictureBoxAircraft";
            this.pictureBoxAircraft.Size = new System.Drawing.Size(636, 270);
            this.pictureBoxAircraft.TabIndex = 0;
            this.pictureBoxAircraft.TabStop = false;
            this.pictureBoxAircraft.WaitOnLoad = true;
            // 
            // valueUsableFuel
            // 
            this.valueUsableFuel.Location = new System.Drawing.Point(737, 468);
            this.valueUsableFuel.Name = "valueUsableFuel";
            this.valueUsableFuel.Size = new System.Drawing.Size(85, 32);
            this.valueUsableFuel.TabIndex = 45;
            this.valueUsableFuel.Text = "0";
            this.valueUsableFuel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // labelUsableFuel
            // 
            this.labelUsableFuel.AutoSize = true;
            this.labelUsableFuel.Location = new System.Drawing.Point(654, 468);
            this.labelUsableFuel.Name = "labelUsableFuel";
            this.labelUsableFuel.Size = new System.Drawing.Size(27, 13);
            this.labelUsableFuel.TabIndex = 44;
            this.labelUsableFuel.Text = "EFO:";
            // 
            // panelLine1
            // 
            this.panelLine1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelLine1.Location = new System.Drawing.Point(653, 489);
            this.panelLine1.Name = "panelLine1";
            this.panelLine1.Size = new System.Drawing.Size(168, 2);
            this.panelLine1.TabIndex = 46;
            // 
            // labelWFWarning
            // 
            this.labelWFWarning.AutoSize = true;
            this.labelWFWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelWFWarning.ForeColor = System.Drawing.Color.Red;
            this.labelWFWarning.Location = new System.Drawing.Point(455, 489);
            this.labelWFWarning.Name = "labelWFWarning";
            this.labelWFWarning.Size = new System.Drawing.Size(174, 13);
            this.labelWFWarning.TabIndex = 32;
            this.labelWFWarning.Text = "Above Max ZFW! Payload Only";
            // 
            // labelMassHeading
            // 
            this.labelMassHeading.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelMassHeading.Location = new System.Drawing.Point(759, 321);
            this.labelMassHeading.Name = "labelMassHeading";
            this.labelMassHeading.Size = new System.Drawing.Size(63, 13);
            this.labelMassHeading.TabIndex = 33;
            this.labelMassHeading.Text = "Mass (Lbs)";
            this.labelMassHeading.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // buttonFSVersion
            // 
            this.buttonFSVersion.Location = new System.Drawing.Point(12, 136);
            this.buttonFSVersion.Name = "buttonFSVersion";
            this.buttonFSVersion.Size = new System.Drawing.Size(151, 23);
            this.buttonFSVersion.TabIndex = 0;
            this.buttonFSVersion.Text = "Select Other Flight Simulator";
            this.buttonFSVersion.UseVisualStyleBackColor = true;
            this.buttonFSVersion.Click += new System.EventHandler(this.buttonFSVersion_Click);
            // 
            // labelModel
            // 
            this.labelModel.AutoSize = true;
            this.labelModel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModel.Location = new System.Drawing.Point(12, 165);
            this.labelModel.Name = "labelModel";
            this.labelModel.Size = new System.Drawing.Size(80, 13);
            this.labelModel.TabIndex = 18;
            this.labelModel.Text = "Model";
            // 
            // comboBoxModel
            // 
            this.comboBoxModel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxModel.FormattingEnabled = true;
            this.comboBoxModel.Items.AddRange(new object[] {
            "RJ70",
            "RJ85",
            "RJ100 / BAe 146-100",
            "BAe 146-100QT / BAe 146-200 / Avro RJ85",
            "BAe 146-200QT / BAe 146-300",
            "BAe 146-300QT"});
            this.comboBoxModel.Location = new System.Drawing.Point(12, 181);
            this.comboBoxModel.Name = "comboBoxModel";
            this.comboBoxModel.Size = new System.Drawing.Size(151, 21);
            this.comboBoxModel.TabIndex = 1;
            this.comboBoxModel.SelectedIndexChanged += new System.EventHandler(this.comboBoxModel_SelectedIndexChanged);
            // 
            // listBoxLiveries
            // 
            this.listBoxLiveries.FormattingEnabled = true;
            this.listBoxLiveries.Location = new System.Drawing.Point(421, 25);
            this.listBoxLiveries.Name = "listBoxLiveries";
            this.listBoxLiveries.Size = new System.Drawing.Size(275, 264);
            this.listBoxLiveries.Sorted = true;
            this.listBoxLiveries.TabIndex = 6;
            this.listBoxLiveries.SelectedIndexChanged += new System.EventHandler(this.listBoxLiveries_SelectedIndexChanged);
            // 
            // buttonAdd
            // 
            this.buttonAdd.Location = new System.Drawing.Point(709, 24);
            this.buttonAdd.Name = "buttonAdd";
            this.buttonAdd.Size = new System.Drawing.Size(105, 23);
            this.buttonAdd.TabIndex = 7;
            this.buttonAdd.Text = "Add Livery...";
            this.buttonAdd.UseVisualStyleBackColor = true;
            this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
            // 
            // buttonRemove
            // 
            this.buttonRemove.Enabled = false;
            this.buttonRemove.Location = new System.Drawing.Point(709, 53);
            this.buttonRemove.Name = "buttonRemove";
            this.buttonRemove.Size = new System.Drawing.Size(105, 23);
            this.buttonRemove.TabIndex = 8;
            this.buttonRemove.Text = "Remove Livery";
            this.buttonRemove.UseVisualStyleBackColor = true;
            this.buttonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label4.Location = new System.Drawing.Point(418, 9);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(109, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "Available Liveries";
            // 
            // labelEngine
            // 
            this.labelEngine.AutoSize = true;
            this.labelEngine.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelEngine.Location = new System.Drawing.Point(221, 120);
            this.labelEngine.Name = "labelEngine";
            this.labelEngine.Size = new System.Drawing.Size(71, 13);
            this.labelEngine.TabIndex = 20;
            this.labelEngine.Text = "Engine";
            // 
            // radioButtonForward
            // 
            this.radioButtonForward.AutoSize = true;
            this.radioButtonForward.Checked = true;
            this.radioButtonForward.Location = new System.Drawing.Point(224, 136);
            this.radioButtonForward.Name = "radioButtonForward";
            this.radioButtonForward.Size = new System.Drawing.Size(112, 17);
            this.radioButtonForward.TabIndex = 3;
            this.radioButtonForward.TabStop = true;
            this.radioButtonForward.Text = "Forward Thrust";
            this.radioButtonForward.UseVisualStyleBackColor = true;
            this.radioButtonForward.CheckedChanged += new System.EventHandler(this.radioButtonThrust_CheckedChanged);
            // 
            // radioButtonReverse
            // 
            this.radioButtonReverse.AutoSize = true;
            this.radioButtonReverse.Location = new System.Drawing.Point(224, 159);
            this.radioButtonReverse.Name = "radioButtonReverse";
            this.radioButtonReverse.Size = new System.Drawing.Size(82, 17);
            this.radioButtonReverse.TabIndex = 4;
            this.radioButtonReverse.Text = "Thrust Rev";
            this.radioButtonReverse.UseVisualStyleBackColor = true;
            this.radioButtonReverse.CheckedChanged += new System.EventHandler(this.radioButtonThrust_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(9, 252);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(81, 13);
            this.label5.TabIndex = 21;
            this.label5.Text = "Payload Units";
            // 
            // labelModelSelection
            // 
            this.labelModelSelection.AutoSize = true;
            this.labelModelSelection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelModelSelection.Location = new System.Drawing.Point(12, 120);
            this.labelModelSelection.Name = "labelModelSelection";
            this.labelModelSelection.Size = new System.Drawing.Size(94, 13);
            this.labelModelSelection.TabIndex = 17;
            this.labelModelSelection.Text = "Model Selection";
            // 
            // buttonFuelEditor
            // 
            this.buttonFuelEditor.Location = new System.Drawing.Point(12, 266);
            this.buttonFuelEditor.Name = "buttonFuelEditor";
            this.buttonFuelEditor.Size = new System.Drawing.Size(151, 23);
            this.buttonFuelEditor.TabIndex = 5;
            this.buttonFuelEditor.Text = "Fuel/Payload Editor...";
            this.buttonFuelEditor.UseVisualStyleBackColor = true;
            this.buttonFuelEditor.Click += new System.EventHandler(this.buttonFuelEditor_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label2.Location = new System.Drawing.Point(12, 209);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(36, 13);
            this.label2.TabIndex = 19;
            this.label2.Text = "Display In";
            // 
            // comboBoxMassUnits
            // 
            this.comboBoxMassUnits.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxMassUnits.FormattingEnabled = true;
            this.comboBoxMassUnits.Items.AddRange(new object[] {
            "Lbs",
            "KG"});
            this.comboBoxMassUnits.Location = new System.Drawing.Point(12, 225);
            this.comboBoxMassUnits.Name = "comboBoxMassUnits";
            this.comboBoxMassUnits.Size = new System.Drawing.Size(151, 21);
            this.comboBoxMassUnits.TabIndex = 2;
            this.comboBoxMassUnits.SelectedIndexChanged += new System.EventHandler(this.comboBoxMassUnits_SelectedIndexChanged);
            // 
            // pictureBoxThumbnail
            // 
            this.pictureBoxThumbnail.BackColor = System.Drawing.Color.White;
            this.pictureBoxThumbnail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBoxThumbnail.InitialImage = global::RALROTIX.Properties.Resources.No_Thumbnail;
            this.pictureBoxThumbnail.Location = new System.Drawing.Point(224, 194);
            this.pictureBoxThumbnail.Name = "pictureBoxThumbnail";
            this.pictureBoxThumbnail.Size = new System.Drawing.Size(186, 94);
            this.pictureBoxThumbnail.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxThumbnail.TabIndex = 52;
            this.pictureBoxThumbnail.TabStop = false;
            // 
            // buttonBalancingGuide
            // 
            this.buttonBalancingGuide.Location = new System.Drawing.Point(500, 597);
            this.buttonBalancingGuide.Name = "buttonBalancingGuide";
            this.buttonBalancingGuide.Size = new System.Drawing.Size(148, 23);
            this.buttonBalancingGuide.TabIndex = 53;
            this.buttonBalancingGuide.Text = "Open Balancing Guide";
            this.buttonBalancingGuide.UseVisualStyleBackColor = true;
            this.buttonBalancingGuide.Click += new System.EventHandler(this.buttonBalancingGuide_Click);
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(833, 631);
            this.Controls.Add(this.buttonBalancingGuide);
            this.Controls.Add(this.pictureBoxThumbnail);
            this.Controls.Add(this.valueMaxZFW);
            this.Controls.Add(this.valueZFW);
            this.Controls.Add(this.labelMassHeading);
            this.Controls.Add(this.labelWFWarning);
            this.Controls.Add(this.panelLine1);
            this.Controls.Add(this.valueUsableFuel);
            this.Controls.Add(this.labelUsableFuel);
            this.Controls.Add(this.pictureBoxLogo);
            this.Controls.Add(this.comboBoxMassUnits);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.buttonSaveDefaults);
            this.Controls.Add(this.labelMaxZFW);
            this.Controls.Add(this.labelZFW);
            this.Controls.Add(this.valueCarryonWeight);
            this.Controls.Add(this.labelCarryonWeight);
            this.Controls.Add(this.valueCargoWeight);
            this.Controls.Add(this.labelCargoWeight);
            this.Controls.Add(this.valuePaxWeight);
            this.Controls.Add(this.labelPaxWeight);
            this.Controls.Add(this.valueFuelWeight);
            this.Controls.Add(this.labelFuelWeight);
            this.Controls.Add(this.valueOEW);
            this.Controls.Add(this.labelOEW);
            this.Controls.Add(this.buttonNone);
            this.Controls.Add(this.buttonRandom);
            this.Controls.Add(this.buttonAll);
            this.Controls.Add(this.buttonFuelEditor);
            this.Controls.Add(this.labelModelSelection);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.radioButtonReverse);
            this.Controls.Add(this.radioButtonForward);
            this.Controls.Add(this.labelEngine);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.buttonRemove);
            this.Controls.Add(this.buttonAdd);
            this.Controls.Add(this.listBoxLiveries);
            this.Controls.Add(this.comboBoxModel);
            this.Controls.Add(this.labelModel);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonFSVersion);
            this.Controls.Add(this.progressBarCargo);
            this.Controls.Add(this.labelCargo);
            this.Controls.Add(this.trackBarCargo);
            this.Controls.Add(this.progressBarBags);
            this.Controls.Add(this.labelBags);
            this.Controls.Add(this.trackBarBags);
            this.Controls.Add(this.progressBarPax);
            this.Controls.Add(this.labelPax);
            this.Controls.Add(this.trackBarPax);
            this.Controls.Add(this.progressBarFuel);
            this.Controls.Add(this.labelFuel);
            this.Controls.Add(this.trackBarFuel);
            this.Controls.Add(this.pictureBoxAircraft);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "MainForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "RALROTIX";
            this.Load += new System.EventHandler(this.MainForm_Load);
            ((System.ComponentModel.ISupportInitialize)(this.trackBarFuel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarPax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarBags)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBarCargo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLogo)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxAircraft)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxThumbnail)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        /// <summary>
        /// Only builds the controls; all file and registry work waits for MainForm_Load.
        /// </summary>
        public MainForm()
        {
            InitializeComponent();
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
            // Sets the culture so that Convert.ToSingle in LoadDataIni reads '.' as the decimal
            // mark on every machine.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
            Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");

            // units must be set before DetectSimulators, because SelectModel reaches LoadDataIni
            // and FormatMass. Setting the combo index from -1 to 0 also fires
            // comboBoxMassUnits_SelectedIndexChanged, which runs UpdateValues on the designer
            // default bars.
            units = Units.Lbs;
            comboBoxMassUnits.SelectedIndex = Convert.ToInt32(units);
            DetectSimulators();
            // Runs last so editorWeight is added to a total that already holds the model's data.
            LoadFuelEditorWeights();
        }

        /// <summary>
        /// Looks up both installs and keeps only those whose aircraft folder exists. It picks fs9
        /// when both are present and enables the version button only in that case, so the user can
        /// switch.
        /// </summary>
        private void DetectSimulators()
        {
            // Empty strings mean not found; the Length checks below rely on this rather than on
            // null.
            fs9SimPath = "";
            fsxSimPath = "";

            RegistryKey rk;

            rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Aerosoft\Fslabs\Airbus_Systems\BAe_146_AI", false);
            if (rk != null)
            {
                fs9SimPath = (string)rk.GetValue("sim_folder_path");
                // Appends a separator when missing so plain concatenation with the relative
                // aircraft path works, e.g. 'C:\Sim' becomes 'C:\Sim\'.
                if (!fs9SimPath.EndsWith("" + Path.DirectorySeparatorChar))
                    fs9SimPath += Path.DirectorySeparatorChar;

                rk.Close();
            }


            rk = Registry.CurrentUser.OpenSubKey(@"Software\FSLabs\Airbus_Systems\BAe_146", false);
            if (rk != null)
            {
                fsxSimPath = (string)rk.GetValue("SimPath");
                if (!fsxSimPath.EndsWith("" + Path.DirectorySeparatorChar))
                    fsxSimPath += Path.DirectorySeparatorChar;

                rk.Close();
            }

            // A registry path counts as an install only if the aircraft folder exists under it, so
            // a key whose folder is gone is ignored.
            bool fs9 = (fs9SimPath.Length > 0);
            bool fsx = (fsxSimPath.Length > 0);

            if (fs9)
            {
                fs9 = System.IO.Directory.Exists(fs9SimPath + @"SimObjects\Airplanes\FStoDes_BAE_146-300\");
            }

            if (fsx)
            {
                fsx = System.IO.Directory.Exists(fsxSimPath + @"SimObjects\Airplanes\FStoDes_BAE_146-300\");
            }

            if ((fs9 == false) && (fsx == false))
            {
                MessageBox.Show(@"This program requires FSLabs BAe 146 to be installed.", @"Installation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                Application.Exit();
            }

            // The branches are ordered so fs9 wins: fsx is applied only when it is the sole
            // install, and the later fs9 branch takes over when both exist.
            if (fsx && (fs9 == false))
            {
                buttonFSVersion.Text = @"FSX";
                SetSimVersion(FSVersion.FSX);
            }

            if (fs9)
            {
                buttonFSVersion.Text = @"FS9";
                SetSimVersion(FSVersion.FS9);
            }

            // Enabled only when both installs were found; with a single install there is nothing
            // to switch to.
            buttonFSVersion.Enabled = fsx && fs9;
            // Moving the index from its initial -1 to 0 fires comboBoxModel_SelectedIndexChanged,
            // which fills modelFolder and the livery list. LoadEngineOption must follow because it
            // reads scasim.cfg from modelFolder.
            comboBoxModel.SelectedIndex = 0;

            LoadEngineOption();
        }

        /// <summary>
        /// Uses the button text as the current state and swaps to the other install. SelectModel
        /// must run after SetSimVersion because it rebuilds modelFolder from the new
        /// airplanesFolder and reloads data.ini; the livery list and the engine option are then
        /// read from the new folder.
        /// </summary>
        private void buttonFSVersion_Click(object sender, EventArgs e)
        {
            if (buttonFSVersion.Text == @"FS9")
            {
                buttonFSVersion.Text = @"FSX";
                SetSimVersion(FSVersion.FSX);
                SelectModel();
                LoadDataIni();
            }
            else
            {
                buttonFSVersion.Text = @"FS9";
                SetSimVersion(FSVersion.FS9);
                SelectModel();
                LoadDataIni();
            }
            LoadLiveries();
            LoadEngineOption();
        }

        /// <summary>
        /// Builds airplanesFolder for the given version; the fsx layout has one more SimObjects
        /// level. For example, fsxSimPath 'D:\Sim\' gives 'D:\Sim\SimObjects\Airplanes\&lt;aircraft
        /// folder&gt;\SimObjects\'. Any other version leaves airplanesFolder unchanged.
        /// </summary>
        private void SetSimVersion(FSVersion version)
        {
            fsVersion = version;
            if (fsVersion == FSVersion.FS9)
            {
                airplanesFolder = fs9SimPath + @"SimObjects\Airplanes\FStoDes_BAE_146-300" + Path.DirectorySeparatorChar;
                return;
            }

            if (fsVersion == FSVersion.FSX)
            {
                airplanesFolder = fsxSimPath + @"SimObjects\Airplanes\FStoDes_BAE_146-300" + Path.DirectorySeparatorChar + @"SimObjects" + Path.DirectorySeparatorChar;
            }
        }

        /// <summary>
        /// Swaps folder, limits and data first, then rereads the livery list from the new folder's
        /// aircraft.cfg.
        /// </summary>
        private void comboBoxModel_SelectedIndexChanged(object sender, EventArgs e)
        {
            SelectModel();
            LoadLiveries();
        }

        /// <summary>
        /// Maps the combo index to a model, then sets modelFolder, the picture and the bar limits,
        /// and reloads data.ini so the bars show that model's stored defaults.
        /// </summary>
        private void SelectModel()
        {
            model = (Models)comboBoxModel.SelectedIndex;

            // Starts from airplanesFolder, so SetSimVersion must already have run; the model's
            // package folder, as GetModelFolder names it, follows.
            modelFolder = airplanesFolder + GetModelFolder(model);

            switch (model)
            {
                case Models.RJ70:
                    pictureBoxAircraft.Image = global::RALROTIX.Properties.Resources.RJ_70;
                    fuelMaximum = 10;
                    paxMaximum = 60;
                    cargoMaximum = 2300;
                    bagsMaximum = 2700;
                    break;
                case Models.RJ85:
                    pictureBoxAircraft.Image = global::RALROTIX.Properties.Resources.RJ_85;
                    fuelMaximum = 20;
                    paxMaximum = 65;
                    cargoMaximum = 3350;
                    bagsMaximum = 3350;
                    break;
                case Models.RJ100:
                    pictureBoxAircraft.Image = global::RALROTIX.Properties.Resources.RJ_100;
                    fuelMaximum = 30;
                    paxMaximum = 70;
                    cargoMaximum = 3860;
                    bagsMaximum = 4511;
                    break;
                case Models.BAe100:
                    pictureBoxAircraft.Image = global::RALROTIX.Properties.Resources._146_100;
                    fuelMaximum = 10;
                    paxMaximum = 60;
                    cargoMaximum = 2300;
                    bagsMaximum = 2700;
                    break;
                case Models.BAe200:
                    pictureBoxAircraft.Image = global::RALROTIX.Properties.Resources._146_200;
                    fuelMaximum = 20;
                    paxMaximum = 65;
                    cargoMaximum = 3350;
                    bagsMaximum = 3350;
                    break;
                case Models.BAe300:
                    pictureBoxAircraft.Image = global::RALROTIX.Properties.Resources._146_300;
                    fuelMaximum = 30;
                    paxMaximum = 70;
                    cargoMaximum = 3860;
                    bagsMaximum = 4511;
                    break;
            }

            // Maxima are applied before LoadDataIni so stored values are placed on bars with this
            // model's range. For example, stored fuel of 4200 lbs is 20 steps, which fits RJ85
            // (maximum 20) but not RJ70 (maximum 10).
            trackBarPax.Maximum = paxMaximum;
            trackBarFuel.Maximum = fuelMaximum;
            trackBarCargo.Maximum = cargoMaximum;
            trackBarBags.Maximum = bagsMaximum;

            // The trailing separator lets callers append file names such as 'data.ini' directly.
            modelFolder += Path.DirectorySeparatorChar;

            LoadDataIni();
        }

        /// <summary>
        /// Rebuilds the list from the fltsim.0 to fltsim.98 sections of aircraft.cfg. The list box
        /// is sorted, so a list position says nothing about the section index, and callers map back
        /// through FindLiveryIndex by title.
        /// </summary>
        private void LoadLiveries()
        {
            listBoxLiveries.Items.Clear();

            string acfpath = modelFolder + @"aircraft.cfg";

            IniFile acfini = new IniFile(acfpath);

            for (int i = 0; i < 99; i++)
            {
                string s = @"fltsim." + i.ToString();
                if (acfini.SectionExists(s, "general"))
                {
                    string title = acfini.GetStringValue(s, "title", "");
                    // Only the title is kept, so two sections with the same title show twice but
                    // FindLiveryIndex always resolves both to the lower index.
                    listBoxLiveries.Items.Add(title);
                }
            }

            // Selecting the first entry fires listBoxLiveries_SelectedIndexChanged, which sets the
            // Remove button and the thumbnail.
            if (listBoxLiveries.Items.Count > 0)
            {
                listBoxLiveries.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Installs every selected package in order and stops at the first failure; packages
        /// installed before it stay installed, as the failure message tells the user.
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                bool success = true;

                this.Cursor = Cursors.WaitCursor;
                if (openFileDialog.FileNames.Count() <= 0)
                    return;
                foreach (string file in openFileDialog.FileNames)
                {
                    if (InstallLiveryPackage(file) == false)
                    {
                        success = false;
                        break;
                    }
                }
                // Reloads the list whether or not all packages succeeded, so partial installs
                // appear.
                LoadLiveries();

                if (success)
                {
                    MessageBox.Show(@"Livery package files installed.", @"Installation Complete", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    MessageBox.Show(@"If you were installing multiple packages, then it is possible that some files were installed.", @"Installation Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Installs one package: it reads Registration.ini from a scratch folder and checks that
        /// the package targets the selected model and that every path stays inside the aircraft
        /// folders. It then extracts the archive into a new texture folder and writes a fltsim
        /// section at the lowest free index. It returns false after showing a message on any
        /// rejection or exception.
        /// </summary>
        private bool InstallLiveryPackage(string fn)
        {
            // returns true on success, false on failure
            ZipFile zip = null;
            try
            {
                // Create temp folder and extract livery package metadata file into it.
                string tf = Path.Combine(Path.GetTempPath(), @"QW_Dispatch_Temp_Ext");
                // Deleting any earlier scratch folder makes sure the Registration.ini read below
                // belongs to this package and not to one extracted before.
                if (System.IO.Directory.Exists(tf))
                {
                    System.IO.Directory.Delete(tf, true);
                }
                System.IO.Directory.CreateDirectory(tf);
                tf += Path.DirectorySeparatorChar;
                zip = new ZipFile(fn);
                // Extracts only the .ini entries here; the rest of the archive is not written
                // until every check has passed.
                zip.ExtractSelectedEntries(@"*.ini", "", tf);

                // Read in the metadata.
                IniFile ini = new IniFile(tf + @"Registration.ini");
                // Keys missing from Registration.ini read as empty strings.
                RepaintInfo ri = new RepaintInfo();
                ri.texture = ini.GetStringValue("general", "texture", "");
                ri.atc_id = ini.GetStringValue("general", "atc_id", "");
                ri.atc_airline = ini.GetStringValue("general", "atc_airline", "");
                ri.destination = ini.GetStringValue("general", "destination", "");
                ri.atc_parking_types = ini.GetStringValue("general", "atc_parking_types", "");
                ri.atc_parking_codes = ini.GetStringValue("general", "atc_parking_codes", "");
                ri.title = ini.GetStringValue("general", "title", "");
                ri.model = ini.GetStringValue("general", "model", "");
                ri.ui_variation = ini.GetStringValue("general", "ui_variation", "");

                // See if the destination folder exists and whether or not the destination is a valid livery.
                Models m = GetModelFromFolder(ri.destination);
                // The package's destination folder must map to the model selected in the combo;
                // for example, destination 'QW_Dispatch_RJ85' with RJ70 selected is refused.
                if (m != model)
                {
                    MessageBox.Show(@"Incorrect livery package model." + Environment.NewLine + @"Expecting " + GetModelFolder(model) + @".", @"Livery Package Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    System.IO.Directory.Delete(tf, true);
                    return false;
                }

                // Extract main files into the livery folder.
                string destDir = Path.Combine(airplanesFolder, ri.destination);
                // fp is the texture folder the archive unpacks into: destDir followed by the
                // texture name.
                string fp = destDir + Path.DirectorySeparatorChar + ri.texture;

                // Both checks resolve paths before comparing, so a destination or texture
                // containing '..' ends up outside and is refused. The same holds for a rooted
                // destination, which Path.Combine returns unchanged.
                if (!IsInsideFolder(airplanesFolder, destDir) || !IsInsideFolder(destDir, fp))
                {
                    MessageBox.Show(@"Invalid livery folder " + ri.texture + @".", @"Livery Package Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    System.IO.Directory.Delete(tf, true);
                    return false;
                }

                // Every entry is checked before anything is extracted, so one bad name leaves no
                // files behind; for example, an entry '..\..\aircraft.cfg' resolves above fp and
                // rejects the whole package.
                foreach (ZipEntry entry in zip.Entries)
                {
                    if (!IsInsideFolder(fp, Path.Combine(fp, entry.FileName)))
                    {
                        MessageBox.Show(@"Invalid file name " + entry.FileName + @" in livery package.", @"Livery Package Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        System.IO.Directory.Delete(tf, true);
                        return false;
                    }
                }

                // An existing texture folder is never overwritten; that livery has to be removed
                // first.
                if (System.IO.Directory.Exists(fp))
                {
                    MessageBox.Show(@"Livery folder " + ri.texture + @" already exists.", @"Livery Package Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    System.IO.Directory.Delete(tf, true);
                    return false;
                }

                System.IO.Directory.CreateDirectory(fp);
                // Extracts every entry into the new folder, Registration.ini included.
                zip.ExtractAll(fp);

                // Open aircraft.cfg to see where we can install
                ini = new IniFile(modelFolder + @"aircraft.cfg");
                // Takes the lowest unused index, so gaps left in aircraft.cfg are reused.
                int instindex = FindFreeIndex(ini);
                if (instindex == -1)
                {
                    MessageBox.Show(@"You have the maximum number of liveries installed (99).", @"Installation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    System.IO.Directory.Delete(tf, true);
                    return false;
                }

                // Section name for the new livery, e.g. index 4 gives 'fltsim.4'.
                string s = @"fltsim." + instindex.ToString();

                // Update the aircraft.cfg
                ini.SetValue(s, "title", ri.title);
                ini.SetValue(s, "sim", GetSimName(model));
                ini.SetValue(s, "model", GetModelName(model));
                // Writes the thrust flags that match the radio choice at the time of install.
                ini.SetValue(s, "reversable_thrust", GetReversableThrust(model, radioButtonForward.Checked));
                ini.SetValue(s, "model_path", "");
                ini.SetValue(s, "texture", ri.texture);
                ini.SetValue(s, "description", "");
                ini.SetValue(s, "visual_damage", "1");

                ini.SetValue(s, "reviewerETA", GetModelDescription(model));

                ini.SetValue(s, "ui_variation", ri.ui_variation);
                ini.SetValue(s, "ui_create", "false");

                ini.SetValue(s, "atc_id", ri.atc_id);
                ini.SetValue(s, "atc_airline", ri.atc_airline);
                ini.SetValue(s, "atc_flight_number", "[user_ins add]");
                ini.SetValue(s, "atc_heavy", "1");
                ini.SetValue(s, "atc_model", "C146");

                ini.SetValue(s, "atc_parking_codes", ri.atc_parking_codes);
                ini.SetValue(s, "atc_parking_types", ri.atc_parking_types);

                ini.SetValue(s, "qwf_imported_from", "[user_ins add]");
                ini.SetValue(s, "qwf_imported_datetime_utc", "[user_ins add]");

                String importInfo = "Last Updated by PELTENOR Dispatch";

                // Builds the import note from m, which equals model after the model check above.
                switch (m)
                {
                    case Models.RJ70:
                        importInfo += " for RJ70";
                        break;
                    case Models.RJ85:
                        importInfo += " for RJ85";
                        break;
                    case Models.RJ100:
                        importInfo += " for RJ100";
                        break;
                    case Models.BAe100:
                        importInfo += " for BAe 146-100";
                        break;
                    case Models.BAe200:
                        importInfo += " for BAe 146-200";
                        break;
                    default:
                        importInfo += " for BAe 146-300";
                        break;
                }

                // Puts the note in front of any value already in the section; for a freshly chosen
                // index that value is normally empty.
                ini.SetValue(s, "qwf_import_info", importInfo + ini.GetStringValue(s, "qwf_import_info", ""));

                // clean up
                if (System.IO.Directory.Exists(tf))
                {
                    System.IO.Directory.Delete(tf, true);
                }
                // good, everything is done.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception, such as a corrupt archive or a file that cannot be written, ends
                // here with a message and false.
                MessageBox.Show("Unsuccessful livery installation. " + Environment.NewLine + ex.Message, @"Installation Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // failed
                return false;
            }
            finally
            {
                // The archive holds the package file open until it is disposed.
                if (zip != null)
                {
                    zip.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns true when path resolves strictly below baseFolder. The base gets exactly one
        /// trailing separator so that 'C:\A' does not match 'C:\AB\x', and both sides go through
        /// GetFullPath so '..' segments are resolved first. For example, base 'C:\A' and path
        /// 'C:\A\..\B' resolve to 'C:\A\' and 'C:\B', giving false. The base folder itself also
        /// gives false, and case is ignored.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            string b = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string p = Path.GetFullPath(path);
            return p.StartsWith(b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Keeps Remove disabled for titles that start with a fixed prefix, compared in upper case.
        /// It loads the selected livery's thumbnail.jpg from its texture folder, or falls back to
        /// the placeholder image.
        /// </summary>
        private void listBoxLiveries_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listBoxLiveries.SelectedItem != null)
            {
                if (listBoxLiveries.SelectedItem.ToString().ToUpper().StartsWith(@"FSLABS"))
                {
                    buttonRemove.Enabled = false;
                }
                else
                {
                    buttonRemove.Enabled = true;
                }
            }
            else
            {
                buttonRemove.Enabled = false;
            }

            if (listBoxLiveries.SelectedIndex != -1)
            {
                string title = listBoxLiveries.Items[listBoxLiveries.SelectedIndex].ToString();

                // Maps the title back to its section index, which is needed because the list is
                // sorted.
                int index = FindLiveryIndex(title);

                string section = @"fltsim." + index.ToString();

                IniFile ini = new IniFile(modelFolder + @"aircraft.cfg");
                // The thumbnail path is modelFolder\<texture>\thumbnail.jpg, the folder that
                // InstallLiveryPackage extracts to, with the texture read from that section.
                string thumbnail = Path.Combine(modelFolder, ini.GetStringValue(section, "texture", "") + Path.DirectorySeparatorChar + @"thumbnail.jpg");

                if (System.IO.File.Exists(thumbnail))
                {
                    using (FileStream fs = new FileStream(thumbnail, FileMode.Open, FileAccess.Read))
                    {
                        pictureBoxThumbnail.Image = Image.FromStream(fs);
                        fs.Close();
                    }
                }
                else
                {
                    pictureBoxThumbnail.Image = pictureBoxThumbnail.InitialImage;
                }
            }
            else
            {
                pictureBoxThumbnail.Image = pictureBoxThumbnail.InitialImage;
            }
        }

        /// <summary>
        /// After confirmation, deletes the livery's texture folder, clears its section and compacts
        /// the remaining sections so indices stay contiguous from 0.
        /// </summary>
        private void buttonRemove_Click(object sender, EventArgs e)
        {
            string title = listBoxLiveries.Items[listBoxLiveries.SelectedIndex].ToString();

            int index = FindLiveryIndex(title);

            // A title that no section carries is refused, and nothing is touched.
            if (index == -1)
            {
                MessageBox.Show(@"Permanent liveries cannot be deleted!", @"Cannot Perform Function", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            string section = @"fltsim." + index.ToString();

            DialogResult result = MessageBox.Show(@"Are you sure you want to remove the livery """ + title + @""" ?", @"Clinet Ops", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            // Nothing is deleted unless the user answers Yes.
            if (result == DialogResult.Yes)
            {
                try
                {
                    IniFile ini = new IniFile(modelFolder + @"aircraft.cfg");

                    // Same location the thumbnail is read from: modelFolder\<texture>.
                    string folder = Path.Combine(modelFolder, ini.GetStringValue(section, "texture", ""));

                    // When the folder is already gone, only the section is removed.
                    if (System.IO.Directory.Exists(folder))
                    {
                        System.IO.Directory.Delete(folder, true);
                    }

                    // Uses the same null key and value call that RenumberEntries applies to each
                    // section before rewriting it.
                    ini.SetValue(@"fltsim." + index.ToString(), null, null);

                    // Renumbering before LoadLiveries means the list shows the compacted file.
                    RenumberEntries(ini);

                    LoadLiveries();

                }
                catch (Exception ex)
                {
                    MessageBox.Show(@"Unable to remove selected livery." + Environment.NewLine + Environment.NewLine + ex.Message,@"Cannot Perform Function",MessageBoxButtons.OK,MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Reads every present section in ascending index into CAircraftEntry objects and clears
        /// each one, then writes them back with consecutive indices from 0, keeping their order.
        /// For example, sections 0, 1 and 3 become 0, 1 and 2, with the old 3 taking index 2.
        /// </summary>
        private void RenumberEntries(IniFile ini)
        {
            ArrayList entries = new ArrayList();

            for (int i = 0; i < 99; i++)
            {
                string s = @"fltsim." + i.ToString();
                if (ini.SectionExists(s, "general"))
                {
                    CAircraftEntry entry = new CAircraftEntry();

                    entry.ReadFromIni(ini, i);
                    entries.Add(entry);
                    ini.SetValue(@"fltsim." + i.ToString(), null, null);
                }
            }

            for (int i = 0; i < entries.Count; i++)
            {
                CAircraftEntry entry = (CAircraftEntry)entries[i];
                entry.index = i;
                entry.WriteToIni(ini);
            }
        }

        /// <summary>
        /// Returns the lowest index from 0 to 98 that has no section, or -1 when all 99 are in use.
        /// </summary>
        private int FindFreeIndex(IniFile ini)
        {
            for (int i = 0; i < 99; i++)
            {
                if (ini.SectionExists(@"fltsim." + i.ToString(), @"general") == false)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Maps a package destination folder to a model by exact, case-sensitive match; any other
        /// name, including an empty one, maps to BAe300.
        /// </summary>
        private Models GetModelFromFolder(string folder)
        {
            if (folder == @"QW_Dispatch_RJ70")
            {
                return Models.RJ70;
            }
            else if (folder == @"QW_Dispatch_RJ85")
            {
                return Models.RJ85;
            }
            else if (folder == @"QW_Dispatch_RJ100")
            {
                return Models.RJ100;
            }
            else if (folder == @"QW_Dispatch_146-100QT-200-85")
            {
                return Models.BAe100;
            }
            else if (folder == @"QW_Dispatch_146-200QT-300")
            {
                return Models.BAe200;
            }
            else
            {
                return Models.BAe300;
            }
        }

        /// <summary>
        /// Reverse mapping used for modelFolder and in the wrong-model message; BAe300 yields the
        /// 146-300QT folder name, which GetModelFromFolder maps back to BAe300.
        /// </summary>
        private string GetModelFolder(Models aircraftModel)
        {
            switch (aircraftModel)
            {
                case Models.RJ70:
                    return @"QW_Dispatch_RJ70";
                case Models.RJ85:
                    return @"QW_Dispatch_RJ85";
                case Models.RJ100:
                    return @"QW_Dispatch_RJ100";
                case Models.BAe100:
                    return @"QW_Dispatch_146-100QT-200-85";
                case Models.BAe200:
                    return @"QW_Dispatch_146-200QT-300";
                default:
                    return @"QW_Dispatch_146-300QT";
            }
        }

        /// <summary>
        /// Sim name written into each new fltsim section.
        /// </summary>
        private string GetSimName(Models aircraftModel)
        {
            switch (aircraftModel)
            {
                case Models.RJ70:
                    return @"RJ70_Jets";
                case Models.RJ85:
                    return @"RJ85";
                case Models.RJ100:
                    return @"RJ100";
                case Models.BAe100:
                    return @"BAe-146-100_Jets";
                case Models.BAe200:
                    return @"BAe-146-200_Jets";
                default:
                    return @"BAe146-300";
            }
        }

        private string GetModelName(Models aircraftModel)
        {
            switch (aircraftModel)
            {
                case Models.RJ70:
                    return @"RJ70";
                case Models.RJ85:
                    return @"RJ85";
                case Models.RJ100:
                    return @"RJ100";
                case Models.BAe100:
                    return @"BAe146_100";
                case Models.BAe200:
                    return @"BAe146_200";
                default:
                    return @"BAe146_300";
            }
        }

        /// <summary>
        /// RJ models take a single flag, BAe100 and BAe200 take 'False:' plus four flags, and the
        /// default case takes five. Each flag is True for forward and False for reverse, so BAe200
        /// in reverse gives 'False:False,False,False,False'.
        /// </summary>
        private string GetReversableThrust(Models aircraftModel, bool forward)
        {
            switch (aircraftModel)
            {
                case Models.RJ70:
                case Models.RJ85:
                case Models.RJ100:
                    if (forward)
                        return @"True";
                    else
                        return @"False";

                case Models.BAe100:
                case Models.BAe200:
                    if (forward)
                        return @"False:True,True,True,True";
                    else
                        return @"False:False,False,False,False";

                default:
                    if (forward)
                        return @"False:True,True,True,True,True";
                    else
                        return @"False:False,False,False,False,False";
            }
        }

        /// <summary>
        /// Text written into the reviewerETA key of a new section.
        /// </summary>
        private string GetModelDescription(Models aircraftModel)
        {
            switch (aircraftModel)
            {
                case Models.RJ70:
                    return @"RJ70 2007";
                case Models.RJ85:
                    return @"RJ85 2007";
                case Models.RJ100:
                    return @"RJ100 2008";
                case Models.BAe100:
                    return @"BAe 146-100 2009";
                case Models.BAe200:
                    return @"BAe 146-200 2010";
                default:
                    return @"BAe 146-300 2010";
            }
        }

        /// <summary>
        /// Scans sections 0 to 98 for an exact title match and returns the first hit, or -1 when
        /// none matches.
        /// </summary>
        private int FindLiveryIndex(string title)
        {
            IniFile ini = new IniFile(modelFolder + @"aircraft.cfg");
            for (int i = 0; i < 99; i++)
            {
                if (ini.GetStringValue(@"fltsim." + i.ToString(),@"title","" ) == title)
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Mirrors scasim.cfg in the radio buttons: Forward when XENGAZIMUTH_PRESENT is TRUE in any
        /// letter case, Reverse otherwise. Reverse also applies when the key or file is missing and
        /// the default 'FALSE' is used.
        /// </summary>
        private void LoadEngineOption()
        {
            // See which option we need to turn on.
            IniFile ini = new IniFile(Path.Combine(modelFolder, @"scasim.cfg"));
            string value = ini.GetStringValue("CASIM", "XENGAZIMUTH_PRESENT", "FALSE");

            // The flag brackets both assignments because each of them can fire CheckedChanged.
            updatingEngineOption = true;
            radioButtonForward.Checked = (value.ToUpper() == @"TRUE");
            radioButtonReverse.Checked = (value.ToUpper() != @"TRUE");
            updatingEngineOption = false;
        }

        /// <summary>
        /// Writes the chosen reversable_thrust value into every fltsim section of each of the six
        /// package folders that exist under airplanesFolder. Folder names containing 'RJ' get the
        /// single flag and the others get the form an install writes for the folder's model:
        /// 'False:' plus four flags, or five flags for the 146-300QT folder.
        /// </summary>
        private void radioButtonThrust_CheckedChanged(object sender, EventArgs e)
        {
            // Skips the rewrite while LoadEngineOption is setting the buttons from the file.
            if (updatingEngineOption == true)
                return;
            
            // Save the config, set style reversable for all available models.

            string[] Folders = { Path.Combine(airplanesFolder, @"QW_Dispatch_RJ70"),
                                 Path.Combine(airplanesFolder, @"QW_Dispatch_RJ85"),
                                 Path.Combine(airplanesFolder, @"QW_Dispatch_RJ100"),
                                 Path.Combine(airplanesFolder, @"QW_Dispatch_146-100QT-200-85"),
                                 Path.Combine(airplanesFolder, @"QW_Dispatch_146-200QT-300"),
                                 Path.Combine(airplanesFolder, @"QW_Dispatch_146-300QT")
                               };


            foreach(string folder in Folders)
            {
                // Missing folders are skipped, so only packages that are present are touched.
                if (System.IO.Directory.Exists(folder))
                {
                    IniFile aCfg = new IniFile(Path.Combine(folder, @"aircraft.cfg"));

                    for (int i = 0; i < 99; i++)
                    {
                        string s = @"fltsim." + i.ToString();

                        if (aCfg.SectionExists(s, "general"))
                        {
                            if (radioButtonForward.Checked)
                            {
                                if (folder.Contains("RJ"))
                                {
                                    aCfg.SetValue(s, @"reversable_thrust", @"True");
                                }
                                else
                                {
                                    aCfg.SetValue(s, @"reversable_thrust", GetReversableThrust(GetModelFromFolder(Path.GetFileName(folder)), true));
                                }
                            }
                            else
                            {
                                if (folder.Contains("RJ"))
                                {
                                    aCfg.SetValue(s, @"reversable_thrust", @"False");
                                }
                                else
                                {
                                    aCfg.SetValue(s, @"reversable_thrust", GetReversableThrust(GetModelFromFolder(Path.GetFileName(folder)), false));
                                }
                            }
                            
                        }
                        
                    }
                }
            }
        }
        
        /// <summary>
        /// Reads default loads and weight limits from the model's data.ini into the weight fields,
        /// places the bars, then refreshes all labels and the total. Each load key holds a comma-
        /// or tab-separated list of which only the first field is used; a missing key falls back to
        /// a list whose first field is 0.
        /// </summary>
        private void LoadDataIni()
        {
            string fp = modelFolder + @"data.ini";

            IniFile ini = new IniFile(fp);

            string[] values = ini.GetStringValue(@"FUEL",@"CASIM_def", "0,0,8306,0,4537,750,0").Split(',', '\t');
            fuelWeight = Convert.ToInt32(values[0].Trim());
            valueFuelWeight.Text = FormatMass(fuelWeight);

            values = ini.GetStringValue(@"FUEL", "SASIM_def", "0,0,8306,0,4537,750,0").Split(',', '\t');
            paxWeight = Convert.ToInt32(values[0].Trim());
            valuePaxWeight.Text = FormatMass(paxWeight);

            values = ini.GetStringValue(@"FUEL", "YASIM_def", "0,0,8306,0,4537,750,0").Split(',', '\t');
            cargoWeight = Convert.ToInt32(values[0].Trim());
            valueCargoWeight.Text = FormatMass(cargoWeight);

            values = ini.GetStringValue(@"FUEL", "HOLD_def", "0,0,8306,0,4537,750,0").Split(',', '\t');
            bagsWeight = Convert.ToInt32(values[0].Trim());
            valueCarryonWeight.Text = FormatMass(bagsWeight);

            values = ini.GetStringValue(@"WEIGHTS", "OEW", "16317").Split(',', '\t');
            // Parsed through float so decimal limits are accepted; Convert.ToInt32 then rounds to
            // nearest with ties to even, so '16317.5' becomes 16318.
            oewWeight = Convert.ToInt32(Convert.ToSingle(values[0].Trim()));
            valueOEW.Text = FormatMass(oewWeight);

            values = ini.GetStringValue(@"WEIGHTS", "MZFW", "43524").Split(',', '\t');
            maxZfw = Convert.ToInt32(Convert.ToSingle(values[0].Trim()));
            valueMaxZFW.Text = FormatMass(maxZfw);

            // TrackBar.Value throws ArgumentOutOfRangeException outside 0 to Maximum, so a load
            // above the model's maximum is placed at the maximum. Fuel and pax are turned back
            // into 210-pound steps by integer division, so 4337 lbs gives step 20.
            try
            {
                trackBarFuel.Value = Math.Min(fuelWeight / 210, trackBarFuel.Maximum);
                trackBarPax.Value = Math.Min(paxWeight / 210, trackBarPax.Maximum);
                trackBarCargo.Value = Math.Min(cargoWeight, trackBarCargo.Maximum);
                trackBarBags.Value = Math.Min(bagsWeight, trackBarBags.Maximum);
            }
            catch(Exception)
            {
                
            }

            // UpdateValues recomputes the fields from the bars, so a stored value that is not a
            // multiple of 210 is replaced by its rounded-down step value, e.g. 4337 becomes 4200.
            UpdateValues();
            UpdateTotal();
        }

        
        /// <summary>
        /// Adds OEW, the four loads and the editor mass. A total strictly above maxZfw turns the
        /// total red and shows the warning, while equality stays black. For example, 16317 + 2100 +
        /// 12600 + 2300 + 2700 + 0 = 36017, which is under 43524.
        /// </summary>
        private void UpdateTotal()
        {
            int total = oewWeight + fuelWeight + paxWeight + cargoWeight + bagsWeight + editorWeight;
            valueZFW.Text = FormatMass(total);
            if (total > maxZfw)
            {
                valueZFW.ForeColor = Color.Red;
                labelZFW.ForeColor = Color.Red;
                labelWFWarning.Visible = true;
            }
            else
            {
                valueZFW.ForeColor = Color.Black;
                labelZFW.ForeColor = Color.Black;
                labelWFWarning.Visible = false;
            }
        }

        /// <summary>
        /// Fuel bar steps are 210 pounds each; for example, step 7 of 10 gives 1470 lbs and a
        /// progress bar at 70 percent.
        /// </summary>
        private void trackBarFuel_Scroll(object sender, EventArgs e)
        {
            fuelWeight = trackBarFuel.Value * 210;
            valueFuelWeight.Text = FormatMass(fuelWeight);

            // The ratio times 100, truncated, stays within 0 to 100; every model sets a non-zero
            // Maximum, so the division is defined.
            progressBarFuel.Value = (int)((double)trackBarFuel.Value / (double)trackBarFuel.Maximum * 100.0);
            labelFuel.Text = @"Fuel (" + trackBarFuel.Value.ToString();

            UpdateTotal();

            // Any bar movement marks the defaults as unsaved until Save Defaults succeeds.
            buttonSaveDefaults.Enabled = true;
        }

        /// <summary>
        /// Uses the same 210-pound steps as fuel, so 65 pax give 13650.
        /// </summary>
        private void trackBarPax_Scroll(object sender, EventArgs e)
        {
            paxWeight = trackBarPax.Value * 210;
            valuePaxWeight.Text = FormatMass(paxWeight);

            progressBarPax.Value = (int)((double)trackBarPax.Value / (double)trackBarPax.Maximum * 100.0);
            labelPax.Text = @"Pax (" + trackBarPax.Value.ToString();

            UpdateTotal();

            buttonSaveDefaults.Enabled = true;
        }

        /// <summary>
        /// Cargo and bags bars count whole pounds, so the bar value is the weight itself.
        /// </summary>
        private void trackBarCargo_Scroll(object sender, EventArgs e)
        {
            cargoWeight = trackBarCargo.Value;
            valueCargoWeight.Text = FormatMass(cargoWeight);

            progressBarCargo.Value = (int)((double)trackBarCargo.Value / (double)trackBarCargo.Maximum * 100.0);
            UpdateTotal();

            buttonSaveDefaults.Enabled = true;
        }

        private void trackBarBags_Scroll(object sender, EventArgs e)
        {
            bagsWeight = trackBarBags.Value;
            valueCarryonWeight.Text = FormatMass(bagsWeight);

            progressBarBags.Value = (int)((double)trackBarBags.Value / (double)trackBarBags.Maximum * 100.0);
            UpdateTotal();

            buttonSaveDefaults.Enabled = true;
        }

        /// <summary>
        /// Setting Value from code does not raise Scroll, so UpdateValues has to recompute the
        /// fields and labels here.
        /// </summary>
        private void buttonAll_Click(object sender, EventArgs e)
        {
            trackBarFuel.Value = trackBarFuel.Maximum;
            trackBarPax.Value = trackBarPax.Maximum;
            trackBarCargo.Value = trackBarCargo.Maximum;
            trackBarBags.Value = trackBarBags.Maximum;

            UpdateValues();

            buttonSaveDefaults.Enabled = true;
        }

        /// <summary>
        /// Next(max + 1) returns 0 through max inclusive, so every bar can land on its maximum.
        /// </summary>
        private void buttonRandom_Click(object sender, EventArgs e)
        {
            Random random = new Random();

            trackBarFuel.Value = random.Next(trackBarFuel.Maximum + 1);
            trackBarPax.Value = random.Next(trackBarPax.Maximum + 1);
            trackBarCargo.Value = random.Next(trackBarCargo.Maximum + 1);
            trackBarBags.Value = random.Next(trackBarBags.Maximum + 1);

            UpdateValues();

            buttonSaveDefaults.Enabled = true;
        }

        private void buttonNone_Click(object sender, EventArgs e)
        {
            // Minimum is left at the TrackBar default of 0, so every load becomes empty.
            trackBarFuel.Value = trackBarFuel.Minimum;
            trackBarPax.Value = trackBarPax.Minimum;
            trackBarCargo.Value = trackBarCargo.Minimum;
            trackBarBags.Value = trackBarBags.Minimum;

            UpdateValues();

            buttonSaveDefaults.Enabled = true;
        }

        /// <summary>
        /// Writes the four loads as plain pound integers, replacing the list. LoadDataIni reads
        /// only the first field, so the value reads back unchanged, and pounds are written whatever
        /// the display unit.
        /// </summary>
        private void buttonSaveDefaults_Click(object sender, EventArgs e)
        {
            string fp = modelFolder + @"data.ini";

            try
            {
                IniFile ini = new IniFile(fp);
                ini.SetValue(@"FUEL", @"CASIM_def", fuelWeight.ToString());
                ini.SetValue(@"FUEL", @"SASIM_def", paxWeight.ToString());
                ini.SetValue(@"FUEL", @"YASIM_def", cargoWeight.ToString());
                ini.SetValue(@"FUEL", @"HOLD_def", bagsWeight.ToString());
                // Disabled only after all four writes returned, so a failure leaves the button
                // enabled for another try.
                buttonSaveDefaults.Enabled = false;
                MessageBox.Show(@"Default payload and fuel values applied." + Environment.NewLine + @"These values will be the starting values when starting a new flight", @"Inforamtion", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(@"Unable to save values to data.ini." + Environment.NewLine + ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Recomputes the four weight fields from the bar positions and refreshes every label and
        /// progress bar in the current unit. It then reloads the editor mass and recomputes the
        /// total. Used after any change that raises no Scroll: bar moves from code, unit changes
        /// and data loads.
        /// </summary>
        private void UpdateValues()
        {
            fuelWeight = trackBarFuel.Value * 210;
            paxWeight = trackBarPax.Value * 210;
            cargoWeight = trackBarCargo.Value;
            bagsWeight = trackBarBags.Value;

            valueFuelWeight.Text = FormatMass(fuelWeight);
            valuePaxWeight.Text = FormatMass(paxWeight);
            valueCargoWeight.Text = FormatMass(cargoWeight);
            valueCarryonWeight.Text = FormatMass(bagsWeight);

            progressBarFuel.Value = (int)((double)trackBarFuel.Value / (double)trackBarFuel.Maximum * 100.0);
            labelFuel.Text = @"Fuel (" + trackBarFuel.Value.ToString();

            progressBarPax.Value = (int)((double)trackBarPax.Value / (double)trackBarPax.Maximum * 100.0);
            labelPax.Text = @"Pax (" + trackBarPax.Value.ToString();

            progressBarCargo.Value = (int)((double)trackBarCargo.Value / (double)trackBarCargo.Maximum * 100.0);
            progressBarBags.Value = (int)((double)trackBarBags.Value / (double)trackBarBags.Maximum * 100.0);

            valueOEW.Text = FormatMass(oewWeight);
            valueMaxZFW.Text = FormatMass(maxZfw);

            // Rereads the editor file on every refresh, so the total always carries the file's
            // latest sums.
            LoadFuelEditorWeights();

            UpdateTotal();
        }

        /// <summary>
        /// Makes sure the per-user storage folder exists, then opens FuelDlg on QWFuelEditor.ini in
        /// the current unit; on OK the new sums are read back into the total.
        /// </summary>
        private void buttonFuelEditor_Click(object sender, EventArgs e)
        {
            string fp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"QW_Media_Studio");

            try
            {
                // CreateDirectory does nothing when the folder already exists; a failure shows a
                // message, but the dialog still opens.
                System.IO.Directory.CreateDirectory(fp);
            }
            catch (Exception)
            {
                MessageBox.Show(@"Unable to create storage folder for seat payload configurations." + Environment.NewLine + Environment.NewLine + @"Please contact SupportDesk with this error message. ", @"Storage Folder Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            fp = Path.Combine(fp, "QWFuelEditor.ini");

            FuelDlg dlg = new FuelDlg(fp, units);
            
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                LoadFuelEditorWeights();
            }

            return;
        }

        private int ConvertMass(int mass)
        {
            if (units == Units.KG)
            {
                return (int)((double)mass * 0.454);
            }
            return mass;
        }

        /// <summary>
        /// Converts pounds to kilograms at 0.454 when KG is chosen and truncates, so 2100 lbs shows
        /// as 953; in Lbs the number is shown unchanged.
        /// </summary>
        private string FormatMass(int mass)
        {
            if (units == Units.KG)
            {
                return Convert.ToString((int)((double)mass * 0.454));
            }
            return Convert.ToString(mass); 
        }

        private void comboBoxMassUnits_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Relies on the combo items being in the same order as Units.
            units = (Units)comboBoxMassUnits.SelectedIndex;

            if (units == Units.KG)
            {
                labelMassHeading.Text = "Mass (Kg)";
            }
            else
            {
                labelMassHeading.Text = "Mass (Lbs)";
            }

            // Every displayed mass is reformatted in the new unit; the stored fields stay in
            // pounds.
            UpdateValues();
        }

        /// <summary>
        /// Sums FuelWeight, OtherWeight and PayloadWeight from the FuelEditor section of the
        /// per-user file into editorWeight and shows it in the usable-fuel label. Missing keys
        /// count as 0, so without the file the total gains nothing.
        /// </summary>
        private void LoadFuelEditorWeights()
        {
            string fp = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"QW_Media_Studio");

            try
            {
                System.IO.Directory.CreateDirectory(fp);
            }
            catch (Exception)
            {
                MessageBox.Show(@"Unable to create storage folder for seat payload configurations." + Environment.NewLine + Environment.NewLine + @"Please contact SupportDesk with this error message. ", @"Storage Folder Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            
            fp = Path.Combine(fp, "QWFuelEditor.ini");

            IniFile editorIni = new IniFile(fp);

            int fuelValue = Convert.ToInt32(editorIni.GetStringValue("FuelEditor", "FuelWeight", "0"));
            int otherValue = Convert.ToInt32(editorIni.GetStringValue("FuelEditor", "OtherWeight", "0"));
            int payloadValue = Convert.ToInt32(editorIni.GetStringValue("FuelEditor", "PayloadWeight", "0"));

            editorWeight = fuelValue + otherValue + payloadValue;
            valueUsableFuel.Text = FormatMass(editorWeight);

            UpdateTotal();
        }

        /// <summary>
        /// Passes a fixed web address to the shell, which opens it in the default browser.
        /// </summary>
        private void buttonBalancingGuide_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(@"https://manual.example/wiki/Balance_Guide");
        }
    }
}
