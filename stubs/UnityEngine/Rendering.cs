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
        [SerializeField] Sprite m_Sprite;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] int m_SortingOrder;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Color color { get { return m_Color; } set { m_Color = value; } }
        public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
    }

    public class Camera : Behaviour
    {
        [SerializeField] float m_OrthographicSize = 5;
        [SerializeField] float m_Aspect = 16f / 9;

        public static Camera main { get { return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); } }

        public float orthographicSize { get { return m_OrthographicSize; } set { m_OrthographicSize = value; } }
        public float aspect { get { return m_Aspect; } set { m_Aspect = value; } }
        public int pixelHeight { get { return 1080; } }
        public int pixelWidth { get { return Mathf.RoundToInt(1080 * m_Aspect); } }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }
}
