using UnityEngine;

public class SetCursor : MonoBehaviour
{
    [SerializeField]
    private Vector2 hotSpot = Vector2.zero;  // Offset from topleft position to have the right clicking poisition in the 2d texture

    [SerializeField]
    private Texture2D clickTexture;       // Cursor during mouse click

    [SerializeField]
    private Texture2D gameTexture;          // Cursor during game

    [SerializeField]
    private Texture2D menuTexture;          // Cursor during menu

    [SerializeField]
    private CursorMode cursorMode;   // Which cursor mode you want to use (see unity CursorMode documentation)

    [SerializeField]
    private float showClickTextureSeconds; // Time before cursors switched back to normal texture from the mouse click texture

    [SerializeField]
    private float removeCursorSeconds; // Time before cursor is being removed after stop moving

    private bool isInMenu;
    private bool hasClicked;
    private bool isClickTextureActive;

    [SerializeField] float mouseChangeEpsilon = 0.1f;
    [SerializeField] float hideDelay = 2f;

    private bool isCursorStillBeingShown = true;

    Vector3 lastMousePos = Vector3.zero;
    private float lastMouseChange;

    private void Awake()
    {
        SetCursorTexture(menuTexture);
        lastMouseChange = Time.time;
        // Starts hidden; the first activity in Update makes it visible again.
        Cursor.visible = false;
        // Survives scene loads, so one instance keeps cursor state across menu and game.
        DontDestroyOnLoad(gameObject);
    }

    private void Update()
    {
        // Any movement, button held or scroll above the epsilon counts as activity; the
        // comparisons use squared lengths, so an epsilon of 0.1 means a move of about 0.32 pixels.
        if ((Input.mousePosition - lastMousePos).sqrMagnitude > mouseChangeEpsilon || Input.GetMouseButton(0) || Input.GetMouseButton(1) || Input.GetMouseButton(2) || Input.mouseScrollDelta.sqrMagnitude > mouseChangeEpsilon) {
            Cursor.visible = true; // Keep visible
            lastMouseChange = Time.time;
        } else {
            // The cursor hides only after hideDelay seconds with no activity, measured from the
            // last activity rather than from start-up.
            if (Time.time - lastMouseChange > hideDelay) {
                Cursor.visible = false;
            }
        }

        // Stored every frame so the test above compares against the previous frame only, not the
        // last active position.
        lastMousePos = Input.mousePosition;
    }

    private void SetCursorTexture(Texture2D cursorTex)
    {
        Cursor.SetCursor(cursorTex, hotSpot, cursorMode);
    }

    public void ChangeToMenuMode()
    {
        isInMenu = true;
        Cursor.visible = true;
    }

    public void ChangeToGameMode()
    {
        isInMenu = false;
    }
}
