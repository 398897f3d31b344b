/*
 * Waits at least _timer seconds, then on any key press fades the menu sprites toward transparent,
 * and switches the manager to Playing once a sprite's alpha falls to 0.05 or below.
 */
using UnityEngine;

public class Intro : MonoBehaviour
{
    [SerializeField] private GameManager _manager;
    [SerializeField] private float _timer;
    private float _counter;
    private bool _isStartTriggered;
    [SerializeField] private GameObject[] _menuObjects;

    // Start is called before the first frame update
    void Start()
    {
        _counter = 0;
        _isStartTriggered = false;
    }

    // Update is called once per frame
    void Update()
    {
        _counter += Time.deltaTime;

        if (_counter >= _timer && Input.anyKeyDown)
            _isStartTriggered = true;

        if (_isStartTriggered)
        {
            foreach (GameObject menuObject in _menuObjects)
            {
                menuObject.GetComponent<SpriteRenderer>().material.color = Color.Lerp(menuObject.GetComponent<SpriteRenderer>().material.color, new Color(1f, 1f, 1f, 0f), Time.deltaTime * 12f);

                // Each menu object that passes the threshold in the same frame calls SetState
                // again with the same state.
                if (menuObject.GetComponent<SpriteRenderer>().material.color.a <= .05f)
                {
                    _manager.SetState(GameManager.GameState.Playing);
                }
            }
        }
    }

    /// <summary>
    /// Resets the timer and trigger when the object is disabled, so a later re-enable waits again
    /// before accepting a key.
    /// </summary>
    void OnDisable()
    {
        Start();
    }
}
