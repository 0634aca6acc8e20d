/*
 * Drives the main menu. It restores the match-Facebook switch and, when the socket is connected,
 * shows the profile and a ten-row weekly leaderboard. Menu buttons open dialogs. Paid actions
 * (online match, higher AI levels) emit buyCredits with a negative amount and subtract the same
 * credits locally before loading the game scene, and a completed rewarded video adds one credit.
 * Actions that need a login ask first, then start the socket connection and show the profile on
 * success.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StartMenu : MonoBehaviour {

    public static StartMenu instance;

    public ProfilePage profilePage;
    public RectTransform leaderboardRoot;
    public LeaderboardItem leaderboardItemPrefab;

    void Awake() {
        // Set in Awake so other code, including this class's own handlers, can reach the menu
        // through StartMenu.instance.
        instance = this;
    }

    void Start() {
        GameObject.Find("SwitchButtonMatchFacebook").GetComponent<SwitchButton>().isOn = Common.isMatchFacebook;
        SceneTransition.hide();
        if (SocketNode.isConnected()) {
            profilePage.show(true);
        }
        Lang.executeHierarchy(transform);

        if(SocketNode.isConnected()) {
            SocketNode.addListener("getWeekListResponse", onGetWeekListResponse);

            JSONObject _msg = new JSONObject(JSONObject.Type.OBJECT);
            _msg.AddField("limit", 10);
            SocketNode.emit("getWeekList", _msg);
        }

        AdsManager.instance.RequestInterstitial();
    }

    private void onGetWeekListResponse(JSONObject msg) {
        // The listener is dropped after the first reply, so later getWeekListResponse messages do
        // not rebuild the menu leaderboard.
        SocketNode.removeListener("getWeekListResponse");
        refreshLeaderboard(msg);
    }

    public void onMatchFacebookSwitchClicked(SwitchButton _switchButton) {
        Common.isMatchFacebook = _switchButton.isOn;
    }

    private void onLoginComplete(JSONObject msg) {
        if(msg != null) {
            profilePage.show(true);                
        }
    }

    // Menu

    public void onOnlinePlayClicked() {
        if(UserData.player.connected) {
            // One credit or fewer counts as not enough, so a player with exactly 1 credit is
            // offered the shop instead of the rival search.
            if (UserData.player.credits <= 1) {
                MessageDialog.show("YOU_HAVE_NOT_ENOUGH_CREDITS", "BUY", "CANCEL", "WARNING", true).onOkSelected(onShopConfirmed);
            } else {
                WaitForRivalDialog.show().onOkSelected(onOnlineMatchSelected);                
            }
        } else {
            MessageDialog.show("FIRST_YOU_NEED_TO_LOGIN", "YES", "NO", "WARNING", true).onOkSelected(onYouNeedToLoginConfirmed);
        }
    }

    public void onYouNeedToLoginConfirmed() {
        SocketNode.init(onLoginComplete); 
    }

    private void onShopConfirmed() {
        ShopDialog.show();
    }

    private void onOnlineMatchSelected() {
        JSONObject _msg = new JSONObject(JSONObject.Type.OBJECT);
        _msg.AddField("amount", -Common.creditsForPlayer);
        SocketNode.emit("buyCredits", _msg);
        UserData.player.credits -= Common.creditsForPlayer;
        StartMenu.instance.profilePage.show(true);   
        // AILevel 0 is what Player.Start reads as an online game, turning seat 1 into a network
        // controller.
        Table.AILevel = 0;
        SceneTransition.loadScene("Scene");
    }

    public void onOfflinePlayClicked() {
        SelectAIDialog.show().onOkSelected(onAISelected);
    }

    public void onSettingsClick() {
        SettingsDialog.show();
    }

    public void onRankingsClick() {
        if(UserData.player.connected) {
            RankingsDialog.show();
        } else {
            MessageDialog.show("FIRST_YOU_NEED_TO_LOGIN", "YES", "NO", "WARNING", true).onOkSelected(onYouNeedToLoginConfirmed);
        }
    }

    public void onWeeklyClick() {
        WeeklyDialog.show();
    }

    public void onInfoClick() {
        InfoDialog.show();
    }

    public void onWatchVideoClick() {
        if (UserData.player.connected) {
            AdsManager.instance.ShowRewardedAd(onAfterRewardedVideo);
        } else {
            MessageDialog.show("FIRST_YOU_NEED_TO_LOGIN", "YES", "NO", "WARNING", true).onOkSelected(onYouNeedToLoginConfirmed);
        }
    }

    private void onAfterRewardedVideo(bool _state) {
        if (_state) {
            JSONObject _msg = new JSONObject(JSONObject.Type.OBJECT);
            _msg.AddField("amount", 1);
            SocketNode.emit("buyCredits", _msg);
            UserData.player.credits++;
            profilePage.show(true);
        }
    }

	// On AI selected

    private void onAISelected(int _level) {
        
		Table.AILevel = _level;
		// Levels up to 2 load for free; above that the bot cost is charged before the scene loads.
		if(Table.AILevel > 2) {
            JSONObject _msg = new JSONObject(JSONObject.Type.OBJECT);
            _msg.AddField("amount", -Common.creditsForBot);
            SocketNode.emit("buyCredits", _msg);            
            UserData.player.credits -= Common.creditsForBot;
            StartMenu.instance.profilePage.show(true);
        }

		SceneTransition.loadScene("Scene");
	}
	
	// For leaderboard

	public void refreshLeaderboard(JSONObject _json) {

		// Destroy only takes effect at the end of the frame, so the old rows are also detached at
		// once to keep them out of the child list the new rows join.
		for( int i = 0; i < leaderboardRoot.childCount; i++) {
			Destroy(leaderboardRoot.GetChild(i).gameObject);
		}
		leaderboardRoot.DetachChildren();

        int j = 0;
		for(int i = 0; i < _json.Count; i++ ) {
            LeaderboardItem _leaderboardItem = Instantiate(leaderboardItemPrefab);
            _leaderboardItem.transform.SetParent(leaderboardRoot);
			// Rows stack 33 units apart below a 90 unit offset; the third row (j = 2) sits at y =
			// -156 and is labelled rank 3.
			_leaderboardItem.rect.anchoredPosition = new Vector2(0f, -90f - j * 33);
			_leaderboardItem.rect.sizeDelta = new Vector2(500f, 33f);
			_leaderboardItem.rect.localScale = new Vector3(1f, 1f, 1f);
			_leaderboardItem.init(j + 1, _json[i].GetField("username").str, _json[i].GetField("week_xp").i);
            j++;
        }
	}
}
