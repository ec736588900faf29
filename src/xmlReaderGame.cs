using UnityEngine;

/// <summary>
/// The level's strings: the menu's and those only a level shows.
/// </summary>
public class xmlReaderGame : xmlReader {

    public string _txtInfo, _txtHint, _txtOk, _txtCancel, _txtHealth, _txtKilled, _txtKey, _txtMedicine, _txtFlight, _txtBattery;
    public string _txtTimeLeft, _txtPause, _txtContinue, _txtRestart, _txtQuit, _txtQuitText, _txtLevelFailed, _txtLevelCompleted;
    public string _txtTime, _txtScore, _txtOpen, _txtLocked, _txtLockedFindKey, _txtFindBattery, _txtFindFlashLight, _txtFindMedicine;
    public string _txtPass, _txtTake;
}
