// Stand-in for the Unity engine, which can't be had here: sprites, colliders and sound state.
// No renderer and no audio output: they hold what the screen and speakers would show.
namespace UnityEngine {

    public class Sprite : Object {
    }

    public class SpriteRenderer : Component {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour {
    }

    public class CircleCollider2D : Collider2D {
        public float radius = 0.5f;

        internal float WorldRadius() {
            return radius * Vector3.Magnitude(transform.TransformPoint(new Vector3(1f, 0f, 0f)) - transform.position);
        }
    }

    public class AudioClip : Object {
    }

    public class AudioSource : Behaviour {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }
}

namespace UnityEngine.UI {

    public class Image : Behaviour {
        public Color color = Color.white;
    }
}
