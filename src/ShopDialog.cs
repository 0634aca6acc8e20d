/*
 * Shows a shop of credit packs and free offers, and credits the player after a store purchase or a
 * rewarded ad. Each grant emits buyCredits with the amount over the socket, adds it to
 * UserData.player.credits and refreshes the profile page. A pack purchase takes two steps:
 * onBuyCreditClick keeps the amount in purchasedCredits, and onPurchaseComplete reads it when the
 * store answers.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


public class ShopDialog : MonoBehaviour
{
    public static ShopDialog m_instance;

    public Image bgrImage;
    public RectTransform insideRect;
    public RectTransform cancelButtonRect;

    private bool isHiding;

    private int purchasedCredits;

    private float tweenDuration = 0.3f;

    public Text[] priceTexts;

    private static ShopDialog getInstance() {
        if (m_instance == null) {
            m_instance = Instantiate(PrefabsCache.instance.shopDialogPrefab);
            m_instance.name = "ShopDialog";
            GameObject go = GameObject.Find ("Canvas");
            m_instance.transform.SetParent (go.transform);
            m_instance.transform.SetAsLastSibling();
            m_instance.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0f, 0f);
            m_instance.GetComponent<RectTransform>().sizeDelta = new Vector2 (0f, 0f);
            m_instance.transform.localScale = new Vector3 (1f, 1f, 1f);
        }
        return m_instance;
    }

    public static ShopDialog show() {
        if (m_instance != null)
            m_instance = null;
        return getInstance().showClass();
    }

    public ShopDialog showClass() {
        isHiding = false;

        bgrImage.color = new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0);
        bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 1), tweenDuration);

        insideRect.transform.localScale = Vector3.zero;
        insideRect.transform.DOScale(1, tweenDuration).SetDelay(tweenDuration).SetEase(Ease.OutBounce);

        cancelButtonRect.transform.localScale = Vector3.zero;
        cancelButtonRect.transform.DOScale(1, tweenDuration).SetDelay(tweenDuration).SetEase(Ease.OutBounce);
        
        // Slots 0 to 3 map to packs of 5, 20, 50 and 100 credits. Slot 2, for instance, shows
        // SHOP_CREDITS with 50 and the store's localized price for the product "50credits".
        for (int i = 0; i < 4; i++) {
            int credits = 5;
            if (i == 1) {credits = 20;}
            if (i == 2) {credits = 50;}
            if (i == 3) {credits = 100;}
            priceTexts[i].text = Lang.getText("SHOP_CREDITS", credits, IAPUtils.instance.getProductLocalizedString(credits + "credits"));
        }
        
        // Slots 4 and 5 hold the one-credit video and invite offers, so priceTexts needs at least
        // six entries.
        priceTexts[4].text = Lang.getText("SHOP_WATCH_VIDEO", 1);
        priceTexts[5].text = Lang.getText("SHOP_INVITE_FRIENDS", 1);
            
        return this;
    }

    public void onBuyCreditClick(int _value) {
        ActivityIndicator.show();
        // _value must match a pack size because it becomes the product id; for example, 20 gives
        // "20credits".
        IAPUtils.instance.purchaseItem(_value + "credits", onPurchaseComplete);
        purchasedCredits = _value;
    }

    private void onPurchaseComplete(bool _result, JSONObject _data) {
        // On failure nothing is granted and the activity indicator is hidden.
        if (_result) {
            JSONObject message = new JSONObject(JSONObject.Type.OBJECT);
            message.AddField("amount", purchasedCredits);
            SocketNode.emit("buyCredits", message);
            
            UserData.player.credits += purchasedCredits;
            StartMenu.instance.profilePage.show(true);
        } else {
            ActivityIndicator.hide();
        }
        ActivityIndicator.hide();
    }

    public void onOfferCreditClick(int _value) {

        // A value of 1 plays a rewarded ad. Any other value goes to the friend invite, which first
        // requires a Facebook login.
        if (_value == 1)
        {
            AdsManager.instance.ShowRewardedAd(onAfterRewardedVideo);
        }
        else if (FacebookUtils.instance.isFBLoggedIn) 
        {
            FacebookUtils.instance.fbInvite();
        } else 
        {
            MessageDialog.show("FIRST_YOU_NEED_TO_LOGIN_WITH_FACEBOOK", "OK", string.Empty, string.Empty, true);
        }
    }

    private void onAfterRewardedVideo(bool _state)
    {
        // Only a true result grants the single credit, using the same emit, add and refresh steps
        // as a purchase.
        if (_state)
        {
            JSONObject message = new JSONObject(JSONObject.Type.OBJECT);
            message.AddField("amount", 1);
            SocketNode.emit("buyCredits", message);
            UserData.player.credits += 1;
            StartMenu.instance.profilePage.show(true);
        }
    }

    public void cancelClicked() {
        // Repeated cancel taps during the close animation are ignored.
        if (isHiding)
            return;

        hideClass();
    }

    private void hideClass() {
        isHiding = true;

        insideRect.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);
        cancelButtonRect.transform.DOScale(0, tweenDuration).SetEase(Ease.InBack);

        // Destroy runs after the background fade, which waits tweenDuration for the panel and
        // button to shrink first.
        bgrImage.DOColor(new Color(bgrImage.color.r, bgrImage.color.g, bgrImage.color.b, 0), tweenDuration).SetDelay(tweenDuration).OnComplete(onHideComplete);
    }

    private void onHideComplete() {
        Destroy(gameObject);
    }
}
