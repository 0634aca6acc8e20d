// Stand-in for the IAPUtils billing service: there is no store, so a purchase answers unpaid unless a test sets paidForTests.
using System.Globalization;

public class IAPUtils
{
	public delegate void PurchaseAction(bool _result, JSONObject _data);

	public static IAPUtils instance = new IAPUtils();

	public bool paidForTests;

	public string getProductLocalizedString(string _productId)
	{
		int _credits = int.Parse(_productId.Substring(0, _productId.IndexOf("credits")), CultureInfo.InvariantCulture);
		return "$" + (_credits * 0.2 - 0.01).ToString("0.00", CultureInfo.InvariantCulture);
	}

	public void purchaseItem(string _productId, PurchaseAction _callback)
	{
		if (!paidForTests)
		{
			_callback(false, null);
			return;
		}
		JSONObject _product = new JSONObject(JSONObject.Type.OBJECT);
		_product.AddField("productId", _productId);
		_product.AddField("price", getProductLocalizedString(_productId));
		_callback(true, _product);
	}
}
