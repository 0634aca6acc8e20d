/*
 * Fills one weekly ranking row with a rank such as "4.", the name and separator-formatted points,
 * then sets the avatar. With no Facebook id it uses a built-in texture chosen by the 1-based
 * avatar id; otherwise it loads a picture asynchronously through FacebookUtils.
 */
using UnityEngine;
using UnityEngine.UI;

public class WeeklyItem : MonoBehaviour {

    public RectTransform rect;
    public Text noText;
    public RawImage avatarRawImage;
    public Text nameText;
    public Text pointText;
	
    public void init(int _no, string _name, string _fbid, int _points, int _avatarId) {
        noText.text = _no + ".";
        nameText.text = _name;
        pointText.text = Common.addSeperator(_points);

        if(_fbid == string.Empty) {
            avatarRawImage.texture = PrefabsCache.instance.avatarTextures[_avatarId - 1];
        } else {
            FacebookUtils.instance.getProfileImage(_fbid, getProfileImageResponse);
        }
    }

    private void getProfileImageResponse(Texture2D _image, string path) {
        avatarRawImage.texture = _image;
    }
}
