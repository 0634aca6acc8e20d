/*
 * Runs the in-game HUD: profiles, match score, turn timers, the dice-swipe hint and leaving the
 * table. When the local clock runs out, startTimer's tween plays the turn automatically through
 * Table; when the rival's clock runs out, it treats the rival as gone. iLeaveTheGame records who
 * is leaving, so the shared confirmation handler knows whether to return to the menu or show the
 * result.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;
using DG.Tweening.Plugins.Options;
using DG.Tweening.Core;
using DG;

public class GameMenu : MonoBehaviour {

	public static GameMenu instance;

	public Sprite[] boardSprites;
	public Sprite[] boardFgrSprites;
	public Image activeBoardImage;
	public Image avtiveBoardFgrImage;

	public Image[] playerTimerImage;
	public RawImage[] playerProfileImage;
	public Text[] playerProfileText;

	public Color yourTurnColor;

	public static bool isHowtoSlideDiceActive = true;

	public bool iLeaveTheGame;

	private Tweener timerTweener;

	public Text[] playerWonTexts;
	public Text TutorialText;
	public RectTransform howtoSlideDice;

	private void Awake() {
		instance = this;
	}

	private void Start() {		
		if (Table.instance.activePlayer == 0) {
			// The hint shows only when the local player (0) is active and the static flag is set;
			// it moves its first child up and back for 1000 yoyo loops.
			if (isHowtoSlideDiceActive) {
				howtoSlideDice.gameObject.SetActive (true);
				howtoSlideDice.transform.GetChild (0).GetComponent<RectTransform> ().DOAnchorPos (new Vector2 (0, 400), 1).SetLoops (1000, LoopType.Yoyo);
			} else {
				howtoSlideDice.gameObject.SetActive (false);
			}
		}
		SocketNode.addListener ("rivalLeftTable", onRivalLeftTable);

		setGameWin (0);

		SceneTransition.hide ();

		// Bot games use bot texture AILevel - 1 and a label: 1 BEGINNER, 2 JUNIOR, 3 SENIOR,
		// anything higher MASTER.
		if (Table.AILevel > 0) {
			playerProfileImage [1].texture = PrefabsCache.instance.botTextures [Table.AILevel - 1];
			if (Table.AILevel == 1) {
				playerProfileText [1].text = Lang.getText ("BEGINNER");
			} else if (Table.AILevel == 2) {
				playerProfileText [1].text = Lang.getText ("JUNIOR");
			} else if (Table.AILevel == 3) {
				playerProfileText [1].text = Lang.getText ("SENIOR");				
			} else {
				playerProfileText [1].text = Lang.getText ("MASTER");
			}
		} else {
			playerProfileImage [1].texture = UserData.rival.profileImage;
			playerProfileText [1].text = UserData.rival.username;
		}

		if (UserData.player.username != string.Empty) {
			playerProfileText [0].text = UserData.player.username;
		}
		playerProfileImage [0].texture = UserData.player.profileImage;

		TutorialText.text = Lang.getText ("SLIDE_FOR_PLAYING_DICE");
	}

	public void onRivalLeftTable(JSONObject _json) {
		iLeaveTheGame = false;
		MessageDialog _dialog = MessageDialog.show (Lang.getText("PLAYER_HAS_LEFT_THE_BOARD", new object[]{UserData.rival.username}), 
			Lang.getText("RETURN"), "", Lang.getText("WARNING"), false);
		_dialog.onOkSelected (onQuitToMenuConfirmed);
	}

	public void onPauseClicked() {
		iLeaveTheGame = true;
		MessageDialog _dialog = MessageDialog.show ("ARE_YOU_SURE_TO_EXIT_TO_MENU", "YES", "NO", "WARNING", true);
		_dialog.onOkSelected (onQuitToMenuConfirmed);
	}

	private void onQuitToMenuConfirmed() {
		// Leaving by choice notifies the server only in online games, then shows an interstitial
		// before loading MenuScene. When the rival left, the local player is shown as the winner
		// and gameNO becomes -1.
		if (iLeaveTheGame) {			
			if (Table.AILevel == 0) {
				JSONObject _jsonObject = new JSONObject (JSONObject.Type.OBJECT);
				SocketNode.emit ("leaveTable", _jsonObject);
			}

			AdsManager.instance.showInterstitial(onAfterInterstitial);			
		} else {
			ResultDialog.show (true, UserData.rival.currentWinGame);
			Table.gameNO = -1;
		}
	}	

	void onAfterInterstitial() {
		SceneTransition.loadScene ("MenuScene");
	}

	public void startTimer(int _playerId) {
		if (Table.AILevel > 0) {
			return;
		}
		playerTimerImage [_playerId].transform.DOPunchScale (new Vector3 (0.3f, 0.3f, 0.3f), 1, 4);
		playerTimerImage [_playerId].fillAmount = 1;
		playerTimerImage [_playerId].color = yourTurnColor;
		playerTimerImage [_playerId == 0 ? 1 : 0].color = Color.white;
		// Killing the previous tween stops its completion from firing for an earlier turn. The
		// other ring refills in 1 s, while the active one drains over 75 s for player 0 or 90 s
		// for player 1.
		if (timerTweener != null) {			
			timerTweener.Kill ();		
		}
		playerTimerImage [_playerId == 0 ? 1 : 0].DOFillAmount (1, 1);
		timerTweener = playerTimerImage [_playerId].DOFillAmount (0, 75 + (_playerId == 1 ? 15 : 0)).SetEase (Ease.Linear).OnComplete (onPlayerTimerComplete);
	}

	public void setGameWin(int _side, bool _mars=false) {
		// Side 1 scores for the player, -1 for the rival, and any other value resets the match; a
		// mars win adds a second point. The match ends once a score exceeds 2; for example, 2
		// points plus a mars win gives 4 and opens the result dialog.
		if (_side == 1) {
			Table.gameNO++;
			UserData.player.currentWinGame++;
			if (_mars) {
				UserData.player.currentWinGame++;
			}
			if (UserData.player.currentWinGame == 1) {
			}
		} else if (_side == -1) {
			Table.gameNO++;
			UserData.rival.currentWinGame++;
			if (_mars) {
				UserData.rival.currentWinGame++;
			}
			if (UserData.rival.currentWinGame == 1) {
			}
		} else {
			Table.gameNO = 1;
			UserData.player.currentWinGame = 0;
			UserData.rival.currentWinGame = 0;
		}
		playerWonTexts [0].text = UserData.player.currentWinGame + "";
		playerWonTexts [1].text = UserData.rival.currentWinGame + "";

		if (UserData.player.currentWinGame > 2) {
			ResultDialog.show (true, UserData.rival.currentWinGame);
			Table.gameNO = -1;
		} else if (UserData.rival.currentWinGame > 2) {
			ResultDialog.show (false, UserData.player.currentWinGame);
			Table.gameNO = -1;
		}
	}

	private void onPlayerTimerComplete() {
		// Otherwise the local turn is finished automatically: roll if not yet rolled, play
		// randomly once the roll has finished, or set playRandomState 1 while the roll is still
		// running.
		if (Table.instance.activePlayer == 1) {
			//rival leaved the game
			onRivalLeftTable(null);
		} else {
			Table.instance.youCanPlay = false;
			if (!Table.instance.isDiceRolled) {
				Table.instance.playRandomState = 1;
				Table.instance.swipeStartPos = new Vector3 (Input.mousePosition.x, Input.mousePosition.y, 0);
				Table.instance.RollDice ();
			} else {
				if (Table.instance.isDiceRolledFinished) {
					Table.instance.playRandomState = 2;
					StartCoroutine(Table.instance.playRandom());  
				} else {
					Table.instance.playRandomState = 1;
				}
			}
		}
	}
}
