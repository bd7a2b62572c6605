/*
 * Plain holder for one livery's title, model, texture, ATC and parking strings, with no defaults
 * or checks.
 */
namespace RALROTIX {
    public class RepaintInfo {
        public string texture;
        public string atc_id;
        public string atc_airline;
        public string destination;
        public string atc_parking_types;
        public string atc_parking_codes;
        public string title;
        public string model;
        public string ui_variation;
    }
}
