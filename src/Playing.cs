/*
 * Runs a round of the rune game. Each time, five runes are shuffled to new slots and a fresh order
 * of the five ids is drawn. Rune objects report clicks through JudgeRuneClick, and MidRune reads
 * SequenceList and CurrentRuneIndex to show the expected rune. The state moves from CreateRunes to
 * RuneMoves and waits until every Rune has stopped moving before entering Playing. Three complete
 * sequences send the manager to Win and three mistakes send it to GameOver. Disabling the object
 * re-runs Init for the next round.
 */
using System.Collections.Generic;
using UnityEngine;

public class Playing : MonoBehaviour
{
    [SerializeField] private GameManager _manager;
    [SerializeField] private float _timer;
    [SerializeField] private float _createRunesMin;
    [SerializeField] private float _createRunesMax;
    [SerializeField] private float _playingMin;
    [SerializeField] private float _playingMax;
    [SerializeField] private float _closingMin;
    [SerializeField] private float _closingMax;
    [SerializeField] private Vector2[] _runePositions;
    [SerializeField] private Vector2 _runesDefaultPos;
    [SerializeField] private GameObject[] _runeObjects;
    [SerializeField] private GameObject[] _middleRuneObjects;
    [SerializeField] private int _maxMistakes;
    [SerializeField] private int _minCorrects;
    [SerializeField] private Animator[] _shamanAnimations;
    [SerializeField] private Animator[] _evilGuyAnimations;

    /// <summary>
    /// Holds a permutation of the ids 0 to 4; the player must click the runes in this order.
    /// </summary>
    public List<int> SequenceList { get; private set; }
    public int CurrentRuneIndex { get; private set; }
    /// <summary>
    /// Rune objects read this to decide whether to move, fade or accept clicks, and they also write
    /// it on a timeout.
    /// </summary>
    public PlayState State { get; set; }
    
    private float _firstTimer = 2f;
    private float _firstCounter = 0f;
    /// <summary>
    /// True during the two-second lead-in after Init; while it is set, Rune does not fade and
    /// MidRune stays hidden.
    /// </summary>
    public bool _first = true;

    private int _corrects;
    private int _mistakes;
    private float _transitionCounter;
    private float _health;
    private float _createRunesCounter;
    private float _playingCounter;
    private float _closingCounter;
    private float _playingTimer;
    private float _createRunesTimer;
    private float _closingTimer;

    [SerializeField] private AudioSource _correctClickAudioSource;
    [SerializeField] private AudioSource _wrongClickAudioSource;
    [SerializeField] private AudioSource _gameOverAudioSource;
    [SerializeField] private AudioSource _winAudioSource;
    [SerializeField] private AudioSource _runeSwitchAudioSource;
    [SerializeField] private AudioSource _guyHurtAudioSource;

    private bool _sequenceBroken = false;

    public enum PlayState
    {
        CreateRunes,
        Playing,
        RuneMoves
    }

    // Start is called before the first frame update
    void Start()
    {
        Init();
    }
    
    // Update is called once per frame
    void Update()
    {
        // Counts the lead-in once; after it ends, _first stays false until Init runs again.
        if (_first)
        {
            _firstCounter += Time.deltaTime;

            if (_firstCounter >= _firstTimer)
            {
                _firstCounter = 0f;
                _first = false;
            }
        }

        if (State == PlayState.CreateRunes)
        {
            CurrentRuneIndex = 0;
            _sequenceBroken = false;

            State = PlayState.RuneMoves;
        }
        else if (State == PlayState.RuneMoves)
        {
            // The wait ends only when no rune reports IsMoving, and GetNewRunePositions sets every
            // rune's IsMoving to true first, so this check cannot pass before the runes have
            // started moving.
            bool allMovesDone = true;

            for (int i = 0; i < _runeObjects.Length; i++)
            {
                if (_runeObjects[i].GetComponent<Rune>().IsMoving)
                {
                    allMovesDone = false;
                    break;
                }
            }

            if (allMovesDone)
                State = PlayState.Playing;
        }
    }

    void OnDisable()
    {
        // Reinitializes when the object is disabled, so the next activation starts with zero
        // mistakes and corrects, fresh positions and a fresh lead-in.
        Start();
    }

    private void Init()
    {
        GetNewRunePositions();
        _sequenceBroken = false;
        CurrentRuneIndex = 0;
        _mistakes = 0;
        State = PlayState.CreateRunes;
        _health = 100f;
        _transitionCounter = 0f;
        _closingCounter = 0f;
        _createRunesCounter = 0f;
        _playingCounter = 0f;
        // These random timers and the counters above are reset here but not read by Update.
        _closingTimer = UnityEngine.Random.Range(_closingMin, _closingMax);
        _createRunesTimer = UnityEngine.Random.Range(_createRunesMin, _createRunesMax);
        _playingTimer = UnityEngine.Random.Range(_playingMin, _playingMax);

        _corrects = 0;
        // Called after both counters are zeroed, so both animator sets start at speed 0.25.
        SetAnimationSpeeds();
        _first = true;
    }

    public void ChangeState(PlayState state) => State = state;
    
    public void JudgeRuneClick(int runeId)
    {
        // Any id that is not in 0 to 4, such as the -1 a timed-out rune sends, always counts as a
        // mistake.
        if (runeId == SequenceList[CurrentRuneIndex])
        {
            CurrentRuneIndex++;

            if (!_correctClickAudioSource.isPlaying)
            {
                _correctClickAudioSource.Play();
            }

            // Example: for the sequence [3,0,4,1,2], clicks on 3, 0, 4, 1 and 2 bring the index to
            // 5, which equals the count and completes the sequence.
            if (CurrentRuneIndex == SequenceList.Count)
            {
                _corrects++;
                Debug.Log("correct");
                // Runs after _corrects is incremented, so the shaman speed reflects the new count.
                SetAnimationSpeeds();
                // The index is reset before the list is replaced, so MidRune never indexes the new
                // list with a stale value.
                CurrentRuneIndex = 0;
                GetNewRunePositions();
                State = PlayState.RuneMoves;

                if (_corrects == 3)
                {
                    _manager.SetState(GameManager.GameState.Win);
                }
            }
        }
        else
        {
            _mistakes++;
            CurrentRuneIndex = 0;
            SetAnimationSpeeds();
            GetNewRunePositions();
            State = PlayState.RuneMoves;
            Debug.Log("mistake");

            // The third mistake ends the game and skips the wrong-click and hurt sounds.
            if (_mistakes == 3)
            {
                CurrentRuneIndex = 0;
                _manager.SetState(GameManager.GameState.GameOver);
            }
            else
            {
                if (!_wrongClickAudioSource.isPlaying)
                {
                    _wrongClickAudioSource.Play();
                }

                if (!_guyHurtAudioSource.isPlaying)
                {
                    _guyHurtAudioSource.PlayDelayed(.15f);
                }
            }
        }
    }

    public List<int> GetNewRunePositions()
    {
        if (!_runeSwitchAudioSource.isPlaying)
            _runeSwitchAudioSource.PlayDelayed(.25f);

        // Builds two independent random permutations of 0 to 4 by rejection sampling. It draws an
        // index until it hits one not yet used; Random.Range with int bounds excludes the upper
        // bound.
        List<int> runeIndices = new List<int>() { -1, -1, -1, -1, -1 };
        SequenceList = new List<int>() { -1, -1, -1, -1, -1 };

        Dictionary<int, bool> usedPositions = new Dictionary<int, bool>();
        Dictionary<int, bool> usedSequenceIds = new Dictionary<int, bool>();

        for (int i = 0; i < 5; i++)
        {
            usedPositions.Add(i, false);
            usedSequenceIds.Add(i, false);
        }

        for (int i = 0; i < runeIndices.Count; i++)
        {
            bool isPicked = false;

            while (!isPicked)
            {
                int index = UnityEngine.Random.Range(0, usedPositions.Count);

                if (usedPositions[index] == false)
                {
                    usedPositions[index] = true;
                    isPicked = true;
                    runeIndices[i] = index;
                }
            }
        }

        for (int i = 0; i < SequenceList.Count; i++)
        {
            bool isPicked = false;

            while (!isPicked)
            {
                int index = UnityEngine.Random.Range(0, usedSequenceIds.Count);

                if (usedSequenceIds[index] == false)
                {
                    usedSequenceIds[index] = true;
                    isPicked = true;
                    SequenceList[i] = index;
                }
            }
        }

        // Example: if runeIndices is [3,0,4,1,2], rune object 0 heads to _runePositions[3] and
        // rune object 1 heads to _runePositions[0]; _runePositions needs at least five entries.
        for (int i = 0; i < _runeObjects.Length; i++)
        {
            _runeObjects[i].GetComponent<Rune>().TargetPos = _runePositions[runeIndices[i]];
            // Setting IsMoving here keeps the RuneMoves wait in Update from finishing before each
            // Rune has updated.
            _runeObjects[i].GetComponent<Rune>().IsMoving = true;
        }

        return runeIndices;
    }

    /// <summary>
    /// Maps the mistake count to the evil guy's animation speed (0.25, 1, 10, 10) and the correct
    /// count to the shaman's speed (0.25, 1, 5, 10); counts above 3 leave speeds unchanged.
    /// </summary>
    private void SetAnimationSpeeds()
    {
        for (int i = 0; i < _evilGuyAnimations.Length; i++)
        {
            if (_mistakes == 0)
                _evilGuyAnimations[i].speed = .25f;
            else if (_mistakes == 1)
                _evilGuyAnimations[i].speed = 1f;
            else if (_mistakes == 2)
                _evilGuyAnimations[i].speed = 10f;
            else if (_mistakes == 3)
                _evilGuyAnimations[i].speed = 10f;
        }

        for (int i = 0; i < _shamanAnimations.Length; i++)
        {
            if (_corrects == 0)
                _shamanAnimations[i].speed = .25f;
            else if (_corrects == 1)
                _shamanAnimations[i].speed = 1f;
            else if (_corrects == 2)
                _shamanAnimations[i].speed = 5f;
            else if (_corrects == 3)
                _shamanAnimations[i].speed = 10f;
        }
    }
}
