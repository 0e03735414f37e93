using UnityEngine;

public class Itself : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Survives scene loads together with every object attached to it.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
