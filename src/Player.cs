/*
 * Handles the player's death and the scene's trigger volumes. A collision with a Spike-tagged
 * collider while spikes are deadly, or with the object named DeathFall, disables movement, shows
 * blood and plays a random hurt clip, then hands off to GameController or ThroneSequence. Trigger
 * volumes are dispatched by name, and any other trigger starts the game. DiceController calls
 * ThrowDice and DiceStopped to loop a breathing sound while a die rolls.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public GameObject bloodFX;
    public CameraShake camShake;
    public AudioClip breatheSound;
    public AudioClip[] hurtSounds;

    GameController gameController;
    AudioSource playerSounds;
    
    // Use this for initialization
    void Start()
    {
        bloodFX.SetActive(false);

        gameController = FindObjectOfType<GameController>();
        playerSounds = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void ThrowDice()
    {
        playerSounds.clip = breatheSound;
        playerSounds.loop = true;
        playerSounds.Play();
    }

    public void DiceStopped()
    {
        // Looping is turned off rather than stopped, so the current breath finishes before it goes
        // silent.
        playerSounds.loop = false;        
    }

    private void OnCollisionEnter(Collision collision)
    {
        if(collision.collider.tag == "Spike" && gameController.SpikesAreDeadly)
        {
            GetComponent<FPSController>().enabled = false;
            bloodFX.SetActive(true);
            playerSounds.Stop();
            playerSounds.clip = hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)];
            playerSounds.loop = false;
            playerSounds.Play();
            camShake.enabled = true;
            GetComponent<DiceController>().enabled = false;
            gameController.GameOver();
        }
        else if(collision.collider.gameObject.name == "DeathFall")
        {
            GetComponent<FPSController>().enabled = false;
            bloodFX.SetActive(true);
            playerSounds.Stop();
            playerSounds.clip = hurtSounds[UnityEngine.Random.Range(0, hurtSounds.Length)];
            playerSounds.loop = false;
            playerSounds.Play();

            FindObjectOfType<ThroneSequence>().FallenToDeath();
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Disabling the trigger first makes each volume fire only once, so walking back through
        // the start trigger does not rerun StartGame.
        other.enabled = false;

        if (other.gameObject.name == "CorridorTrigger")
        {
            FindObjectOfType<ThroneSequence>().PlayerEnteredThrone();
        }
        else if (other.gameObject.name == "ThroneTrigger")
        {
            FindObjectOfType<ThroneSequence>().PlayerOnThrone();
        }
        else if (other.gameObject.name == "exitteleport")
        {
            Application.Quit();
        }
        else
        {
            gameController.StartGame();
        }
    }
}
