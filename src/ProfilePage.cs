/*
 * Fills the player's on-screen profile card with name, credits and avatar, slides it in or out,
 * and opens the profile and shop dialogs from its buttons. When logged in to Facebook, the avatar
 * is fetched asynchronously; otherwise avatarTextures[5] is used.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ProfilePage : MonoBehaviour
{
	public RectTransform						rect;
	public RawImage								profileImage;
	public Text									profileText;
	public Text									creditsText;
	public RectTransform						creditsRemainingButton;
	private float								tweenDuration = 1f;

	public void show(bool _state)
	{
		// An empty username leaves the label's existing text.
		if (UserData.player.username != string.Empty)
		{
			profileText.text = UserData.player.username;
		}
		creditsText.text = Lang.getText("CREDITS_REMAINING", UserData.player.credits);

		if (FacebookUtils.instance.isFBLoggedIn)
		{
			FacebookUtils.instance.getProfileImage (FacebookUtils.instance.fbid, onFacebookProfileImageLoaded, string.Empty);
		}
		else
		{
			// When logged out, this also hides the logout button on an open ProfileDialog.
			if(ProfileDialog.m_instance != null)
			{
				ProfileDialog.m_instance.logoutFacebookButton.SetActive(false);
			}
			profileImage.texture = PrefabsCache.instance.avatarTextures[5];
		}

		// true tilts the card 15 degrees and moves the credits button to 0,0; false tilts it back
		// to 0 and moves the button to -400,400. Both start after a 2-second delay.
		if (_state)
		{
			rect.DORotate(new Vector3(0, 0, 15), tweenDuration).SetEase(Ease.OutBack).SetDelay(2);
			creditsRemainingButton.DOAnchorPos(new Vector2(0, 0), tweenDuration).SetDelay(2);
		}
		else
		{
			rect.DORotate(new Vector3(0, 0, 0), tweenDuration).SetEase(Ease.InBack).SetDelay(2);
			creditsRemainingButton.DOAnchorPos(new Vector2(-400, 400), tweenDuration).SetDelay(2);
		}
	}

	private void onFacebookProfileImageLoaded(Texture2D _texture2d, string _params)
	{
		// A null texture keeps the current avatar; a loaded one is also stored on UserData.player.
		if (_texture2d != null)
		{
			UserData.player.profileImage = _texture2d;
			profileImage.texture = _texture2d;
		}
	}

	public void onProfileClick()
	{
		ProfileDialog.show();
	}

	public void onShopButtonClick()
	{
		ShopDialog.show();
	}
}
