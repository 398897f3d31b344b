/*
 * Waits at least _timer seconds, then on any key press fades every _toInactive sprite toward
 * transparent. When one of them drops below the alpha threshold, the manager switches to Playing,
 * _toActive objects are shown, and the faded objects are reset to white and hidden.
 */
using UnityEngine;

public class GameOver : MonoBehaviour
{
    [SerializeField] private GameManager _manager;
    [SerializeField] private float _timer;
    private float _counter;

    [SerializeField] private GameObject[] _toActive;
    [SerializeField] private GameObject[] _toInactive;
    private bool _isTriggered;

    // Start is called before the first frame update
    void Start()
    {
        _counter = 0;
        _isTriggered = false;
    }

    // Update is called once per frame
    void Update()
    {
        _counter += Time.deltaTime;

        // A key press before _timer has elapsed is ignored, so an early press cannot skip the
        // screen.
        if (_counter >= _timer && Input.anyKeyDown)
            _isTriggered = true;

        if (_isTriggered)
        {
            for (int i = 0; i < _toInactive.Length; i++)
            {
                _toInactive[i].GetComponent<SpriteRenderer>().material.color = Color.Lerp(_toInactive[i].GetComponent<SpriteRenderer>().material.color, new Color(1f, 1f, 1f, 0f), Time.deltaTime * 24f);

                // The first sprite to fade out ends the transition for all of them, and break
                // stops the loop because the array has already been hidden.
                if (_toInactive[i].GetComponent<SpriteRenderer>().material.color.a <= .025f)
                {
                    _manager.SetState(GameManager.GameState.Playing);

                    for (int t = 0; t < _toActive.Length; t++)
                        _toActive[t].SetActive(true);
                    for (int k = 0; k < _toInactive.Length; k++)
                    {
                        // Colors go back to white before hiding, so these objects are opaque again
                        // the next time they are shown.
                        _toInactive[k].GetComponent<SpriteRenderer>().material.color = Color.white;
                        _toInactive[k].SetActive(false);
                    }
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets the counter and trigger so the screen waits and listens again if the object is later
    /// re-enabled.
    /// </summary>
    void OnDisable()
    {
        Start();
    }
}
