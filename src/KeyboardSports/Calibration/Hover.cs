using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// This class is attached to text fields, both the help text for the Calibration level
/// and the actual answer text for the level.  It changes the text color and scales
/// the text on hover, and tells the level to continue when clicked.
/// </summary>
namespace KeyboardSports.Calibration {
    /// <summary>
    /// Needs level assigned; OnEnable reads its colors without a null check.
    /// </summary>
    public class Hover : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {

        [SerializeField]
        private CalibrationLevel level;

        // we can't now allow multi-text fields with the same script
        [SerializeField]
        private Text uiTtext;

        private Vector3 defaultScale;
        private Vector3 focusScale;

        [SerializeField]
        private float mouseOverScale = 1.0125f;


        // Each textField gets its own Hover component.
        // attach this to a text; the hover colors come from the level.
        void OnEnable() {
            uiTtext.color = level.DefaultColor;

            // store initial value of localScale in defaultScale
            defaultScale = transform.localScale;
            // focusScale is the scale to which we will transition on mouseover
            focusScale = defaultScale * mouseOverScale;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            StopAllCoroutines();
            uiTtext.color = level.MouseOverColor;
            StartCoroutine(pTween.To(0.25f, t => {
                transform.localScale = Vector3.Lerp(defaultScale, focusScale, t);
            }));
        }

        // if we're dealing with text, change the color when the mouse leaves the label, back to the default
        public void OnPointerExit(PointerEventData eventData) {
            uiTtext.color = level.DefaultColor;
            StopAllCoroutines();
            StartCoroutine(pTween.To(0.25f, t => {
                transform.localScale = Vector3.Lerp(focusScale, defaultScale, t);
            }));
        }

        /// <summary>
        /// Hides the text as it is clicked, so it cannot fire again.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData) {
            level.LoadNextScene();

            // hide this text field
            gameObject.SetActive(false);
        }
    }
}
