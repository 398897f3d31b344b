/*
 * Keeps the sprite transparent while the manager is in the Playing state, and fades it in to
 * opaque white in any other state; re-enabling makes it transparent again.
 */
using UnityEngine;

public class EvilGuy : MonoBehaviour
{
    [SerializeField] private GameManager _manager;

    // Start is called before the first frame update
    void Start()
    {
        GetComponent<SpriteRenderer>().material.color = new Color(1f, 1f, 1f, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        if (_manager._state != GameManager.GameState.Playing)
        {
            Color color = GetComponent<SpriteRenderer>().material.color;

            // The fade runs only while alpha is at most 0.95, and the snap to white below stops
            // Lerp from creeping toward 1 forever.
            if (color.a <= .95f)
            {
                GetComponent<SpriteRenderer>().material.color = Color.Lerp(GetComponent<SpriteRenderer>().material.color, Color.white, Time.deltaTime * 12f);

                if (GetComponent<SpriteRenderer>().material.color.a >= .95f)
                {
                    GetComponent<SpriteRenderer>().material.color = Color.white;
                }
            }
        }
    }
    
    void OnEnable()
    {
        Start();
    }
}
