/*
 * Drives the example's scene one frame at a time with the same frame length, key presses and
 * clicks as Program. Console output is redirected to a StringWriter so that logged lines and
 * "sound: NAME" lines can be checked. TakeOutput hands back only what was printed since its last
 * call. Each test gets its own instance and so its own Scene, whose constructor clears the engine.
 * Tests read the game's own state as well (Playing.State, SequenceList, CurrentRuneIndex,
 * GameManager._state), so they need those members to stay reachable.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using PlayState = Playing.PlayState;

/// <summary>
/// One test a job: each builds the example's scene and drives it with the stand-in's frames, keys
/// and clicks, as the example program does.
/// </summary>
public class GameTests : IDisposable
{
    private const float Frame = 1f / 60f;
    /// <summary>
    /// These are the four state roots; ActiveStates lists the ones with activeSelf set, in this
    /// order.
    /// </summary>
    private static readonly string[] StateObjects = { "Intro", "Playing", "Win", "GameOver" };
    /// <summary>
    /// This is captured in the field initialiser, before the constructor body redirects Console, so
    /// Dispose can restore it.
    /// </summary>
    private readonly TextWriter _console = Console.Out;
    private readonly StringWriter _output = new StringWriter();
    private readonly Scene _scene = new Scene();

    public GameTests() => Console.SetOut(_output);

    public void Dispose() => Console.SetOut(_console);

    private GameManager Manager => _scene["GameManager"].GetComponent<GameManager>();
    private Playing Playing => _scene["Playing"].GetComponent<Playing>();
    /// <summary>
    /// SequenceList holds rune ids and CurrentRuneIndex is the position in it. Example:
    /// SequenceList [3, 0, …] at index 0 gives "ist".
    /// </summary>
    private string ExpectedRune => Scene.RuneNames[Playing.SequenceList[Playing.CurrentRuneIndex]];
    /// <summary>
    /// This uses activeSelf, not activeInHierarchy, so a root's own flag decides.
    /// </summary>
    private string[] ActiveStates => StateObjects.Where(name => _scene[name].activeSelf).ToArray();

    private float Alpha(string name) => _scene[name].GetComponent<SpriteRenderer>().material.color.a;
    private float Speed(string name) => _scene[name].GetComponent<Animator>().speed;

    private string TakeOutput()
    {
        string text = _output.ToString();
        _output.GetStringBuilder().Clear();
        return text;
    }

    private void Wait(float seconds)
    {
        // Example: Wait(.5f) runs 30 frames and Wait(Frame) runs one.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
            Engine.RunFrame(Frame, false, null);
    }

    private void WaitFor(Func<bool> condition)
    {
        // The condition is checked after each frame for at most 600 frames, which is 10 s of game
        // time. The final assert fails the test if it never held.
        for (int i = 0; i < 600 && !condition(); i++)
            Wait(Frame);
        Assert.True(condition());
    }

    private void Key() => Engine.RunFrame(Frame, true, null);
    /// <summary>
    /// The press is at the object's own position, so it lands on that object's collider when it has
    /// one.
    /// </summary>
    private void Click(string name) => Engine.RunFrame(Frame, false, _scene[name].transform.position);

    private void StartPlaying()
    {
        // One second matches the 1 s given to the intro's _timer in Scene, so the key that follows
        // counts.
        Wait(1f);
        Key();
        WaitFor(() => _scene["Playing"].activeSelf);
    }

    private void PlaySequence()
    {
        WaitFor(() => Playing.State == PlayState.Playing);
        for (int i = 0; i < 5; i++)
            Click(ExpectedRune);
    }

    private void MakeMistake()
    {
        WaitFor(() => Playing.State == PlayState.Playing);
        // This clicks the rune one place ahead, which is another rune because each id appears once
        // in the sequence. CurrentRuneIndex must be below 4, or the index runs past the list.
        Click(Scene.RuneNames[Playing.SequenceList[Playing.CurrentRuneIndex + 1]]);
    }

    /// <summary>
    /// A Win or Game Over screen: its buff grows from a dot, plays the sound and shows the text; a key
    /// before the screen's timer is ignored, and one after it fades the text out and starts play again.
    /// A second object listed to fade with the text comes back opaque too.
    /// </summary>
    private void PassScreen(string prefix)
    {
        // This object is made directly, so it is not in the scene's Objects, but it still gets
        // frames. It checks that every object in _toInactive is made opaque again.
        GameObject second = new GameObject(prefix + "Second");
        second.AddComponent<SpriteRenderer>();
        // The screen root carries one MonoBehaviour, the Win or GameOver script that AddScreen
        // added.
        MonoBehaviour screen = _scene[prefix + "Text"].transform.parent.GetComponent<MonoBehaviour>();
        Scene.Set(screen, "_toInactive", new[] { _scene[prefix + "Text"], second });
        Assert.True(_scene[prefix + "Buff"].transform.localScale.x < .2f);
        TakeOutput();
        // The buff turning inactive marks the end of its growth; by then the sound has played and
        // the text is shown.
        WaitFor(() => !_scene[prefix + "Buff"].activeSelf);
        Assert.Contains("sound: " + prefix, TakeOutput());
        Assert.True(_scene[prefix + "Text"].activeSelf);

        // This first key comes too early, so alpha stays 1. The second key starts the fade that
        // ends in Playing.
        Key();
        Wait(.5f);
        Assert.Equal(1f, Alpha(prefix + "Text"));
        Key();
        WaitFor(() => _scene["Playing"].activeSelf);
        Assert.Equal(new[] { "Playing" }, ActiveStates);
        Assert.False(_scene[prefix + "Text"].activeSelf);
        Assert.True(_scene[prefix + "Buff"].activeSelf);
        Assert.Equal(1f, second.GetComponent<SpriteRenderer>().material.color.a);
    }

    [Fact]
    public void IntroWaitsForItsTimerThenAKeyFadesTheTitleAndStartsPlay()
    {
        Wait(.5f);
        Assert.Equal(new[] { "Intro" }, ActiveStates);
        Assert.Equal(GameManager.GameState.Intro, Manager._state);
        // This key at 0.5 s comes before the intro's 1 s timer and leaves the title opaque.
        Key();
        Wait(1f);
        Assert.Equal(new[] { "Intro" }, ActiveStates);
        Assert.Equal(1f, Alpha("title"));

        Key();
        // The fade begins on the same frame as the key.
        Assert.True(Alpha("title") < 1f);
        WaitFor(() => _scene["Playing"].activeSelf);
        Assert.Equal(new[] { "Playing" }, ActiveStates);
        Assert.Equal(GameManager.GameState.Playing, Manager._state);
    }

    [Fact]
    public void ARoundPlacesTheRunesThenShowsTheNextRuneAfterTheWarmUp()
    {
        Wait(1f);
        Assert.Equal(PlayState.CreateRunes, Playing.State);
        Key();
        WaitFor(() => _scene["Playing"].activeSelf);
        Assert.Equal(PlayState.RuneMoves, Playing.State);
        WaitFor(() => Playing.State == PlayState.Playing);

        Vector2[] positions = { new Vector2(-4f, 2f), new Vector2(-2f, -2f), new Vector2(0f, 3f), new Vector2(2f, -2f), new Vector2(4f, 2f) };
        // Both sides are sorted, so only the set of positions counts, not which rune stands where.
        Assert.Equal(positions.OrderBy(p => p.x).ThenBy(p => p.y), Scene.RuneNames.Select(name => (Vector2)_scene[name].transform.position).OrderBy(p => p.x).ThenBy(p => p.y));
        Assert.Equal(new[] { 0, 1, 2, 3, 4 }, Playing.SequenceList.OrderBy(id => id));

        Assert.True(Playing._first);
        Assert.All(Scene.RuneNames, name => Assert.False(_scene[name + "Blue"].GetComponent<SpriteRenderer>().enabled));
        // The middle runes stay hidden through the warm-up. One frame after _first clears, exactly
        // the expected rune's Blue copy is shown.
        WaitFor(() => !Playing._first);
        Wait(Frame);
        string shown = ExpectedRune + "Blue";
        Assert.Equal(new[] { shown }, Scene.RuneNames.Select(name => name + "Blue").Where(name => _scene[name].GetComponent<SpriteRenderer>().enabled));
        float alpha = Alpha(shown);
        Wait(.2f);
        // Over 0.2 s the shown rune's alpha must rise by at least 0.01.
        Assert.InRange(Alpha(shown), alpha + .01f, 1f);
    }

    [Fact]
    public void CorrectClicksAdvanceTheSequenceAndThreeSequencesWin()
    {
        StartPlaying();
        // A click during the warm-up, before State reaches Playing, leaves the index at 0.
        Click(ExpectedRune);
        Assert.Equal(0, Playing.CurrentRuneIndex);

        WaitFor(() => Playing.State == PlayState.Playing && !Playing._first);
        TakeOutput();
        string rune = ExpectedRune;
        Click(rune);
        Assert.Equal(1, Playing.CurrentRuneIndex);
        Assert.Contains("sound: correctClick", TakeOutput());
        Wait(.1f);
        // A correctly clicked rune fades and loses its collider, so it cannot be clicked twice.
        Assert.True(Alpha(rune) < .5f);
        Assert.False(_scene[rune].GetComponent<CircleCollider2D>().enabled);

        for (int i = 1; i < 5; i++)
            Click(ExpectedRune);
        Assert.Contains("correct\n", TakeOutput());
        Assert.Equal(1f, Speed("shaman"));
        Assert.Equal(PlayState.RuneMoves, Playing.State);

        // One sequence is already done, so two more reach Win.
        PlaySequence();
        Assert.Equal(new[] { "Playing" }, ActiveStates);
        PlaySequence();
        Assert.Equal(new[] { "Win" }, ActiveStates);
        Assert.Equal(GameManager.GameState.Win, Manager._state);
    }

    [Fact]
    public void MistakesRestartTheSequenceAndTheThirdShowsGameOver()
    {
        StartPlaying();
        WaitFor(() => Playing.State == PlayState.Playing);
        Click(ExpectedRune);
        // The reference is kept to check that a mistake builds a new list, not just resets the
        // index.
        var sequence = Playing.SequenceList;
        TakeOutput();
        MakeMistake();
        string output = TakeOutput();
        Assert.Contains("mistake", output);
        Assert.Contains("sound: wrongClick", output);
        Assert.Equal(0, Playing.CurrentRuneIndex);
        Assert.NotSame(sequence, Playing.SequenceList);
        Assert.Equal(PlayState.RuneMoves, Playing.State);
        Assert.Equal(1f, Speed("evilGuy"));
        // guyHurt is delayed: it is not heard within 0.1 s, but it is by 0.2 s.
        Wait(.1f);
        Assert.DoesNotContain("guyHurt", TakeOutput());
        Wait(.1f);
        Assert.Contains("sound: guyHurt", TakeOutput());

        // Left untouched, the runes fade out together and count as one mistake.
        WaitFor(() => Playing.State == PlayState.Playing);
        WaitFor(() => _output.ToString().Contains("mistake"));
        // Exactly one "mistake" line proves the fading runes counted once.
        Assert.Single(TakeOutput().Split('\n'), line => line == "mistake");
        Assert.Equal(10f, Speed("evilGuy"));

        WaitFor(() => Playing.State == PlayState.Playing);
        TakeOutput();
        MakeMistake();
        // The third mistake leads to GameOver within 0.3 s, and neither the wrongClick nor the
        // guyHurt sound plays.
        Wait(.3f);
        Assert.Equal(new[] { "GameOver" }, ActiveStates);
        output = TakeOutput();
        Assert.DoesNotContain("wrongClick", output);
        Assert.DoesNotContain("guyHurt", output);
    }

    [Fact]
    public void WinScreenGrowsItsBuffThenAKeyStartsPlayAfresh()
    {
        StartPlaying();
        for (int i = 0; i < 3; i++)
            PlaySequence();
        PassScreen("win");
        // After the win screen, play restarts from index 0 with a new warm-up.
        Assert.Equal(0, Playing.CurrentRuneIndex);
        Assert.True(Playing._first);
        Assert.Equal(.25f, Speed("shaman"));

        for (int i = 0; i < 3; i++)
            PlaySequence();
        Assert.Equal(new[] { "Win" }, ActiveStates);
        // A second win regrows the buff from small, so the screen resets each time.
        Assert.True(_scene["winBuff"].transform.localScale.x < .2f);
    }

    [Fact]
    public void GameOverScreenFadesInTheEvilFigureThenAKeyStartsPlayAfresh()
    {
        StartPlaying();
        for (int i = 0; i < 3; i++)
            MakeMistake();
        Assert.Equal(new[] { "GameOver" }, ActiveStates);
        Assert.Equal(GameManager.GameState.GameOver, Manager._state);
        Assert.True(Alpha("evilFigure") < .3f);
        PassScreen("gameOver");
        Assert.Equal(1f, Alpha("evilFigure"));
        Assert.Equal(.25f, Speed("evilGuy"));
    }

    [Fact]
    public void EvilGuyStaysTransparentDuringPlayAndFadesInWhenPlayEnds()
    {
        StartPlaying();
        // Moving the figure out from under the inactive GameOver root keeps it active in the
        // hierarchy, so its script runs during play.
        _scene["evilFigure"].transform.parent = null;
        Wait(1f);
        Assert.Equal(0f, Alpha("evilFigure"));

        // The state is set directly rather than reached by play.
        Manager.SetState(GameManager.GameState.Win);
        Wait(.5f);
        Assert.Equal(1f, Alpha("evilFigure"));
    }

    [Fact]
    public void MusicKeepsItsVolumeWhileSoundsPlay()
    {
        // One frame lets Start run before the volume is changed. Over 0.3 s the music returns to
        // volume 1 while runeSwitch is still playing.
        Wait(Frame);
        AudioSource music = _scene["Music"].GetComponent<AudioSource>();
        music.volume = .2f;
        Wait(.3f);
        Assert.True(_scene["runeSwitch"].GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1f, music.volume);
    }
}
