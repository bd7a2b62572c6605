/*
 * Copies one aircraft entry between an INI section named fltsim.N and public string fields.
 * ReadFromIni sets the index and loads every key, and WriteToIni saves every field back under the
 * same section. An entry read from index 3 is therefore written to fltsim.3 unless index is
 * changed in between. Missing keys load as empty strings, except the parking, damage and colour
 * keys, which get fixed defaults that a later write then stores in the file.
 */
using System;
using IniFiles;

namespace RALROTIX {
    public class CAircraftEntry {
        /// <summary>
        /// Set by ReadFromIni; an entry never read keeps 0, and WriteToIni then targets fltsim.0.
        /// </summary>
        public int index;
        public string title;
        public string sim;
        public string model;
        public string panel;
        public string sound;
        public string texture;
        public string checklists;
        public string ui_manu;
        public string ui_type;
        public string ui_var;
        public string atc_heavy;
        public string atc_id;
        public string atc_airline;
        public string atc_flight;
        public string atc_type;
        public string atc_model;
        public string atc_parking_codes;
        public string atc_parking_types;
        public string visual_damage;
        public string atc_id_color;
        public string description;
        public void ReadFromIni(IniFiles.IniFile ini, int idx) {
            index = idx;
            String section = "fltsim." + index.ToString();
            title = ini.GetStringValue(section, "title", "");
            sim = ini.GetStringValue(section, "sim", "");
            model = ini.GetStringValue(section, "model", "");
            panel = ini.GetStringValue(section, "panel", "");
            sound = ini.GetStringValue(section, "sound", "");
            texture = ini.GetStringValue(section, "texture", "");
            checklists = ini.GetStringValue(section, "checklists", "");

            // The field names are shortened, but the keys read and written are the full names
            // ui_manufacturer, ui_type and ui_variation.
            ui_manu = ini.GetStringValue(section, "ui_manufacturer", "");
            ui_type = ini.GetStringValue(section, "ui_type", "");
            ui_var = ini.GetStringValue(section, "ui_variation", "");

            atc_heavy = ini.GetStringValue(section, "atc_heavy", "");
            atc_id = ini.GetStringValue(section, "atc_id", "");
            atc_airline = ini.GetStringValue(section, "atc_airline", "");
            atc_flight = ini.GetStringValue(section, "atc_flight", "");
            atc_type = ini.GetStringValue(section, "atc_type", "");
            atc_model = ini.GetStringValue(section, "atc_model", "");
            // When the key is absent, these comma-separated lists are used instead of empty text,
            // and WriteToIni will later store them exactly as written here.
            atc_parking_codes = ini.GetStringValue(section, "atc_parking_codes", "RAMP,GATE,DOCK");
            atc_parking_types = ini.GetStringValue(section, "atc_parking_types", "RAMP_GA,RAMP_GA_SMALL,RAMP_GA_LARGE,RAMP_CARGO,RAMP_MIL_CARGO,RAMP_MIL_COMBAT,GATE_SMALL,GATE_MEDIUM,GATE_LARGE,DOCK_GA");
            visual_damage = ini.GetStringValue(section, "visual_damage", "1");
            atc_id_color = ini.GetStringValue(section, "atc_id_color", "#000000");
            description = ini.GetStringValue(section, "description", "");
        }
        /// <summary>
        /// Writes keys one at a time in the fixed order below; fields still null, as on an entry
        /// never read, are passed as null, which the profile API treats as deleting that key.
        /// </summary>
        public void WriteToIni(IniFiles.IniFile ini) {
            String section = "fltsim." + index.ToString();
            ini.SetValue(section, "title", title);
            ini.SetValue(section, "sim", sim);
            ini.SetValue(section, "model", model);
            ini.SetValue(section, "panel", panel);
            ini.SetValue(section, "sound", sound);
            ini.SetValue(section, "texture", texture);
            ini.SetValue(section, "checklists", checklists);

            ini.SetValue(section, "ui_manufacturer", ui_manu);
            ini.SetValue(section, "ui_type", ui_type);
            ini.SetValue(section, "ui_variation", ui_var);

            ini.SetValue(section, "atc_heavy", atc_heavy);
            ini.SetValue(section, "atc_id", atc_id);
            ini.SetValue(section, "atc_airline", atc_airline);
            ini.SetValue(section, "atc_flight", atc_flight);
            ini.SetValue(section, "atc_type", atc_type);
            ini.SetValue(section, "atc_model", atc_model);
            ini.SetValue(section, "atc_parking_codes", atc_parking_codes);
            ini.SetValue(section, "atc_parking_types", atc_parking_types);
            ini.SetValue(section, "visual_damage", visual_damage);
            ini.SetValue(section, "atc_id_color", atc_id_color);
            ini.SetValue(section, "description", description);
        }
    }
}
