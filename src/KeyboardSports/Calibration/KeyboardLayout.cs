using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// This class is inspector facing only.  It holds a path to the keyboardlayout
/// used by the keyboard visualizer and a list of options as assigned in the level
/// CalibrationLevel.  Each level can have multiple keyboard layout objects, this
/// class hold them all and corresponds them to options.
/// </summary>
namespace KeyboardSports.Calibration {
    /// <summary>
    /// Matched against the answers in CalibrationLevel.SelectLayout; the first layout whose options
    /// contain every answer wins.
    /// </summary>
    [System.Serializable]
    public class KeyboardLayout {
        public string layoutFile;

        // this list contains a unique combination of options representing this specific keyboard layout
        public List<CalibrationOption.OptionValue> options;
    }
}
