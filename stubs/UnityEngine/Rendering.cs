// Stand-in for the Unity engine (not Unity's code): cameras, sprites and particles; nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object
    {
        /// <summary>
        /// The host's part: a blank sprite of the given size in pixels.
        /// </summary>
        public Sprite(string name, float width = 100, float height = 100)
        {
            this.name = name;
            rect = new Rect(0, 0, width, height);
        }

        public Rect rect { get; private set; }
    }

    public class SpriteRenderer : Component
    {
        [SerializeField] Sprite _sprite;
        [SerializeField] Color _color = Color.white;
        [SerializeField] int _sortingOrder;

        public Sprite sprite { get { return _sprite; } set { _sprite = value; } }
        public Color color { get { return _color; } set { _color = value; } }
        public int sortingOrder { get { return _sortingOrder; } set { _sortingOrder = value; } }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float _orthographicSize = 5;

        /// <summary>
        /// Unity returns the first enabled camera tagged MainCamera; this stub takes the first
        /// enabled camera on any active object, with no tag check.
        /// </summary>
        public static Camera main { get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }

        public float orthographicSize { get { return _orthographicSize; } set { _orthographicSize = value; } }
        public float aspect { get { return 16f / 9; } }
        public int pixelHeight { get { return 1080; } }
        public int pixelWidth { get { return Mathf.RoundToInt(1080 * aspect); } }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }
}
