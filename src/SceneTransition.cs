/*
 * Fades a full-screen image to opaque and then loads the named scene, or fades it back out and
 * destroys it. Both static entry points share one instance, which is built from a prefab on first
 * use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

using DG.Tweening;

public class SceneTransition : MonoBehaviour {
  private static SceneTransition m_instance;

  public Image selfImage;

  private float tweenDuration = 0.5f;

  private string sceneToLoad = string.Empty;

  /// <summary>
  /// Unity's overloaded null check treats a destroyed instance as null, so after onHideComplete the
  /// next call builds a fresh copy.
  /// </summary>
  private static SceneTransition getInstance() {
    if (m_instance == null) {
      m_instance = Instantiate(PrefabsCache.instance.sceneTransitionPrefab);
      m_instance.name = "SceneTransition";
      m_instance.setTransform();
    }
    return m_instance;
  }

  public static void loadScene(string _sceneName) {
    getInstance().showClass(_sceneName);
  }

  public static void hide() {
    getInstance().hideClass();
  }

  public void setTransform() {
    // Moving to the last sibling draws this object over its earlier siblings in the UI hierarchy.
    transform.SetAsLastSibling();
  }

  public void showClass(string _sceneName) {
    sceneToLoad = _sceneName;
    selfImage.color = new Color(1, 1, 1, 0);
    selfImage.DOColor(new Color(1, 1, 1, 1), tweenDuration).OnComplete(onShowComplete);
  }

  private void onShowComplete() {
    SceneManager.LoadScene(sceneToLoad);
  }
  private void hideClass() {
    selfImage.color = new Color(1, 1, 1, 1);
    selfImage.DOColor(new Color(1, 1, 1, 0), tweenDuration).OnComplete(onHideComplete);
  }

  private void onHideComplete() {
    Destroy(gameObject);
  }
}
