/*
 * The simulator, model and display-unit choices. Models and Units follow the item order of
 * comboBoxModel and comboBoxMassUnits, whose indices are cast to them.
 */
namespace RALROTIX {
    public enum FSVersion { FS9, FSX }

    public enum Models { RJ70, RJ85, RJ100, BAe100, BAe200, BAe300 }

    public enum Units { Lbs, KG }
}
