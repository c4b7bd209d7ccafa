/*
 * Decides that a thrown die has come to rest when its position stays within 0.0001 of itself for
 * 30 frames in a row. It then reads the face pointing up into Number, raises OnStopped, freezes
 * rotation and disables itself. A random clip plays on collision, and not again until a contact
 * ends. SetTo makes the die kinematic, tints it red and moves it onto a marker.
 */
using UnityEngine;
using System;


public class Dice : MonoBehaviour
{
    public delegate void DiceEvent(Dice dice);

    /// <summary>
    /// The array length (30) is the number of still frames needed before the die counts as stopped.
    /// </summary>
    Vector3[] cachedPositions = new Vector3[30];

    public int Number { get; private set; } = -1;

    public DiceEvent OnStopped;
    public AudioClip[] diceSounds;

    private bool thrown;
    private int cacheIndex;
    AudioSource audioSource;

    /// <summary>
    /// Local axes for faces 1, 2 and 3; WhichIsUp scores the opposite faces as 6, 5 and 4, so each
    /// pair sums to 7.
    /// </summary>
    Vector3[] sides = {  new Vector3(0,1,0),  new Vector3(0,0,1),  new Vector3(1,0,0)  };

    // Use this for initialization
    void Start () {
        audioSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update () {
        if(thrown)
        {
            var pos = transform.position;
            cachedPositions[cacheIndex] = pos;
            // If any earlier cached position is more than 0.0001 away, the count restarts, so
            // cacheIndex only grows while the die stays put.
            for(int i=0; i< cacheIndex; ++i)
            {
                if (Vector3.Distance(cachedPositions[i], pos) > 0.0001f)
                {
                    cacheIndex = 0;
                    return;
                }
            }

            cacheIndex++;

            if(cacheIndex >= cachedPositions.Length)
            {
                Number = WhichIsUp();
                if (OnStopped != null)
                    OnStopped(this);

                GetComponent<Rigidbody>().freezeRotation = true;
                enabled = false;
            }
        }
	}

    bool collisionActive;
    private void OnCollisionEnter()
    {
        if (!collisionActive)
        {
            audioSource.clip = diceSounds[UnityEngine.Random.Range(0, diceSounds.Length)];
            audioSource.Play();
            collisionActive = true;
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        collisionActive = false;
    }

    int WhichIsUp()
    {
        float maxVal = float.NegativeInfinity;
        int outNumber = -1;

        for(int i=0; i < 3; ++i)
        {
            var dirWorldSpace = transform.TransformDirection(sides[i]);
            if(dirWorldSpace.y > maxVal)
            {
                outNumber = i+1;
                maxVal = dirWorldSpace.y;
            }

            // For example, if local (0,1,0) points straight down, -y is 1 and wins, giving 6 - 0 =
            // 6.
            if(-dirWorldSpace.y > maxVal) // opposite side
            {
                outNumber = 6-i;
                maxVal = -dirWorldSpace.y;
            }
        }

        return outNumber;
    }

    public void Throw()
    {        
        thrown = true;
    }

    public void SetTo(Transform trans)
    {
        GetComponent<Rigidbody>().isKinematic = true;
        GetComponent<MeshRenderer>().material.SetColor("_Color", Color.red);
        transform.position = trans.position;        
    }
}
