/*
 * Builds the level scenery once in Create: a floor of tiled ground and upper-ground sprites
 * covering the level length, then every configured layer of randomly picked, spaced, flipped and
 * rotated sprites, each with a Parallax component and optionally a prefab instance. Level length
 * comes from the Game's WaveRange, WaveDistance and the wave count. Afterwards LateUpdate keeps
 * the effect object's X on the camera follower.
 */
using System;
using UnityEngine;

// Создает все статичные декорации фона. Периодически создает динамичные части (например частицы), которые привязаны к камере
public class Background : MonoBehaviour
{
    /// <summary>
    /// One layer's settings; spritesObjects pairs with sprites by index, and an angleSpriteIndex of
    /// -1 gives every sprite a random angle, otherwise only the sprite at that index gets one.
    /// </summary>
    [Serializable]
    class Layer
    {
        // Слои фона. Их может быть много, каждый представляет собой спрайт и некоторые настройки положения
        public Sprite[] sprites;
        public GameObject[] spritesObjects;
        public float minX;
        public float maxX;
        public float minY;
        public float maxY;
        public float parallax;
        public float minAngle;
        public float maxAngle;
        public bool randomFlip;
        public bool matchCamera;
        public float xScale = 1;
        public int angleSpriteIndex = -1;
    }

    Game _game;
    int _waves;
    float _aspectDiff;

    [Space(10)]
    [SerializeField] Sprite _groundSprite;
    [SerializeField] float _groundY;
    [SerializeField] float _groundZ;

    [SerializeField] Sprite _upGroundSprite;
    [SerializeField] float _upGroundY;
    [SerializeField] float _upGroundZ;

    [SerializeField] GameObject _fx;
    [SerializeField] bool _fxMatchCamera;
    [Space(10)]
    [SerializeField] Layer[] _layers;

    [SerializeField] int _sortingOrder = -100;
    [SerializeField] float _parallaxZ = 15;
    [SerializeField] Color _undergroundColor = Color.black;

    void LateUpdate()
    {
        if (_fx == null || _game == null)
            return;

        _fx.transform.position = new Vector3(_game.CameraFollow.transform.position.x, _fx.transform.position.y, _fx.transform.position.z);
    }


    public void Create(int waves)
    {
        // Runs once, because _game is set here and any later call returns.
        if (_game != null)
            return;

        _game = Game.Instance;
        _waves = waves;
        // Halves the deviation of 16:9 over the camera aspect from 1: a 4:3 camera gives 1.778 /
        // 1.333 = 1.333, then 1.333 - 0.167 = 1.167; a 16:9 camera gives exactly 1.
        _aspectDiff = 16f / 9 / Camera.main.aspect;
        _aspectDiff -= (_aspectDiff - 1f) * 0.5f;

        CreateFloor();

        _game.Underground.color = _undergroundColor;

        for (var i = 0; i < _layers.Length; i++)
            CreateLayer(_layers[i]);

        if (_fx != null && _fxMatchCamera)
            _fx.transform.position = new Vector3(_fx.transform.position.x, _fx.transform.position.y * _aspectDiff, _fx.transform.position.z);
    }

    /// <summary>
    /// Создает спрайт с заданными настройками
    /// </summary>
    GameObject CreateSprite(Sprite sprite, Vector3 position, bool flip = false, float angle = 0, bool ignoreOrder = false)
    {
        // Every sprite is parented to this object; flip mirrors it by a 180° Y rotation, and
        // ignoreOrder puts it in sorting order 0 instead of _sortingOrder.
        var obj = new GameObject(sprite.name);

        var renderer = obj.AddComponent<SpriteRenderer>();
        renderer.sprite = sprite;
        renderer.sortingOrder = ignoreOrder ? 0 : _sortingOrder;

        obj.transform.position = position;
        obj.transform.parent = transform;
        obj.transform.eulerAngles = new Vector3(0, flip ? 180 : 0, angle);

        return obj;
    }

    void CreateFloor()
    {
        var sizeX = _groundSprite.rect.width * 0.01f;

        CreateSprite(_groundSprite, new Vector3(0, _groundY, _groundZ));
        CreateSprite(_upGroundSprite, new Vector3(0, _upGroundY, _upGroundZ));

        // Left tiles cover half a wave range past the centre tile: WaveRange 20 with tiles 4 wide
        // gives 2.5, so i runs from 0 to 2 and three tiles are placed.
        var half = _game.WaveRange * 0.5f / sizeX;
        for (var i = 0; i < half; i++)
        {
            CreateSprite(_groundSprite, new Vector3(-(i + 1) * sizeX, _groundY, _groundZ), i % 2 == 0);
            CreateSprite(_upGroundSprite, new Vector3(-(i + 1) * sizeX, _upGroundY, _upGroundZ), UnityEngine.Random.value > 0.5f);
        }

        // Right tiles span every wave and gap minus half a wave range; ground tiles alternate
        // mirroring, while upper ground flips at random.
        var count = (_game.WaveRange * (_waves - 0.5) + _game.WaveDistance * (_waves - 1)) / sizeX;
        for (var i = 0; i < count; i++)
        {
            CreateSprite(_groundSprite, new Vector3((i + 1) * sizeX, _groundY, _groundZ), i % 2 == 0);
            CreateSprite(_upGroundSprite, new Vector3((i + 1) * sizeX, _upGroundY, _upGroundZ), UnityEngine.Random.value > 0.5f);
        }
    }

    // Создает новый слой фона
    void CreateLayer(Layer layer)
    {
        if (layer.sprites.Length == 0)
            return;

        // Layers span from 0.6 wave ranges left of the origin to the end of all waves and gaps,
        // with the end scaled by xScale; x grows by a random step in [minX, maxX], which must be
        // positive for the loop to end.
        var range = -_game.WaveRange * 0.6f;
        var end = range + _game.WaveRange * _waves + _game.WaveDistance * (_waves - 1);
        end *= layer.xScale;

        for (float x = range; x < end;)
        {
            var index = UnityEngine.Random.Range(0, layer.sprites.Length);
            var sprite = CreateSprite(
                layer.sprites[index], 
                new Vector3(x, UnityEngine.Random.Range(layer.minY, layer.maxY) * (layer.matchCamera ? _aspectDiff : 1)),
                layer.randomFlip && UnityEngine.Random.value > 0.5f,
                layer.angleSpriteIndex == -1 || layer.angleSpriteIndex == index ? UnityEngine.Random.Range(layer.minAngle, layer.maxAngle) : 0,
                layer.parallax < 0);

            var parallax = sprite.AddComponent<Parallax>();
            parallax.Strength = layer.parallax;
            parallax.ZCoeff = _parallaxZ;


            // spritesObjects may be shorter than sprites or hold nulls, and such sprites get no
            // prefab; an instance is zeroed locally so it sits on its sprite.
            if (index < layer.spritesObjects.Length)
            {
                var prefab = layer.spritesObjects[index];
                if (prefab != null)
                {
                    var instantiate = Instantiate(prefab);
                    instantiate.transform.parent = sprite.transform;
                    instantiate.transform.localPosition = Vector3.zero;
                    instantiate.transform.localRotation = Quaternion.identity;
                    instantiate.SetActive(true);
                }
            }

            x += UnityEngine.Random.Range(layer.minX, layer.maxX);
        }
    }
}
