/*
 * Shakes the main camera using named presets. ShakeCamera stops any running shake and finds the
 * first config whose Identifier matches. It then starts a coroutine that jitters the camera's x
 * and y around the position cached in Awake, and puts the camera back there at the end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ArenaCameraShake : MonoBehaviour
{
    [System.Serializable]
    public class ShakeConfig
    {
        public string Identifier;
        public float Duration;
        public float Magnitude;
    }

    public List<ShakeConfig> ShakeConfigs;

    private Coroutine _shakeRoutine;

    private Vector3 _originalCameraPosition;

    private void Awake()
    {
        _originalCameraPosition = Camera.main.transform.position;
    }

    public void ShakeCamera(string config)
    {
        if (_shakeRoutine != null)
        {
            StopCoroutine(_shakeRoutine);
        }

        // An unknown identifier starts no new shake.
        ShakeConfig con = ShakeConfigs.FirstOrDefault(s => s.Identifier == config);

        if (con != null)
        {
            _shakeRoutine = StartCoroutine(Shake(con.Duration, con.Magnitude));
        }
    }

    private IEnumerator Shake(float duration, float magnitude)
    {
        float elapsed = 0f;

        while (elapsed < duration)
        {
            elapsed += Time.deltaTime;

            float percentComplete = elapsed / duration;
            // The shake runs at full strength for the first 75% of the duration, then fades
            // linearly to zero. At 87.5% the damper is 1 - (3.5 - 3) = 0.5.
            float damper = 1f - Mathf.Clamp(4f * percentComplete - 3f, 0f, 1f);

            var x = Random.value * 2f - 1f;
            var y = Random.value * 2f - 1f;
            x *= magnitude * damper;
            y *= magnitude * damper;

            Camera.main.transform.position = new Vector3(_originalCameraPosition.x + x, _originalCameraPosition.y + y, _originalCameraPosition.z);

            yield return null;
        }

        Camera.main.transform.position = _originalCameraPosition;
        _shakeRoutine = null;
    }
}
