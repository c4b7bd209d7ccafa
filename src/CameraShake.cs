/*
 * Shakes a transform by offsetting it from the local position saved in OnEnable by a random point
 * in a sphere of radius shakeAmount times the remaining shakeDuration. The duration counts down by
 * decreaseFactor per second, and the position is restored once it reaches zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour
{

    public float shakeAmount = 0.7f;
    public float shakeDuration;
    public float decreaseFactor = 1.0f;

    public Transform camTransform;

    Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {

        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount * shakeDuration;
            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeDuration = 0f;
            camTransform.localPosition = originalPos;
        }
    }
}
