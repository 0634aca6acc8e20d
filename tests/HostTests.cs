/*
 * Drives the game's scenes through TestHost, which starts a scene, advances simulated time and
 * sends named commands or gestures, then checks scene names, dialog fields, static settings and
 * the text Host.screen() returns. Each test begins with TestHost.start, and the waits passed to
 * press or run must cover each dialog's show or hide tween before the next assertion. The online
 * actions here end at a login prompt, or at a login that leaves the player disconnected.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HostTests
{
	private static string scene
	{
		get { return SceneManager.GetActiveScene().name; }
	}

	/// <summary>
	/// The splash lasts between 7.5 and 9 simulated seconds. A tap at 0.2 s starts the transition
	/// at once, and its overlay is mid-fade on both sides of the scene switch, then destroyed.
	/// Engine.errors must stay empty across both runs.
	/// </summary>
	[Fact]
	public void splashEndsInTheMenuAndATapSkipsThroughTheTransition()
	{
		TestHost.start("Splash");
		TestHost.run(7.5f);
		Assert.Equal("Splash", scene);
		TestHost.run(1.5f);
		Assert.Equal("MenuScene", scene);
		Assert.Contains("Play Online", Host.screen());

		TestHost.start("Splash");
		TestHost.press("tap", 0.2f);
		Assert.InRange(GameObject.Find("SceneTransition").GetComponent<SceneTransition>().selfImage.color.a, 0.2f, 0.8f);
		TestHost.run(0.4f);
		Assert.Equal("MenuScene", scene);
		Assert.InRange(GameObject.Find("SceneTransition").GetComponent<SceneTransition>().selfImage.color.a, 0.2f, 0.99f);
		TestHost.run(0.5f);
		Assert.Null(GameObject.Find("SceneTransition"));
		Assert.Empty(Engine.errors);
	}

	[Fact]
	public void matchWithFriendsSwitchFollowsAndKeepsTheSetting()
	{
		TestHost.start("MenuScene");
		// Setting the static flag before a reload shows that the switch takes its initial state
		// from Common.isMatchFacebook.
		Common.isMatchFacebook = true;
		SceneManager.LoadScene("MenuScene");
		TestHost.run(0.1f);
		SwitchButton _switch = GameObject.Find("SwitchButtonMatchFacebook").GetComponent<SwitchButton>();
		Assert.True(_switch.isOn);

		// The switch's own click and the menu handler are sent separately. After both, the knob
		// sits at x = 55, and a reload shows the off state again.
		Host.command("SwitchButton.onButtonClick");
		TestHost.press("StartMenu.onMatchFacebookSwitchClicked SwitchButtonMatchFacebook", 0.4f);
		Assert.False(Common.isMatchFacebook);
		Assert.Equal(55f, _switch.indicator.anchoredPosition.x, 2);
		SceneManager.LoadScene("MenuScene");
		TestHost.run(0.1f);
		Assert.False(GameObject.Find("SwitchButtonMatchFacebook").GetComponent<SwitchButton>().isOn);
	}

	[Fact]
	public void messageDialogAnswersOnceAfterItsHideTween()
	{
		TestHost.start("MenuScene");
		int _ok = 0, _cancel = 0;
		MessageDialog.show("WARNING", "OK", "CANCEL", "WARNING").onOkSelected(() => _ok++).onCancelSelected(() => _cancel++);
		Assert.Contains("Cancel", Host.screen());
		// Two OK presses give one callback, and only after the 0.3 s hide tween.
		TestHost.press("MessageDialog.okClicked");
		TestHost.press("MessageDialog.okClicked");
		Assert.Equal(0, _ok);
		TestHost.run(0.3f);
		Assert.Equal((1, 0), (_ok, _cancel));
		Assert.Null(GameObject.Find("MessageDialog"));

		MessageDialog.show("WARNING", "OK", "CANCEL", "WARNING").onOkSelected(() => _ok++).onCancelSelected(() => _cancel++);
		TestHost.press("MessageDialog.cancelClicked", 0.4f);
		Assert.Equal((1, 1), (_ok, _cancel));

		// With an empty OK text, the OK, Cancel and title rows are hidden and the dialog closes
		// itself. OK has not fired after 5 s, fires once (1 to 2) within the next 0.4 s, and the
		// destroyed dialog then compares false.
		MessageDialog _dialog = MessageDialog.show("WARNING", string.Empty).onOkSelected(() => _ok++);
		Assert.False(_dialog.okText.transform.parent.gameObject.activeSelf);
		Assert.False(_dialog.cancelText.transform.parent.gameObject.activeSelf);
		Assert.False(_dialog.titleText.transform.parent.gameObject.activeSelf);
		TestHost.run(5f);
		Assert.Equal(1, _ok);
		TestHost.run(0.4f);
		Assert.Equal((2, 1), (_ok, _cancel));
		Assert.False(_dialog);
	}

	[Fact]
	public void warningDialogShowsItsTranslatedTextAndGoesAway()
	{
		TestHost.start("MenuScene");
		Common.selectedLang = "tr";
		WarningDialog.show("NO_MOVES_POSSIBLE", 1f);
		// The press of "wait 0.5" returns the screen text half a second in; the key is shown in
		// Turkish.
		Assert.Contains("Oynanabilecek hamle yok.", TestHost.press("wait 0.5"));
		TestHost.run(1f);
		Assert.Null(GameObject.Find("WarningDialog"));
	}

	[Fact]
	public void activityIndicatorGoesOnATapOnlyAfterFiveSeconds()
	{
		TestHost.start("MenuScene");
		ActivityIndicator.show();
		// A tap at 1 s is ignored; after 5 s in total, a tap hides the indicator.
		TestHost.press("tap", 1f);
		Assert.NotNull(GameObject.Find("ActivityIndicator"));
		TestHost.run(4f);
		TestHost.press("tap", 0.4f);
		Assert.Null(GameObject.Find("ActivityIndicator"));
	}

	[Fact]
	public void onlineActionsAskToLogInAndAFailedLoginStaysLoggedOut()
	{
		TestHost.start("MenuScene");
		// Each entry is a command sequence that must end at the login prompt. The fifth entry
		// relies on the level dialog opened by the fourth staying open after its prompt is
		// cancelled.
		string[][] _cases =
		{
			new[] { "StartMenu.onOnlinePlayClicked" }, new[] { "StartMenu.onRankingsClick" }, new[] { "StartMenu.onWatchVideoClick" },
			new[] { "StartMenu.onOfflinePlayClicked", "SelectAIDialog.onLevelSelect 3" }, new[] { "SelectAIDialog.onLevelSelect 4" },
			new[] { "StartMenu.onSettingsClick", "BoardLockItem.onBuyClicked" }
		};
		foreach (string[] _commands in _cases)
		{
			foreach (string _command in _commands)
			{
				TestHost.press(_command, 0.7f);
			}
			Assert.Equal("You need to log in first. Log in now?", MessageDialog.m_instance.messageText.text);
			Assert.Contains("You need to log in first. Log in now?", Host.screen());
			TestHost.press("MessageDialog.cancelClicked", 0.4f);
			Assert.False(MessageDialog.m_instance);
		}

		// Accepting starts a login under the activity indicator; a second later it is gone and
		// nothing is connected.
		TestHost.press("StartMenu.onOnlinePlayClicked", 0.4f);
		TestHost.press("MessageDialog.okClicked", 0.34f);
		Assert.NotNull(GameObject.Find("ActivityIndicator"));
		TestHost.run(1f);
		Assert.Null(GameObject.Find("ActivityIndicator"));
		Assert.False(UserData.player.connected);
		Assert.False(SocketNode.isConnected());
	}

	[Fact]
	public void selectAIDialogCancelsOrAnswersTheLevel()
	{
		TestHost.start("MenuScene");
		// -1 marks no level chosen, so an unchanged value shows cancel set nothing. Levels 1 and
		// 2, unlike 3 and 4, start the game without a login.
		Table.AILevel = -1;
		TestHost.press("StartMenu.onOfflinePlayClicked", 0.4f);
		TestHost.press("SelectAIDialog.cancelClicked", 1.2f);
		Assert.False(SelectAIDialog.m_instance);
		Assert.Equal(-1, Table.AILevel);
		Assert.Equal("MenuScene", scene);

		foreach (int _level in new[] { 1, 2 })
		{
			TestHost.start("MenuScene");
			TestHost.press("StartMenu.onOfflinePlayClicked", 0.4f);
			TestHost.press("SelectAIDialog.onLevelSelect " + _level, 1.2f);
			Assert.Equal(_level, Table.AILevel);
			Assert.Equal("Scene", scene);
		}
	}

	[Fact]
	public void settingsDialogKeepsLanguageAutoDiceAndBoard()
	{
		TestHost.start("MenuScene");
		Assert.Contains("Language", TestHost.press("StartMenu.onSettingsClick", 0.7f));
		SettingsDialog _dialog = SettingsDialog.m_instance;
		// One press switches English to Turkish, and the returned screen is already translated,
		// credit line included.
		string _screen = TestHost.press("SettingsDialog.onSelectLanguageClick");
		Assert.Equal("tr", Common.selectedLang);
		Assert.Contains("Dil", _screen);
		Assert.Contains("Türkçe", _screen);
		Assert.Contains("0 kredi kaldı", _screen);

		TestHost.press("SwitchButton.onButtonClick");
		TestHost.press("SettingsDialog.onAutoDiceSwitchClicked SwitchButtonAutoDice");
		Assert.True(Common.isAutoDiceRoll);

		// Boards 0 and 1 have no lock; boards 2 to 7 have one each.
		Assert.Equal(new[] { 0, 0, 1, 1, 1, 1, 1, 1 }, Enumerable.Range(0, 8).Select(i => _dialog.boardContent.GetChild(i).GetComponentsInChildren<BoardLockItem>().Length));
		// Slides are relative and clamped to 0..7: 0+1 = 1, 1+10 clamps to 7, 7-20 clamps to 0,
		// 0+3 = 3. Cancel then leaves board 0.
		foreach ((int _slide, int _board) in new[] { (1, 1), (10, 7), (-20, 0), (3, 3) })
		{
			TestHost.press("SettingsDialog.onSlideBoardClick " + _slide);
			Assert.Equal(_board, UserData.player.selectedBoard);
		}
		TestHost.press("SettingsDialog.cancelClicked", 0.7f);
		Assert.Equal(0, UserData.player.selectedBoard);
		Assert.False(SettingsDialog.m_instance);
	}

	[Fact]
	public void shopDialogPricesPacksVideoAndInvite()
	{
		TestHost.start("MenuScene");
		TestHost.press("ProfilePage.onShopButtonClick", 0.7f);
		Assert.Equal(new[] { "5 credits - $0.99", "20 credits - $3.99", "50 credits - $9.99", "100 credits - $19.99", "Watch a video, earn 1 credit", "Invite friends, earn 1 credit" },
			ShopDialog.m_instance.priceTexts.Select(_text => _text.text));
		// Unpaid, a purchase adds nothing and leaves no indicator; with paidForTests, the 20 pack
		// adds 20 and offer 1 adds one.
		TestHost.press("ShopDialog.onBuyCreditClick 5", 0.5f);
		Assert.Equal(0, UserData.player.credits);
		Assert.Null(GameObject.Find("ActivityIndicator"));
		IAPUtils.instance.paidForTests = true;
		TestHost.press("ShopDialog.onBuyCreditClick 20", 0.5f);
		Assert.Equal(20, UserData.player.credits);
		TestHost.press("ShopDialog.onOfferCreditClick 1");
		Assert.Equal(21, UserData.player.credits);
		Assert.Contains("You need to log in with Facebook first.", TestHost.press("ShopDialog.onOfferCreditClick 2", 0.4f));
	}

	[Fact]
	public void infoDialogShowsTheRulesOfTheLanguageAndCloses()
	{
		TestHost.start("MenuScene");
		Common.selectedLang = "tr";
		// The rules text follows the language at open time; in English, textTR is inactive.
		string _screen = TestHost.press("StartMenu.onInfoClick", 0.7f);
		Assert.Contains("Her oyuncu 15 pulunu", _screen);
		Assert.DoesNotContain("Each player moves", _screen);
		TestHost.press("InfoDialog.cancelClicked", 0.7f);
		Assert.False(InfoDialog.m_instance);
		Common.selectedLang = "en";
		Assert.Contains("Each player moves 15 checkers", TestHost.press("StartMenu.onInfoClick", 0.7f));
		Assert.False(InfoDialog.m_instance.textTR.activeSelf);
	}

	[Fact]
	public void profileDialogShowsStatsAndTogglesSignIn()
	{
		TestHost.start("MenuScene");
		UserData.player.won = 3;
		UserData.player.lost = 1;
		UserData.player.xp = 1234567;
		string _screen = TestHost.press("ProfilePage.onProfileClick", 1.7f);
		ProfileDialog _dialog = ProfileDialog.m_instance;
		// 3 wins and 1 loss give 3/4 = 0.75 for the first bar, and 450 and 150 for bars 3 and 4,
		// the same 3:1 split. The xp prints with dots between thousands. The login button toggles.
		Assert.Equal(0.75f, _dialog.allBars[0].fillAmount, 3);
		Assert.Equal(0.235f, _dialog.allBars[1].fillAmount, 3);
		Assert.Equal(450f, _dialog.allBars[3].rectTransform.sizeDelta.x, 1);
		Assert.Equal(150f, _dialog.allBars[4].rectTransform.sizeDelta.x, 1);
		Assert.Equal(new[] { "4", "4", "3", "1" }, _dialog.allBarTexts.Select(_text => _text.text));
		Assert.Equal("1.234.567 points", _dialog.profilePoints.text);
		Assert.All(_dialog.badgeImages, _badge => Assert.False(_badge.gameObject.activeSelf));
		Assert.Contains("No badges yet", _screen);

		TestHost.press("ProfileDialog.onLoginWithFacebookClick");
		Assert.True(FacebookUtils.instance.isFBLoggedIn);
		Assert.True(_dialog.logoutFacebookButton.activeSelf);
		TestHost.press("ProfileDialog.onLoginWithFacebookClick");
		Assert.False(FacebookUtils.instance.isFBLoggedIn);
	}

	[Fact]
	public void keySWritesTheBlankScreenshot()
	{
		TestHost.start("MenuScene");
		// The file goes one folder above Application.dataPath. It is deleted first, so its
		// existence afterwards proves this command wrote it.
		string _path = Path.GetFullPath(Application.dataPath + "/../s.png");
		File.Delete(_path);
		Host.command("key S");
		Assert.True(File.Exists(_path));
		File.Delete(_path);
	}
}
