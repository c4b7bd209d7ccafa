using UnityEngine;

public class Spike : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// The trigger names must match the Animator parameters "Activate" and "Return".
    /// </summary>
    public void Trigger()
    {
        GetComponent<Animator>().SetTrigger("Activate");
    }

    public void ReturnToDefault()
    {
        GetComponent<Animator>().SetTrigger("Return");
    }
}
