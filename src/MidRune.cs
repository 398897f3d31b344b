/*
 * Shows in the middle only the rune whose Id equals the id the Playing sequence expects next.
 * During Playing's initial lead-in it is hidden and transparent, and afterwards it fades in.
 */
using UnityEngine;

public class MidRune : MonoBehaviour
{
    [SerializeField] private Playing _playing;

    public int Id { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        // These ids must match the ones Rune assigns, because the comparison with SequenceList
        // relies on them; an unmatched name keeps the default Id of 0.
        if (name == "chamBlue") //cham
        {
            Id = 0;
        }
        else if (name == "dolBlue") //dol
        {
            Id = 1;
        }
        else if (name == "ioBlue") //io
        {
            Id = 2;
        }
        else if (name == "istBlue") //ist
        {
            Id = 3;
        }
        else if (name == "solBlue") //sol
        {
            Id = 4;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (_playing._first)
        {
            GetComponent<SpriteRenderer>().enabled = false;
            GetComponent<SpriteRenderer>().material.color = new Color(1f, 1f, 1f, 0f);
        }
        else
        {
            if (GetComponent<SpriteRenderer>().material.color.a <= .99f)
                GetComponent<SpriteRenderer>().material.color = Color.Lerp(GetComponent<SpriteRenderer>().material.color, Color.white, Time.deltaTime * 2f);

            // The renderer is enabled only for the expected rune, so exactly one middle rune with
            // the matching Id is visible at a time.
            GetComponent<SpriteRenderer>().enabled = _playing.SequenceList[_playing.CurrentRuneIndex] == Id;
        }
    }
}
