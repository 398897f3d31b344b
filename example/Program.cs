/*
 * Reads commands from standard input until it ends and turns each into engine frames of FrameTime
 * seconds. wait runs as many plain frames as the seconds cover, key runs one frame with a key
 * down, click runs one frame with a mouse press at a named object's position, and look prints one
 * line for each active object. The Scene built first supplies the objects that click and look find
 * by name; any other line prints the list of commands.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the host's part: builds the scene, then runs frames of 1/60 s for the commands typed on
/// standard input.
/// </summary>
public static class Program
{
    private const float FrameTime = 1f / 60f;

    public static void Main()
    {
        Scene scene = new Scene();
        string line;

        while ((line = Console.ReadLine()) != null)
        {
            // A count of 2 keeps everything after the first space as one argument; an empty line
            // gives words[0] == "" and so the help text.
            string[] words = line.Trim().Split(' ', 2);

            // Invariant culture makes "0.5" parse the same in every locale; a wait whose number
            // fails to parse falls through to the help text.
            if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
            {
                // Example: wait 0.5 gives 0.5 / (1/60) = 30 frames; a wait under half a frame, or
                // a negative one, rounds to no frames.
                for (int i = 0; i < (int)Math.Round(seconds / FrameTime); i++)
                    Engine.RunFrame(FrameTime, false, null);
            }
            else if (words[0] == "key")
                Engine.RunFrame(FrameTime, true, null);
            else if (words[0] == "click" && words.Length == 2)
            {
                // An unknown name prints a message and runs no frame.
                if (scene.Objects.TryGetValue(words[1], out GameObject target))
                    Engine.RunFrame(FrameTime, false, target.transform.position);
                else
                    Console.WriteLine("no object is named " + words[1]);
            }
            else if (words[0] == "look")
            {
                foreach (GameObject gameObject in scene.Objects.Values)
                    if (gameObject.activeInHierarchy)
                        Console.WriteLine(Describe(gameObject));
            }
            else
                Console.WriteLine("commands: wait SECONDS | key | click NAME | look");
        }
    }

    private static string Describe(GameObject gameObject)
    {
        Transform transform = gameObject.transform;
        // With 0.## there are at most two decimals and no trailing zeros, e.g. "title at (0, 0)
        // scale 1 alpha 1" for the untouched title.
        string text = FormattableString.Invariant($"{gameObject.name} at ({transform.position.x:0.##}, {transform.position.y:0.##}) scale {transform.localScale.x:0.##}");
        SpriteRenderer sprite = gameObject.GetComponent<SpriteRenderer>();
        // A disabled renderer shows " off" in place of its alpha.
        if (sprite != null)
            text += sprite.enabled ? FormattableString.Invariant($" alpha {sprite.material.color.a:0.##}") : " off";
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator != null)
            text += FormattableString.Invariant($" speed {animator.speed:0.##}");
        AudioSource audioSource = gameObject.GetComponent<AudioSource>();
        if (audioSource != null)
            text += FormattableString.Invariant($" volume {audioSource.volume:0.##}");
        return text;
    }
}
