using UnityEngine;

/// <summary>
/// No behaviour; Start is empty.
/// </summary>
public class EndSceneScript : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
  }
}
