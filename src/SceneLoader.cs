/*
 * A persistent transition overlay. LoadScene activates it, sweeps a gradient in while the backdrop
 * fades to opaque, and loads the scene when the fade ends. It then fades the backdrop out and
 * sweeps the gradient off before deactivating. Being active marks a transition in progress:
 * IsLoading reports it, and further loads return early.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SceneLoader : MonoBehaviour
{
    private static SceneLoader _instance;


    [SerializeField]
    private Image _gradient;
    [SerializeField]
    private Image _back;
    [SerializeField]
    private float _time = 0.5f;


    private void Awake()
    {
        // Keeps one loader across scenes; a later copy destroys itself. The kept one is inactive
        // between transitions, so it is known by the instance rather than by a search.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }

        _instance = this;
        DontDestroyOnLoad(gameObject);
        gameObject.SetActive(false);
    }


    public static bool IsLoading { get { return _instance != null && _instance.gameObject.activeSelf; } }

    public static void LoadScene(string sceneName)
    {
        // Needs a loader whose Awake has already run, since only Awake sets _instance.
        _instance.Load(sceneName);
    }


    private void Load(string sceneName, UnityAction action = null)
    {
        if (gameObject.activeSelf)
        {
            return;
        }

        gameObject.SetActive(true);

        _gradient.transform.localScale = new Vector3(1, 1, 1);
        _gradient.rectTransform.offsetMax = Vector2.zero;
        _gradient.rectTransform.offsetMin = Vector2.zero;
        // From() starts offsetMax at (-2000, 0) and eases it back to zero, so the gradient sweeps
        // in to cover the screen.
        DOTween.To(() => _gradient.rectTransform.offsetMax, value => { _gradient.rectTransform.offsetMax = value; }, new Vector2(-2000, 0), _time)
               .From();

        _back.color = new Color(_back.color.r, _back.color.g, _back.color.b, 0);
        _back.DOFade(1, _time).OnComplete(() =>
        {
            // The overlay survives the load through DontDestroyOnLoad, so the rest of the
            // transition plays over the new scene.
            SceneManager.LoadScene(sceneName);

            _back.DOFade(0, _time);

            // The negative x scale mirrors the gradient. Its left edge then moves 2000 units
            // right, uncovering the new scene.
            _gradient.transform.localScale = new Vector3(-1, 1, 1);
            DOTween.To(() => _gradient.rectTransform.offsetMin, value => { _gradient.rectTransform.offsetMin = value; }, new Vector2(2000, 0), _time)
                   .OnComplete(() => { gameObject.SetActive(false); });
        });
    }
}
