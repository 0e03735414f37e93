using UnityEngine;

public class ItselfMask : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        // Passing the component keeps this object, and everything under it, alive across scene
        // loads.
        DontDestroyOnLoad(this);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
