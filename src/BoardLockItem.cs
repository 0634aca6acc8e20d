/*
 * A locked board in the shop list that shows its price from the server price list and runs the
 * purchase flow. Offline it offers a login; online it asks for confirmation, or points to the shop
 * when credits are short. It then sends a buyBoard socket request, and the response removes the
 * item.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoardLockItem : MonoBehaviour {

	public int id;
	public Text priceText;

	public BoardLockItem() {
	}

	public void init(int _id) {
		id = _id;
		if (SocketNode.isConnected ()) {
			priceText.text = Common.boardPrices.list [id].i + "";
		} else {
			priceText.text = "";
		}
	}

	public void onBuyClicked() {
		if (!SocketNode.isConnected()) {
			MessageDialog _dialog = MessageDialog.show ("FIRST_YOU_NEED_TO_LOGIN", "YES", "NO", "WARNING", true);
			_dialog.onOkSelected (onYouNeedToLoginConfirmed);
			return;
		}
		if (UserData.player.credits >= Common.boardPrices.list [id].i) {
			MessageDialog _dialog = MessageDialog.show ("ARE_YOU_SURE_TO_BUY_THIS_BOARD", "YES", "NO", "WARNING", true);
			_dialog.onOkSelected (onBuyConfirmed);
		} else {
			MessageDialog _dialog = MessageDialog.show ("YOU_HAVE_NOT_ENOUGH_CREDITS", "BUY", "CANCEL", "WARNING", true);
			_dialog.onOkSelected (onShopConfirmed);
		}
	}

	private void onYouNeedToLoginConfirmed () {
		SocketNode.init (onLoginComplete);
	}

	/// <summary>
	/// The profile page opens only when the login callback delivers a message.
	/// </summary>
	private void onLoginComplete(JSONObject msg) {
		if (msg != null) {
			StartMenu.instance.profilePage.show (true);
		}
	}

	public void onShopConfirmed () {
		ShopDialog.show (); 
	}

	/// <summary>
	/// Common.buyBoard runs before ownedBoards is serialized, and the listener is added before emit
	/// so the reply can't be missed; credits are deducted locally and the profile page refreshed
	/// without waiting for the reply.
	/// </summary>
	public void onBuyConfirmed() {
		ActivityIndicator.show ();

		Common.buyBoard (id);

		SocketNode.addListener ("buyBoardResponse", onBuyBoardResponse);
		JSONObject _jsonObject = new JSONObject (JSONObject.Type.OBJECT);
		_jsonObject.AddField ("credit", Common.boardPrices.list [id].i);
		_jsonObject.AddField ("boards", Common.ownedBoards);
		SocketNode.emit ("buyBoard", _jsonObject);
		UserData.player.credits -= Common.boardPrices.list [id].i;

		StartMenu.instance.profilePage.show (true);
	}

	public void onBuyBoardResponse(JSONObject _json) {
		ActivityIndicator.hide ();
		SocketNode.removeListener ("buyBoardResponse");
		
		Destroy (gameObject);
	}
}
