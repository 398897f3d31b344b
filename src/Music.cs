/*
 * Checks each frame whether any of the listed sources is playing and then sets this object's own
 * AudioSource volume.
 */
using UnityEngine;

public class Music : MonoBehaviour
{
    [SerializeField] private AudioSource[] _clipperAudioSources;

    void Start()
    {
        GetComponent<AudioSource>().volume = 1f;
    }

    // Update is called once per frame
    void Update()
    {
        bool anyPlaying = false;

        // Stops at the first playing source; with an empty array, anyPlaying stays false.
        for (int i = 0; i < _clipperAudioSources.Length; i++)
        {
            if (_clipperAudioSources[i].isPlaying)
            {
                anyPlaying = true;
                break;
            }
        }

        if (anyPlaying)
        {
            GetComponent<AudioSource>().volume = 1f;
        }
        else
        {
            GetComponent<AudioSource>().volume = 1f;
        }
    }
}
