using UnityEngine;
using System.Reflection;
using System.Xml;

/// <summary>
/// Holds every string the menu shows, in the current language, read from Resources/languages.xml.
/// </summary>
public class xmlReader : MonoBehaviour {

    public int _currentLanguage;

    public string _txtPlay, _txtSettings, _txtHighscores, _txtExit, _txtQuitCont, _txtYes, _txtNo;
    public string _txtAudio, _txtOn, _txtOff, _txtLanguage, _txtlanguageName, _txtGfx, _txtLow, _txtMedium, _txtHigh, _txtVeryHigh;
    public string _txtSensitivity, _txtSave, _txtBack, _txtUnlock, _txtSelect, _txtSelected, _txtDamage, _txtAmmo;
    public string _txtTotalScore, _txtCash, _txtWarningNot, _txtWarningCont, _txtLevel, _txtBestScore, _txtLoading;

    void Awake()
    {
        _currentLanguage = PlayerPrefs.GetInt("lang");
        setTexts();
    }

    /// <summary>
    /// Fills every _txt field from the language element number _currentLanguage, each from the
    /// child named as the field less "_txt".
    /// </summary>
    public void setTexts()
    {
        XmlDocument doc = new XmlDocument();
        doc.LoadXml(Resources.Load<TextAsset>("languages").text);
        XmlNode language = doc.DocumentElement.SelectNodes("language")[_currentLanguage];
        foreach (FieldInfo field in GetType().GetFields())
        {
            if (field.Name.StartsWith("_txt"))
            {
                field.SetValue(this, language[field.Name.Substring(4)].InnerText);
            }
        }
    }
}
