/*
 * Runs the spawn-and-throw cycle for dice. Once enabled, and once the cooldown since the last stop
 * has passed, it spawns a kinematic die with its collider off under diceParent. The next click
 * releases and flings that die, hands it to GameController and Player, and listens for it to stop
 * so the cooldown can restart. SetEnableDice must be called again before another die appears.
 */
using UnityEngine;

public class DiceController : MonoBehaviour
{
    public GameObject dicePrefab;
    public Transform diceParent;
    public float diceCooldown = 10;

    bool diceActive, diceEnabled;
    Rigidbody diceRigidbody;
    float lastThrowTime;
    AudioSource playerSounds;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0) && diceActive)
        {
            ThrowDice();
        }
        else if (diceEnabled && Time.timeSinceLevelLoad > lastThrowTime + diceCooldown)
        {
            SpawnDice();
        }
    }

    public void SetEnableDice()
    {
        diceEnabled = true;
    }

    void SpawnDice()
    {
        GameObject newDice = Instantiate(dicePrefab, diceParent);
        newDice.transform.localPosition = Vector3.zero;
        newDice.transform.localRotation = Quaternion.Euler(UnityEngine.Random.value * 360, UnityEngine.Random.value * 360, UnityEngine.Random.value * 360);
        newDice.GetComponent<Collider>().enabled = false;
        diceRigidbody = newDice.GetComponent<Rigidbody>();
        diceRigidbody.isKinematic = true;
        diceActive = true;
        diceEnabled = false;
    }

    void ThrowDice()
    {
        diceRigidbody.GetComponent<Collider>().enabled = true;
        diceRigidbody.transform.parent = null;
        diceRigidbody.isKinematic = false;
        // The throw goes along the forward axis of diceParent's own parent, so diceParent needs a
        // parent.
        diceRigidbody.AddForce(diceParent.parent.forward * 0.015f, ForceMode.Impulse);
        var randomSphere = UnityEngine.Random.insideUnitSphere.normalized;
        diceRigidbody.AddTorque(randomSphere * 100, ForceMode.Impulse);
        Dice diceComp = diceRigidbody.GetComponent<Dice>();
        diceComp.OnStopped += DiceStopped;

        diceComp.Throw();

        diceActive = false;

        FindObjectOfType<GameController>().RegisterDice(diceComp);

        FindObjectOfType<Player>().ThrowDice();
    }

    void DiceStopped(Dice dice)
    {        
        dice.OnStopped -= DiceStopped;
        lastThrowTime = Time.timeSinceLevelLoad;

        FindObjectOfType<Player>().DiceStopped();
    }
}
