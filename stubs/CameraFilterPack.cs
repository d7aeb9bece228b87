// Stand-in for the Camera Filter Pack screen effects (CameraFilterPack_* components). The effects
// only hold their settings; nothing is drawn.
using UnityEngine;

public class CameraFilterPack_Blur_Movie : MonoBehaviour
{
}

public class CameraFilterPack_Colors_Brightness : MonoBehaviour
{
    // 1 is unchanged brightness; the game resets to 1 between scenes.
    public static float ChangeBrightness = 1f;
}

public class CameraFilterPack_Distortion_Dream2 : MonoBehaviour
{
    public float Distortion;
    public float Speed = 1f;
    public float Time;
}

public class CameraFilterPack_Light_Water2 : MonoBehaviour
{
    // The game resets this to 0 between scenes.
    public static float ChangeValue4;
}
