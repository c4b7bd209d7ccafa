using UnityEngine;
using UnityEngine.SceneManagement;

public class FixWebGLSound : MonoBehaviour
{
    // Use this for initialization
    void Awake()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
