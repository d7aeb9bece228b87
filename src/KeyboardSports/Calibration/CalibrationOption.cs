using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// This class is attached to the prefab of the option box, i.e.
/// the boxes on the screen when figuring out what kind of keyboard
/// a person is using.  There are therefore
/// two instantiated copies of this prefab at a time.
/// </summary>
namespace KeyboardSports.Calibration {
    /// <summary>
    /// Any click on either box fires the static event, so the level decides what the answer means.
    /// </summary>
    public class CalibrationOption : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerExitHandler {

        public enum OptionValue { SmallReturn, BigReturn, Laptop, Desktop };
        public delegate void CalibrationOptionClickHandler(CalibrationOption selected);

        public static CalibrationOptionClickHandler OnOptionSelected;

        [SerializeField]
        private SpriteRenderer imgRend;

        [SerializeField]
        private BoxCollider col;

        [SerializeField]
        private Color defaultColor;

        [SerializeField]
        private Color mouseOverColor;

        public OptionValue Value;

        /* since the size of the colliders are set relative to the size of the images
         * used during each instantiation, we had to resort to scaling the images instead
         * of scaling the parent game object, when scaling the parent we encountered differences
         * in scaling the colliders in proportion to their relationship with the scale of the sprites, ultimately
         * we chose to go with this method 2-28-18
         */
        private Vector3 defaultScale;
        private Vector3 focusScale;

        [SerializeField]
        private float mouseOverScale = 1.0125f;

        public void OnPointerDown(PointerEventData eventData) {
            if (OnOptionSelected != null) {
                OnOptionSelected(this);
            }
        }

        /// <summary>
        /// Colors come from the level so that every option matches the text hover colors.
        /// </summary>
        public void SetColor(Color defaultCol, Color mouseOverCol) {
            defaultColor = defaultCol;
            mouseOverColor = mouseOverCol;
        }

        public void SetImage(Sprite img) {
            imgRend.sprite = img;
        }

        /// <summary>
        /// Collider size follows the unscaled sprite bounds, and the hover scales are recorded only
        /// after the new scale is applied.
        /// </summary>
        public void SetScale(Vector3 scale) {
            imgRend.transform.localScale = scale;

            Vector2 boundSize = imgRend.sprite.bounds.size;
            col.size = boundSize;

            // once image scale has been set, store initial value of localScale in defaultScale
            defaultScale = imgRend.transform.localScale;
            // focusScale is the scale to which we will transition on mouseover
            focusScale = defaultScale * mouseOverScale;
        }

        public void OnPointerEnter(PointerEventData eventData) {
            // Stops the opposite tween so that two lerps never fight over the scale.
            StopAllCoroutines();
            imgRend.color = mouseOverColor;
            StartCoroutine(pTween.To(0.125f, t => {
                imgRend.transform.localScale = Vector3.Lerp(defaultScale, focusScale, t);
            }));
        }

        public void OnPointerExit(PointerEventData eventData) {
            StopAllCoroutines();
            imgRend.color = defaultColor;
            StartCoroutine(pTween.To(0.125f, t => {
                imgRend.transform.localScale = Vector3.Lerp(focusScale, defaultScale, t);
            }));
        }
    }
}
