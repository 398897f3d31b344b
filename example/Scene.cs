/*
 * Builds the whole scene in a fixed order and registers every object by name in Objects. Private
 * fields of the game's scripts are filled through Set by reflection, the way the inspector would
 * fill them. Objects that others point at are made first: the sound sources before Music, Playing
 * and the screens, which AddScreen finds by name, and the four state roots before GameManager's
 * _stateObjects is set at the end.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scene, built in code: the objects, their components and the [SerializeField] values
/// that the inspector would hold.
/// </summary>
public class Scene
{
    /// <summary>
    /// Each name's index is the rune's id, so a SequenceList id of 3 maps to "ist"; the tests rely
    /// on this mapping.
    /// </summary>
    public static readonly string[] RuneNames = { "cham", "dol", "io", "ist", "sol" };
    /// <summary>
    /// The order matches soundSources. Each name also gives a Playing field name, and "win" and
    /// "gameOver" are looked up again by AddScreen.
    /// </summary>
    private static readonly string[] SoundNames = { "correctClick", "wrongClick", "gameOver", "win", "runeSwitch", "guyHurt" };

    /// <summary>
    /// Every object by name, in the order it was made.
    /// </summary>
    public readonly Dictionary<string, GameObject> Objects = new Dictionary<string, GameObject>();

    public Scene()
    {
        // Clearing first drops the objects of any earlier Scene, so only this scene's objects get
        // frames; each test builds its own.
        Engine.Clear();

        GameObject sounds = Add("Sounds", null);
        // The six sources come out in SoundNames order and hang under the Sounds object.
        AudioSource[] soundSources = SoundNames.Select(name => Add(name, sounds).AddComponent<AudioSource>()).ToArray();

        GameObject music = Add("Music", null);
        music.AddComponent<AudioSource>();
        // Music has its own AudioSource and also gets every sound source in a separate field.
        Set(music.AddComponent<Music>(), "_clipperAudioSources", soundSources);

        GameManager manager = Add("GameManager", null).AddComponent<GameManager>();

        GameObject intro = Add("Intro", null);
        GameObject title = Add("title", intro);
        title.AddComponent<SpriteRenderer>();
        Intro introScript = intro.AddComponent<Intro>();
        Set(introScript, "_manager", manager);
        Set(introScript, "_timer", 1f);
        Set(introScript, "_menuObjects", new[] { title });

        GameObject playing = Add("Playing", null);
        Playing playingScript = playing.AddComponent<Playing>();
        Set(playingScript, "_manager", manager);
        // Five positions, one for each rune.
        Set(playingScript, "_runePositions", new[] { new Vector2(-4f, 2f), new Vector2(-2f, -2f), new Vector2(0f, 3f), new Vector2(2f, -2f), new Vector2(4f, 2f) });
        GameObject[] runes = RuneNames.Select(name => Add(name, playing)).ToArray();
        foreach (GameObject rune in runes)
        {
            // Every rune starts at (0, -4); the collider of radius .5 lets a click at a rune's
            // position reach it.
            rune.transform.position = new Vector2(0f, -4f);
            rune.AddComponent<SpriteRenderer>();
            rune.AddComponent<CircleCollider2D>().radius = .5f;
            Set(rune.AddComponent<Rune>(), "_playing", playingScript);
        }
        // Middle runes are named with a "Blue" suffix, e.g. "chamBlue". They get no collider, so a
        // click never reaches them.
        GameObject[] middleRunes = RuneNames.Select(name => Add(name + "Blue", playing)).ToArray();
        foreach (GameObject middleRune in middleRunes)
        {
            middleRune.AddComponent<SpriteRenderer>();
            Set(middleRune.AddComponent<MidRune>(), "_playing", playingScript);
        }
        // Both arrays follow RuneNames order, so an array index equals the rune id.
        Set(playingScript, "_runeObjects", runes);
        Set(playingScript, "_middleRuneObjects", middleRunes);
        GameObject shaman = Add("shaman", playing);
        shaman.AddComponent<SpriteRenderer>();
        Set(playingScript, "_shamanAnimations", new[] { shaman.AddComponent<Animator>() });
        shaman.AddComponent<Shaman>();
        GameObject evilGuy = Add("evilGuy", playing);
        evilGuy.AddComponent<SpriteRenderer>();
        Set(playingScript, "_evilGuyAnimations", new[] { evilGuy.AddComponent<Animator>() });
        // Example: "correctClick" fills "_correctClickAudioSource". If such a field does not
        // exist, GetField returns null and construction throws.
        for (int i = 0; i < SoundNames.Length; i++)
            Set(playingScript, "_" + SoundNames[i] + "AudioSource", soundSources[i]);

        // These calls must come after the sound objects exist, because AddScreen looks up
        // this[prefix].
        GameObject win = AddScreen<Win>("Win", "win", manager);
        GameObject gameOver = AddScreen<GameOver>("GameOver", "gameOver", manager);
        GameObject evilFigure = Add("evilFigure", gameOver);
        evilFigure.AddComponent<SpriteRenderer>();
        Set(evilFigure.AddComponent<EvilGuy>(), "_manager", manager);

        // The list runs intro, playing, win, gameOver. It is set last, once all four roots exist.
        Set(manager, "_stateObjects", new[] { intro, playing, win, gameOver });
    }

    /// <summary>
    /// An unknown name throws KeyNotFoundException; Program uses TryGetValue to avoid that.
    /// </summary>
    public GameObject this[string name] => Objects[name];

    /// <summary>
    /// A Win or Game Over screen: a buff that grows, plays the sound of the same name and shows the
    /// text, which a key then fades out.
    /// </summary>
    private GameObject AddScreen<T>(string name, string prefix, GameManager manager) where T : MonoBehaviour, new()
    {
        // With prefix "win", the objects are "winBuff" and "winText" and the sound is the "win"
        // object's source.
        GameObject screen = Add(name, null);
        GameObject buff = Add(prefix + "Buff", screen);
        GameObject text = Add(prefix + "Text", screen);
        buff.AddComponent<SpriteRenderer>();
        Buff buffScript = buff.AddComponent<Buff>();
        Set(buffScript, "_toActive", text);
        Set(buffScript, "_toPlayAudioSource", this[prefix].GetComponent<AudioSource>());
        text.AddComponent<SpriteRenderer>();
        // The text starts hidden, and the buff is given the text as the object to make active.
        text.SetActive(false);

        T script = screen.AddComponent<T>();
        Set(script, "_manager", manager);
        Set(script, "_timer", 1f);
        Set(script, "_toActive", new[] { buff });
        Set(script, "_toInactive", new[] { text });
        return screen;
    }

    /// <summary>
    /// Names must be unique, since Dictionary.Add throws on a duplicate. A null parent leaves the
    /// object at the root.
    /// </summary>
    private GameObject Add(string name, GameObject parent)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        Objects.Add(name, gameObject);
        return gameObject;
    }

    /// <summary>
    /// Fills a private [SerializeField], as the inspector does.
    /// </summary>
    public static void Set(object script, string field, object value)
    {
        // Only instance fields that are not public are searched. A private field declared on a
        // base class is not found this way.
        script.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, value);
    }
}
