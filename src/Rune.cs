/*
 * Moves each clickable rune to the slot Playing assigns and reports its own id when it is clicked.
 * During RuneMoves it is opaque and clickable while it glides to TargetPos. During Playing an
 * unclicked rune fades slowly, and reaching the alpha floor counts as a timed-out mistake. A
 * clicked rune fades quickly and stops accepting clicks.
 */
using UnityEngine;

public class Rune : MonoBehaviour
{
    [SerializeField] private Playing _playing;
    [SerializeField] private float _minSpeed;
    [SerializeField] private float _maxSpeed;
    private float _speed;
    private bool IsActive;

    public bool IsMoving { get; set; }
    public Vector2 TargetPos { get; set; }
    public int Id { get; private set; }

    // Start is called before the first frame update
    void Start()
    {
        // Start clears IsMoving, so the first shuffle from Playing.Init must happen before this
        // runs, or after it; otherwise the rune would not register as moving.
        IsMoving = false;
        IsActive = true;

        if (name == "cham")
        {
            Id = 0;
        }
        else if (name == "dol")
        {
            Id = 1;
        }
        else if (name == "io")
        {
            Id = 2;
        }
        else if (name == "ist")
        {
            Id = 3;
        }
        else if (name == "sol")
        {
            Id = 4;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Playing.PlayState state = _playing.State;

        if (state == Playing.PlayState.RuneMoves)
        {
            GetComponent<SpriteRenderer>().material.color = Color.white;
            GetComponent<CircleCollider2D>().enabled = true;

            // The Lerp step closes a fixed share of the remaining distance each frame, so the snap
            // below is needed to finish; at 60 fps about 8% of the gap is covered per frame.
            if (Vector2.Distance(transform.position, TargetPos) >= .01f)
            {
                transform.position = Vector2.Lerp(transform.position, TargetPos, Time.deltaTime * 5f);
                IsMoving = true;
            }
            else
            {
                transform.position = TargetPos;
                IsMoving = false;
                IsActive = true;
            }
        }
        else if (state == Playing.PlayState.Playing)
        {
            if (!_playing._first)
            {
                if (IsActive)
                {
                    // At a rate of 0.4, alpha falls from 1 toward the 0.1 floor over several
                    // seconds, which gives the player's time limit for each click.
                    if (GetComponent<SpriteRenderer>().material.color.a >= .1f)
                        GetComponent<SpriteRenderer>().material.color = Color.Lerp(GetComponent<SpriteRenderer>().material.color, new Color(1f, 1f, 1f, 0f), Time.deltaTime * .4f);
                    else
                    {
                        // Sending -1 makes JudgeRuneClick count a mistake and reshuffle the runes;
                        // every still-active rune runs this same check.
                        _playing.JudgeRuneClick(-1);
                        _playing.State = Playing.PlayState.RuneMoves;
                    }
                }
                else
                {
                    // A clicked rune fades at 16 and loses its collider until the next RuneMoves
                    // turns it back on.
                    GetComponent<SpriteRenderer>().material.color = Color.Lerp(GetComponent<SpriteRenderer>().material.color, new Color(1f, 1f, 1f, 0f), Time.deltaTime * 16f);
                    GetComponent<CircleCollider2D>().enabled = false;
                }

            }
        }
    }

    /// <summary>
    /// Clicks count only in the Playing state; IsActive is cleared before judging, so this rune
    /// switches to the fast fade.
    /// </summary>
    private void OnMouseDown()
    {
        Playing.PlayState state = _playing.State;

        if (state == Playing.PlayState.Playing)
        {
            IsActive = false;
            _playing.JudgeRuneClick(Id);
        }
    }
}
