using UnityEngine;

/// <summary>
/// This class is an inspector facing class that holds information for the CalibrationLevel class.
/// It holds the sprite image for the options as well as the value for each option.
/// </summary>
namespace KeyboardSports.Calibration {
    /// <summary>
    /// The question is shown in a speech bubble; each option's value is added to the answers when
    /// its image is clicked.
    /// </summary>
    [System.Serializable]
    public class CalibrationQuestion {

        [Multiline]
        public string Question;

        [Space]
        public CalibrationOption.OptionValue option1;
        public Sprite img1;
        public Vector3 scale1;

        [Space]
        public CalibrationOption.OptionValue option2;
        public Sprite img2;
        public Vector3 scale2;
    }
}
