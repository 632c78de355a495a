using UnityEngine;

public class CameraShake : MonoBehaviour
{
    /// <summary>
    /// The original position of the camera.
    /// </summary>
    private Vector3 originalPos;
    private float duration;
    private bool isShaking;

    /// <summary>
    /// How far should the camera shake
    /// </summary>
    private float shakeAmount;

    /// <summary>
    /// The time of the shake
    /// </summary>
    private float shakeDuration;

    void Start()
    {
        // The rest position is taken again in Shake, so a camera that moved after Start still
        // shakes around where it is.
        originalPos = transform.localPosition;
        duration = 0;
        isShaking = false;
    }

    private void Update()
    {
        if (isShaking)
        {
            // insideUnitSphere also gives a z offset; for a 2D camera this only nudges depth.
            transform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            duration -= Time.deltaTime;
            // Restores the exact rest position so repeated shakes never drift.
            if (duration < 0)
            {
                transform.localPosition = originalPos;
                isShaking = false;
            }
        }
    }

    /// <summary>
    /// Shake the camera
    /// </summary>
    /// <param name="_shakeAmount">How far should the camera shake</param>
    /// <param name="_shakeDuration">Time the camera is shaking</param>
    public void Shake(float _shakeAmount, float _shakeDuration)
    {
        shakeDuration = _shakeDuration;
        shakeAmount = _shakeAmount;
        // A shake started during another shake keeps that shake's rest point.
        if (!isShaking)
        {
            originalPos = transform.localPosition;
        }
        isShaking = true;
        duration = shakeDuration;
    }
}
