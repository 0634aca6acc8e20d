/*
 * Holds the prefab and texture references that the dialogs instantiate, as one persistent object
 * loaded on demand from the Resources asset "PrefabsCache". The instance property calls load,
 * which instantiates the asset only when no live copy exists. Awake registers the first copy,
 * keeps it across scene loads and destroys any later copy.
 */
using UnityEngine;

public class PrefabsCache : MonoBehaviour
{
	private static PrefabsCache 		m_instance;
	public Texture2D[] 					avatarTextures;
	public Texture2D[]					botTextures;
	public SceneTransition 				sceneTransitionPrefab;
	public MessageDialog 				messageDialogPrefab;
	public ActivityIndicator 			activityIndicatorPrefab;
	public SelectAIDialog 				selectAIDialogPrefab;
	public WaitForRivalDialog 			waitForRivalDialogPrefab;
	public SettingsDialog 				settingsDialogPrefab;
	public ProfileDialog 				profileDialogPrefab;
	public ResultDialog                 ResultDialogPrefab;
	public ShopDialog 					shopDialogPrefab;
	public WarningDialog 				warningDialogPrefab;
	public RankingsDialog 				rankingsDialogPrefab;
	public WeeklyDialog 				weeklyDialogPrefab;
	public InfoDialog 					infoDialogPrefab;
	public DiceDialog 					diceDialogPrefab;

	public static PrefabsCache instance
	{
		get
		{
			return load ();
		}
	}

	public static PrefabsCache load()
	{
		// This uses Unity's overloaded null test, so a cache that has been destroyed also counts
		// as missing and is loaded again.
		if (!m_instance)
		{
			GameObject _object = GameObject.Instantiate((GameObject)Resources.Load("PrefabsCache", typeof(GameObject)));
			_object.name = "PrefabsCache";
			m_instance = _object.GetComponent<PrefabsCache>();
		}
		return m_instance;
	}

	private void Awake()
	{
		if (m_instance == null)
		{
			m_instance = this;
			DontDestroyOnLoad (gameObject);
		}
		else
		{
			// A second copy destroys itself, so the registered first copy stays the only one.
			Destroy (gameObject);
		}
	}
}
