/*
 * Drives the dice chamber round. StartGame starts the elevator, lights, flicker loop and music,
 * and enables the first die. Each die reported through RegisterDice either counts toward three
 * sixes, parked on diceMarker children 5 to 7, or fires the spike row for its number and, on that
 * number's first hit, parks the die on marker child 0 to 4. Spikes are deadly only during a
 * 0.25-second window, which Player reads through SpikesAreDeadly. Three sixes win if all five
 * numbers are marked; otherwise every spike fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using talnerio;
using UnityEngine.Audio;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// The flag is static so it survives scene reloads. Only a first start turns the player to -90
    /// yaw, and ThroneSequence sets the flag back to true.
    /// </summary>
    public static bool firstStart = true;

    public Transform[] spikeContainers;
    public Animator elevator;
    public Transform diceMarker;
    public AudioSource tickingSound, audioSource, gameStateAudio;
    public AudioClip[] spikeOutSounds;
    public AudioClip spikeReturnSound, gameOverSound, correctDiceSound, pentagramCompleteSound;
    public AudioClip musicIntoChamber, musicInsideChamber;
    public float spikeDelay = 5;
    public float spikeReturnDelay = 5;
    
    public bool SpikesAreDeadly { get; private set; }

    int sixCounter;
    /// <summary>
    /// Holds one flag per number from 1 to 5, indexed by number minus one; a six never lands here.
    /// </summary>
    bool[] diceCounter = new bool[5];
    bool isGameOver;

    float cheat;

    private void Awake()
    {
        // Stops every particle system at load, so they stay off until a completed pentagram in
        // TripleSix plays them.
        ParticleSystem[] particleSystems = FindObjectsOfType<ParticleSystem>();
        foreach (ParticleSystem system in particleSystems)
        {
            system.Stop();
        }
    }

    // Use this for initialization
    void Start()
    {
        Lamp.SwitchLights(1, false);
        Lamp.SwitchLights(2, false);

        GetComponent<FadingSequence>().FadeIn(0.5f);
        Cursor.visible = false;

        if (firstStart)
        {
            FindObjectOfType<Player>().transform.localEulerAngles = new Vector3(0, -90, 0);
            firstStart = false;
        }

        PlaySoundAction.PlaySound(musicIntoChamber, PlaySoundAction.SoundActionType.Play, PlaySoundAction.SoundChannel.Music, 0.5f, true);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (Input.GetKeyDown(KeyCode.F1))
        {
            SceneManager.LoadScene(0);
        }
        if (Input.GetKeyDown(KeyCode.F6))
        {
            // Presses 1 to 10 only raise the counter; the eleventh press marks all five numbers
            // and runs TripleSix, which then takes the winning branch.
            if (cheat == 10)
            {
                diceCounter = new bool[] { true, true, true, true, true };
                StartCoroutine(TripleSix());
            }
            else
            {
                cheat++;
            }
        }

        if (isGameOver && Input.GetMouseButtonDown(0))
        {
            SceneManager.LoadScene(0);
        }
    }

    public void StartGame()
    {
        elevator.SetTrigger("Start");
        elevator.GetComponent<AudioSource>().Play();
        Lamp.SwitchLights(1, true);
        Lamp.SwitchLights(2, true);

        FindObjectOfType<DiceController>().SetEnableDice();

        StartCoroutine(LightFlicker());

        PlaySoundAction.PlaySound(musicInsideChamber, PlaySoundAction.SoundActionType.Crossfade, PlaySoundAction.SoundChannel.Music, 0.5f, true);
    }

    public void GameOver()
    {
        PlayGameOverSound();
        GetComponent<FadingSequence>().FadeOut(4f);
        GetComponent<FadingSequence>().OnFinished = () =>
        {
            SceneManager.LoadScene(0);
        };

        isGameOver = true;
    }

    public void RegisterDice(Dice dice)
    {
        dice.OnStopped += HandleDiceHasBeenThrown;        
    }

    void HandleDiceHasBeenThrown(Dice dice)
    {
        dice.OnStopped -= HandleDiceHasBeenThrown;

        if (dice.Number == 6)
        {
            PlayCorrectDiceSound();
            dice.SetTo(diceMarker.GetChild(5 + sixCounter));

            sixCounter++;

            // The third six hands the outcome to TripleSix, and no new die is enabled after it.
            // Any earlier six just re-enables the spawner.
            if (sixCounter == 3)
            {
                StartCoroutine(TripleSix());
            }
            else
            {
                FindObjectOfType<DiceController>().SetEnableDice();
            }
        }
        else
        {
            StartCoroutine(WaitActivateSpikes(dice));
        }
    }

    IEnumerator WaitActivateSpikes(Dice dice)
    {
        // Only numbers 1 to 5 reach this coroutine, so they map to indexes 0 to 4 for both
        // spikeContainers and diceCounter.
        int diceIndex = dice.Number - 1;
        tickingSound.Play();

        yield return new WaitForSeconds(spikeDelay);

        // The flag is true for only 0.25 s after the spikes trigger. Player checks it on
        // collision, so touching spikes outside this window does no harm.
        SpikesAreDeadly = true;

        spikeContainers[diceIndex].GetComponentInChildren<AudioSource>().clip = spikeOutSounds[UnityEngine.Random.Range(0, spikeOutSounds.Length)];
        spikeContainers[diceIndex].GetComponentInChildren<AudioSource>().Play();

        Spike[] spikes = spikeContainers[diceIndex].GetComponentsInChildren<Spike>();
        foreach (var s in spikes)
        {
            s.Trigger();
        }             

        yield return new WaitForSeconds(0.25f);

        SpikesAreDeadly = false;

        // A repeated number still fires its spikes, but the die is not parked again and stays
        // where it stopped.
        if (!diceCounter[diceIndex])
        {
            PlayCorrectDiceSound();
            diceCounter[diceIndex] = true;
            dice.SetTo(diceMarker.GetChild(diceIndex));
        }

        yield return new WaitForSeconds(spikeReturnDelay);

        foreach (var s in spikes)
        {
            s.ReturnToDefault();
        }                       

        spikeContainers[diceIndex].GetComponentInChildren<AudioSource>().clip = spikeReturnSound;
        spikeContainers[diceIndex].GetComponentInChildren<AudioSource>().Play();

        // With the defaults (5 + 0.25 + 5), the next die is enabled about 10.25 s after this one
        // stopped, and it still waits out the spawn cooldown.
        FindObjectOfType<DiceController>().SetEnableDice();
    }

    IEnumerator TripleSix()
    {
        bool allClear = true;

        foreach (var d in diceCounter)
        {
            if (!d)
            {
                allClear = false;
                break;
            }
        }

        if (allClear)
        {
            PlayPentagramCompleteSound();

            ParticleSystem[] particleSystems = FindObjectsOfType<ParticleSystem>();
            foreach (ParticleSystem system in particleSystems)
            {
                system.Play();
            }

            yield return new WaitForSeconds(3f);

            GetComponent<FadingSequence>().FadeOut(1f, Color.red);

            yield return new WaitForSeconds(2f);

            SceneManager.LoadScene(1);
        }
        else
        {
            // In the losing branch, SpikesAreDeadly is set and never cleared, so every spike stays
            // lethal.
            SpikesAreDeadly = true;
            foreach (var spikeContainer in spikeContainers)
            {
                spikeContainer.GetComponentInChildren<AudioSource>().clip = spikeOutSounds[UnityEngine.Random.Range(0, spikeOutSounds.Length)];
                spikeContainer.GetComponentInChildren<AudioSource>().Play();
                var spikes = spikeContainer.GetComponentsInChildren<Spike>();
                foreach (var spike in spikes)
                {
                    spike.Trigger();
                }
            }
        }
    }
    
    IEnumerator LightFlicker()
    {
        while(true)
        {
            // Waits 0.2 to 4.2 seconds, then blacks out one light group for 0.1 seconds.
            yield return new WaitForSeconds(0.2f + (UnityEngine.Random.value * 4));

            // The integer Random.Range excludes its upper bound, so the group is 1 or 2.
            var lightGroup = Random.Range(1, 3);

            Lamp.SwitchLights(lightGroup, false);
            yield return new WaitForSeconds(0.1f);
            Lamp.SwitchLights(lightGroup, true);
        }        
    }

    void PlayCorrectDiceSound()
    {
        audioSource.clip = correctDiceSound;
        audioSource.Play();
    }

    void PlayPentagramCompleteSound()
    {
        gameStateAudio.clip = pentagramCompleteSound;
        gameStateAudio.Play();
    }

    void PlayGameOverSound()
    {
        gameStateAudio.clip = gameOverSound;
        gameStateAudio.Play();
    }
}
