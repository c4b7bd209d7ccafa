/*
 * Adds up horizontal distance travelled each frame, ignoring height. Each time the total passes
 * footStepFrequence, it plays a random footstep clip and drops the total to zero, discarding any
 * excess. With the default of 1, a step sounds about once per unit walked.
 */
using UnityEngine;


[RequireComponent(typeof(AudioSource))]
public class FootstepSounds : MonoBehaviour
{
    public float footStepFrequence = 1;
    public AudioClip[] footsteps;

    Vector3 lastPosition;
    float movedAmount;
    AudioSource audioSource;

    float time;

    // Use this for initialization
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        lastPosition = transform.position;
        lastPosition.y = 0;
    }

    // Update is called once per frame
    void Update()
    {
        var transPosition = transform.position;
        transPosition.y = 0;
        movedAmount += (Vector3.Distance(lastPosition, transPosition));

        if (movedAmount > footStepFrequence)
        {
            movedAmount = 0;
            audioSource.clip = footsteps[UnityEngine.Random.Range(0, footsteps.Length)];
            audioSource.Play();
        }

        lastPosition = transPosition;
    }
}
