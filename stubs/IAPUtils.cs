// Stand-in for the IAPUtils billing service: there is no store, so a purchase answers unpaid, a frame later, unless a test sets paidForTests.
using System.Collections;
using System.Globalization;
using UnityEngine;

public class IAPUtils : MonoBehaviour
{
	public delegate void PurchaseAction(bool _result, JSONObject _data);

	private static IAPUtils m_instance;

	public bool paidForTests;

	public static IAPUtils instance
	{
		get
		{
			if (!m_instance)
			{
				GameObject _store = new GameObject("IAPUtils");
				DontDestroyOnLoad(_store);
				m_instance = _store.AddComponent<IAPUtils>();
			}
			return m_instance;
		}
	}

	public string getProductLocalizedString(string _productId)
	{
		// The price is computed from the id's leading number, not read from a store: "100credits"
		// gives 100 × 0.2 − 0.01, shown as "$19.99".
		int _credits = int.Parse(_productId.Substring(0, _productId.IndexOf("credits")), CultureInfo.InvariantCulture);
		return "$" + (_credits * 0.2 - 0.01).ToString("0.00", CultureInfo.InvariantCulture);
	}

	public void purchaseItem(string _productId, PurchaseAction _callback)
	{
		StartCoroutine(answer(_productId, _callback));
	}

	private IEnumerator answer(string _productId, PurchaseAction _callback)
	{
		yield return null;
		if (!paidForTests)
		{
			_callback(false, null);
			yield break;
		}
		JSONObject _product = new JSONObject(JSONObject.Type.OBJECT);
		_product.AddField("productId", _productId);
		_product.AddField("price", getProductLocalizedString(_productId));
		_callback(true, _product);
	}
}
