/*
 * Holds game-wide static state: an in-memory owned-board table, flags and a language code
 * persisted through SecuredPlayerPrefs, a fixed texture format, a digit-grouping formatter, and
 * configuration fields. Each persisted getter stores its default on first read when the key is
 * absent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Common : MonoBehaviour
{
    private static JSONObject m_ownedBoards;
    /// <summary>
    /// Built lazily with eight boolean entries, the first two owned; it lives only in memory, and
    /// buyBoard flips an entry by index.
    /// </summary>
    public static JSONObject ownedBoards
    {
        get 
        {
            if(m_ownedBoards == null)
            {
                m_ownedBoards = new JSONObject(JSONObject.Type.OBJECT);

                m_ownedBoards.Add(true);
                m_ownedBoards.Add(true);
                m_ownedBoards.Add(false);
                m_ownedBoards.Add(false);
                m_ownedBoards.Add(false);
                m_ownedBoards.Add(false);
                m_ownedBoards.Add(false);
                m_ownedBoards.Add(false);
            }

            return m_ownedBoards;
        }
        set 
        {
            m_ownedBoards = value; 
        }
    }

    public static void buyBoard(int _id)
    {
        ownedBoards[_id].b = true;
    }

    public static bool isMatchFacebook
    {
        get
        {
            if (!SecuredPlayerPrefs.HasKey("isMatchFacebook"))
            {
                SecuredPlayerPrefs.SetBool("isMatchFacebook", false);
            }

            return SecuredPlayerPrefs.GetBool("isMatchFacebook");
        }
        set
        {
            SecuredPlayerPrefs.SetBool("isMatchFacebook", value);
        }
    }

    public static bool isAutoDiceRoll
    {
        get
        {
            if (!SecuredPlayerPrefs.HasKey("isAutoDiceRoll"))
            {
                SecuredPlayerPrefs.SetBool("isAutoDiceRoll", false);
            }

            return SecuredPlayerPrefs.GetBool("isAutoDiceRoll");
        }
        set
        {
            SecuredPlayerPrefs.SetBool("isAutoDiceRoll", value);
        }
    }

    /// <summary>
    /// Setting the language also updates Lang.suffix; reading it, including the first read that
    /// stores en, does not.
    /// </summary>
    public static string selectedLang
    {
        get
        {
            if (!SecuredPlayerPrefs.HasKey("selectedLang"))
            {
                SecuredPlayerPrefs.SetString("selectedLang", "en");
            }

            return SecuredPlayerPrefs.GetString("selectedLang");
        }
        set
        {
            SecuredPlayerPrefs.SetString("selectedLang", value);
            Lang.suffix = value;
        }
    }

    public static TextureFormat preferedFormat
    {
        get
        {
            return TextureFormat.ETC2_RGB;
        }
    }

    /// <summary>
    /// Groups digits in threes with dots on the absolute value, restoring the minus sign at the
    /// end. suffixCount is the number of full groups, minus one when the length is an exact
    /// multiple of three, and each insert index subtracts i for dots already added to the right.
    /// Example: 1234567 has length 7, suffixCount 2; a dot at index 4 gives 1234.567, then at
    /// 8-6-1=1 gives 1.234.567. For 123456, 2 minus 1 gives 123.456.
    /// </summary>
    public static string addSeperator(int _value)
    {
        string _string = _value + string.Empty;

        if(_value < 0)
        {
            _string = (-1 * _value) + string.Empty;
        }

        int suffixCount = Mathf.FloorToInt(_string.Length / 3);

        if (_string.Length / 3f == Mathf.Floor(_string.Length / 3))
        {
            suffixCount--;
        }

        for (int i = 0; i < suffixCount; i++)
        {
            _string = _string.Insert(_string.Length - ((1 + i) * 3) - (i * 1), ".");
        }

        if(_value < 0)
        {
            _string = "-" + _string;
        }

        return _string;
    }

    /// <summary>
    /// The tables and credit amounts below are not assigned in this class and stay null or zero
    /// until set.
    /// </summary>
    public static int dailyInviteCount = 2;
    public static JSONObject boardPrices;
    public static JSONObject xpForWin;
    public static JSONObject xpForLost;
    public static int creditsForBot;
    public static int creditsForPlayer;
}
