/*
 * Switches lamps by group number; switching one on enables its light and plays a random flicker
 * clip.
 */
using UnityEngine;

public class Lamp : MonoBehaviour
{
    public int lampGroup = 1;
    public AudioClip[] flickerSounds;

    private AudioSource audioSource;
    
    // Start is called before the first frame update
    private void Start()
    {
        this.audioSource = GetComponent<AudioSource>();
    }

    public void SetLight(bool value)
    {
        // Only the first Light found on this object or its children is toggled; switching off
        // plays no sound.
        this.GetComponentInChildren<Light>().enabled = value;

        if (value)
        {
            this.audioSource.clip = this.flickerSounds[Random.Range(0, this.flickerSounds.Length)];
            this.audioSource.Play();
        }
    }

    private void Update()
    {
    }

    public static void SwitchLights(int group, bool isEnabled)
    {
        // Searches every active lamp in the scene on each call.
        Lamp[] lamps = FindObjectsOfType<Lamp>();
        foreach (Lamp lamp in lamps)
        {
            if(lamp.lampGroup == group)
           {
               lamp.SetLight(isEnabled);
           }
        }
    }
}
