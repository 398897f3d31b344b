using UnityEngine;

public class GameManager : MonoBehaviour
{
    public GameState _state;
    [SerializeField] private GameObject[] _stateObjects;

    // Start is called before the first frame update
    void Start()
    {
        SetState(GameState.Intro);
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// _stateObjects must follow the enum order (Intro 0, Playing 1, Win 2, GameOver 3); only the
    /// matching object stays active.
    /// </summary>
    public void SetState(GameState state)
    {
        _state = state;
        for (int i = 0; i < _stateObjects.Length; i++)
        {
            _stateObjects[i].SetActive((int)state == i);
        }
    }

    public enum GameState
    {
        Intro,
        Playing,
        Win,
        GameOver
    }
}
