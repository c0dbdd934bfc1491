using UnityEngine;

/// <summary>
/// No behaviour yet; the component does nothing at runtime.
/// </summary>
public class CameraLock : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {

    }
}
