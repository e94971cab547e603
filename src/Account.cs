/*
 * Holds the player's saved progress in one lasting component: currencies, unlocked levels,
 * selected ships and several upgrade data objects. On enable, the surviving instance sets up
 * ZPlayerPrefs and loads every value; on disable, it saves them back. NewGame resets two values
 * and saves at once. Plain values are stored as ints, while the data objects are XML-serialized
 * into strings under fixed keys that SaveData and LoadData must keep in step.
 */
using System.Xml.Serialization;
using UnityEngine;
using XMLDATA.Serialize;

public class Account : MonoBehaviour
{
    /// <summary>
    /// Set by the first Account to wake; later copies destroy their GameObject in Awake.
    /// </summary>
    public static Account instance;
    public int SaveFileNumber;
    public int MenuTutShown;
    public int SaveGameMade;

    protected AudioValues _AudioValues;
    protected HQBought _HQBought;
    protected TowerLevels _TowerLevels;
    protected Abilitys _AbilityData;
    protected FlagShipLevels _FlagShipLevels;

    protected int _InGameCurrency;
    protected int _IAPGameCurrency;
    /// <summary>
    /// Starts at 1 before any load, but LoadData overwrites it from storage and NewGame sets it to
    /// 0.
    /// </summary>
    protected int _LevelsUnlocked = 1;
    protected int _HQShipType;
    protected int _SelectedFlagShip;
    public bool DidNotLoadTest;
    public int LevelsUnlocked
    {
        get { return _LevelsUnlocked; }
        set { _LevelsUnlocked = value; }
    }

    public AudioValues audioValues
    {
        get { return _AudioValues; }
        set { _AudioValues = value; }
    }

    public HQBought hqBought
    {
        get { return _HQBought;}
        set { _HQBought = value;}
    }
    public TowerLevels towerLevel
    {
        get { return _TowerLevels; }
        set { _TowerLevels = value; }
    }

    public Abilitys AbilityData
    {
        get { return _AbilityData; }
        set { _AbilityData = value; }
    }

    public FlagShipLevels flagshipLevels
    {
        get { return _FlagShipLevels;}
        set { _FlagShipLevels = value;}
    }

    public int InGameCurrency
    {
        get { return _InGameCurrency;}
        set { _InGameCurrency = value;}
    }
    public int IAPGameCurrency
    {
        get { return _IAPGameCurrency;}
        set { _IAPGameCurrency = value;}
    }

    public int HQShipType
    {
        get { return _HQShipType;}
        set { _HQShipType = value;}
    }
    public int SelectedFlagShip
    {
        get { return _SelectedFlagShip;}
        set { _SelectedFlagShip = value;}
    }

    public bool CanShowAd
    {
        // Stored as 1 or 0 with 1 passed as the read fallback, and only a stored 1 reads as true.
        get { return ZPlayerPrefs.GetInt("CanShowAd", 1) == 1; }
        set { ZPlayerPrefs.SetInt("CanShowAd", value ? 1 : 0); }
    }

void Awake()
{
    // Unity runs Awake before OnEnable, so a duplicate is already not the instance when OnEnable
    // and OnDisable check it, and it neither loads nor overwrites saved data.
    if (!instance)
    {
        instance = this;
    }
    else
    {
        Destroy(gameObject);
    }
    DontDestroyOnLoad(this);
}

public void NewGame(int SaveFile)
{
    // Only currency and unlocked levels are reset here; every other value keeps whatever is in
    // memory and is saved along with them.
    InGameCurrency = 300;
    LevelsUnlocked = 0;
    SaveData(SaveFile);
}
public void OnEnable()
{
    if (instance == this)
    {
        // Called before LoadData because every read in LoadData goes through ZPlayerPrefs.
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");
        LoadData(SaveFileNumber);
    }

}
public void OnDisable()
{
        if (instance == this)
            SaveData(SaveFileNumber);
}

public void SaveData(int SaveFile=0)
{
    // The save file number appears only in the log message; the keys written are the same for
    // every number.
    string _SaveFileNumber = SaveFile.ToString();

    ZPlayerPrefs.SetInt("SaveGameMade", SaveGameMade);
    ZPlayerPrefs.SetInt("MenuTut", MenuTutShown);
    ZPlayerPrefs.SetInt("LevelsUnlocked", _LevelsUnlocked);
    ZPlayerPrefs.SetInt("CurrentFlagShip", _SelectedFlagShip);
    // Each key here must match the one read in LoadData, including CurrentFlagShip for the
    // selected flagship and HQShip for the HQ ship type.
    ZPlayerPrefs.SetString("TowerLevels", SerializeToString.XmlSerializeToString(towerLevel));
    ZPlayerPrefs.SetString("HQBought", SerializeToString.XmlSerializeToString(_HQBought));
    ZPlayerPrefs.SetString("AbilityData", SerializeToString.XmlSerializeToString(_AbilityData));
    ZPlayerPrefs.SetInt("InGameCurrency", _InGameCurrency);
    ZPlayerPrefs.SetInt("IAPGameCurrency", _IAPGameCurrency);
    ZPlayerPrefs.SetString("FlagShipLevels", SerializeToString.XmlSerializeToString(_FlagShipLevels));
    ZPlayerPrefs.SetString("AudioValues", SerializeToString.XmlSerializeToString(_AudioValues));
    ZPlayerPrefs.SetInt("HQShip", _HQShipType);

    Debug.Log("Saved Data: Savefile: " + _SaveFileNumber);
}

    public void SaveAudioSettings()
    {
        // Writes the same key SaveData uses, so audio settings can be stored without rewriting the
        // rest of the progress.
        ZPlayerPrefs.SetString("AudioValues", SerializeToString.XmlSerializeToString(_AudioValues));
    }

    public void LoadData(int SaveFile)
{
    
    DidNotLoadTest = true;
    string _SaveFileNumber = SaveFile.ToString();

    SaveGameMade = ZPlayerPrefs.GetInt("SaveGameMade");
    MenuTutShown = ZPlayerPrefs.GetInt("MenuTut");
     _LevelsUnlocked = ZPlayerPrefs.GetInt("LevelsUnlocked");
     SelectedFlagShip = ZPlayerPrefs.GetInt("CurrentFlagShip");

    // When deserialization yields null, a new default object is used instead, so these fields hold
    // an object after every load.
    _TowerLevels = SerializeToString.XmlDeserializeFromString<TowerLevels>(ZPlayerPrefs.GetString("TowerLevels")) ?? new TowerLevels();
     _HQBought = SerializeToString.XmlDeserializeFromString<HQBought>(ZPlayerPrefs.GetString("HQBought")) ?? new HQBought();
     _AbilityData = SerializeToString.XmlDeserializeFromString<Abilitys>(ZPlayerPrefs.GetString("AbilityData")) ?? new Abilitys();
     _InGameCurrency = ZPlayerPrefs.GetInt("InGameCurrency");
     _IAPGameCurrency = ZPlayerPrefs.GetInt("IAPGameCurrency");
     _FlagShipLevels = SerializeToString.XmlDeserializeFromString<FlagShipLevels>(ZPlayerPrefs.GetString("FlagShipLevels")) ?? new FlagShipLevels();
    _AudioValues = SerializeToString.XmlDeserializeFromString<AudioValues>(ZPlayerPrefs.GetString("AudioValues")) ?? new AudioValues();
    _HQShipType = ZPlayerPrefs.GetInt("HQShip");


    Debug.Log("Loaded Data: Savefile: " + _SaveFileNumber);
    }
}
