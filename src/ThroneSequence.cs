/*
 * Runs the ending scene. Start fades in from red, hides the king, the hailTheKing object and the
 * die, and starts the ambience. The corridor trigger swaps the corridor for a wall and enables the
 * throne collider. Reaching the throne runs EndingSequence, a timed cutscene that hides the
 * player, shows the king and the ending camera, and drops the die after four seconds with a sound
 * and blood. It then fades out and loads the Mailinglist scene, while falling to death fades to
 * black and reloads scene 0.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ThroneSequence : MonoBehaviour
{
    public Collider throneCollider;
    public GameObject corridor;
    public GameObject wall;
    public Animator endingCam;
    public GameObject king;
    public Rigidbody dice;
    public GameObject diceCollider;
    public AudioSource headCutAudiosource;
    public GameObject hailTheKing;
    public AudioClip endMusic, endAmbience;
    public AudioClip headClipSound;
    public GameObject bloodFX;

    FadingSequence fading;

    // Use this for initialization
    void Start()
    {
        fading = GetComponent<FadingSequence>();
        fading.FadeIn(2f, Color.red);
        king.SetActive(false);
        hailTheKing.SetActive(false);
        diceCollider.SetActive(false);
        dice.isKinematic = true;
        dice.gameObject.SetActive(false);
        talnerio.PlaySoundAction.PlaySound(endAmbience, talnerio.PlaySoundAction.SoundActionType.Play, talnerio.PlaySoundAction.SoundChannel.Music, 0.1f, true, 3);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void PlayerEnteredThrone()
    {
        throneCollider.enabled = true;
        corridor.SetActive(false);
        wall.SetActive(true);
    }

    public void PlayerOnThrone()
    {
        StartCoroutine(EndingSequence());
    }

    IEnumerator EndingSequence()
    {
        fading.FadeOut(0.2f);
        yield return new WaitForSeconds(0.2f);
        talnerio.PlaySoundAction.PlaySound(endMusic, talnerio.PlaySoundAction.SoundActionType.Crossfade, talnerio.PlaySoundAction.SoundChannel.Music, 0.7f);
        FindObjectOfType<Player>().gameObject.SetActive(false);
        king.SetActive(true);
        hailTheKing.SetActive(true);

        endingCam.gameObject.SetActive(true);
        diceCollider.SetActive(true);

        dice.gameObject.SetActive(true);
        fading.FadeIn(0.2f);
        yield return new WaitForSeconds(4f);
        // Turning off kinematic hands the die to physics, so it starts to fall.
        dice.isKinematic = false;
        headCutAudiosource.clip = headClipSound;
        headCutAudiosource.Play();
        bloodFX.SetActive(true);

        yield return new WaitForSeconds(18f);

        fading.FadeOut(4f);
        yield return new WaitForSeconds(4f);
        // Resetting the static flag makes the next chamber load turn the player as on a first
        // start.
        GameController.firstStart = true;
        SceneManager.LoadScene("Mailinglist");
    }

    public void FallenToDeath()
    {
        // The reload runs through OnFinished once the one-second fade reaches full black.
        fading.OnFinished += () =>
        {
            SceneManager.LoadScene(0);
        };

        fading.FadeOut(1f, Color.black);
    }
}
