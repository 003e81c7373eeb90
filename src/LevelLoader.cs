using UnityEngine;

/// <summary>
/// Instancer and loader of a level: the level content (a prefab under Resources, named by the
/// level) is instantiated under this object.
/// </summary>
public class LevelLoader : MonoBehaviour {
    public delegate void OnLevelLoaded();

    public Transform target;                // Object playing the level (set by GameManager)
    private GameObject content;             // Current level content

    /// <summary>
    /// Instantiates the level content under the loader, replacing the previous one.
    /// </summary>
    /// <param name="_level"> Resources path of the level content. </param>
    /// <param name="_topToBottom"> Direction of the level; the content is placed as authored. </param>
    /// <param name="_startLayer"> First layer; the content is placed as authored. </param>
    /// <param name="_active"> Active state of the loaded content. </param>
    /// <param name="_onLoaded"> Called once the content is in place, may be null. </param>
    public void LoadLevel(string _level, bool _topToBottom, int _startLayer, bool _active, OnLevelLoaded _onLoaded) {
        Clear();
        content = Instantiate<GameObject>(Resources.Load<GameObject>(_level));
        content.transform.SetParent(transform, false);
        content.SetActive(_active);
        if (_onLoaded != null) {
            _onLoaded();
        }
    }

    /// <summary>
    /// Destroys the loaded level content
    /// </summary>
    public void Clear() {
        if (content != null) {
            Destroy(content);
            content = null;
        }
    }
}
