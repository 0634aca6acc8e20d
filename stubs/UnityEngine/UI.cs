// Stand-in for Unity's UI (UnityEngine.UI) and event system (UnityEngine.EventSystems): state only, nothing is drawn.
namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		public RectTransform rectTransform => transform as RectTransform;
	}

	public class Image : Graphic
	{
		private float m_fillAmount = 1;

		public Sprite sprite { get; set; }

		public float fillAmount
		{
			get => m_fillAmount;
			set => m_fillAmount = Mathf.Clamp01(value);
		}
	}

	public class RawImage : Graphic
	{
		public Texture texture { get; set; }
	}

	public class Text : Graphic
	{
		public virtual string text { get; set; } = string.Empty;
	}

	public class ScrollRect : MonoBehaviour
	{
		public float verticalNormalizedPosition { get; set; }
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; } = new EventSystem();

		public bool IsPointerOverGameObject() => false;
	}
}
