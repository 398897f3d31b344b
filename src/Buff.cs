/*
 * Grows the object from a hundredth of its size toward 1.45 each frame. Once the scale passes the
 * threshold it plays the second audio source, switches on _toActive and hides itself. Re-enabling
 * restarts the growth from the small scale.
 */
using UnityEngine;

public class Buff : MonoBehaviour
{
    [SerializeField] private GameObject _toActive;
    [SerializeField] private AudioSource _buffAudioSource;
    [SerializeField] private AudioSource _toPlayAudioSource;
    // Start is called before the first frame update
    void Start()
    {
        transform.localScale = Vector3.one * .01f;
    }

    // Update is called once per frame
    void Update()
    {
        // Lerp only approaches 1.45 and never reaches it, so this lower 1.429 threshold is what
        // ends the growth; at 60 fps the first step goes from 0.01 to about 0.13.
        if (transform.localScale.x <= 1.429f)
        {
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 1.45f, Time.deltaTime * 5f);
        }
        else
        {
            if (!_toPlayAudioSource.isPlaying)
            {
                _toPlayAudioSource.Play();
            }
            _toActive.SetActive(true);
            gameObject.SetActive(false);
        }
    }
    void OnEnable()
    {
        transform.localScale = Vector3.one * .01f;
    }
}
