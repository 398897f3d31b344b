// Stand-in for the Unity engine: renderer, collider, animator and audio components. Nothing is drawn
// or heard; a sound that starts prints a line instead.
namespace UnityEngine
{
    public class Material
    {
        public Color color { get; set; } = Color.white;
    }

    public class SpriteRenderer : Behaviour
    {
        public Material material { get; } = new Material();
    }

    public class CircleCollider2D : Behaviour
    {
        public float radius { get; set; } = .5f;
    }

    public class Animator : Behaviour
    {
        public float speed { get; set; } = 1f;
    }

    public class AudioSource : Behaviour
    {
        // There are no clips here, so every sound lasts this long.
        private const float Length = .5f;
        private float _delay;
        private float _left;

        public float volume { get; set; } = 1f;
        public bool isPlaying => _left > 0f;

        public void Play() => PlayDelayed(0f);

        public void PlayDelayed(float delay)
        {
            _delay = delay;
            _left = delay + Length;
            if (delay <= 0f)
                Debug.Log("sound: " + name);
        }

        internal void Advance(float deltaTime)
        {
            if (_delay > 0f && (_delay -= deltaTime) <= 0f)
                Debug.Log("sound: " + name);
            _left -= deltaTime;
        }
    }
}
