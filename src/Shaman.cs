using UnityEngine;

/// <summary>
/// This behaviour is empty and adds no logic to its object.
/// </summary>
public class Shaman : MonoBehaviour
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
