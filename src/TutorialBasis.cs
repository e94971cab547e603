using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//Struktur dasar untuk tutorial
[System.Serializable]
public class TutorialInfo
{
    //Melakukan kategory untuk di dashboard
    [Header("Settings")]
    public TutorialType Type;

    //Struktur untuk InfoBox
    [Header("Information")]
    public string InfoBoxTop;
    /// <summary>
    /// Top text is only used by InfoBox steps; Narrator steps use Information alone.
    /// </summary>
    public string Information;

    [Header("Position Data For InfoBox")]
    public Transform TutPosition;
    /// <summary>
    /// TutPosition and ArrowPosition are read for InfoBox steps and must then be set.
    /// </summary>
    public Transform ArrowPosition;
    public Vector3 ArrowRotation;

    //Jika support object ingin di aktifkan
    [Header("Activate Special Object")]
    public bool UseSpecialObject;
    /// <summary>
    /// Index into SpecialObjects; -1 means none and must be changed whenever UseSpecialObject is
    /// true.
    /// </summary>
    public int SpecialObjectListNum = -1;
}

//Mengatur UI untuk menghilangkan missmatch pada object data untuk narrator tutorial
//Mengatur tutorial pada posisinya masing -masing
//Trigerring Event

//Untuk melihat bagaimana tampilan tutorialnya di Editor
[ExecuteInEditMode] 
public class TutorialBasis : MonoBehaviour
{

    //Basis
    //Object Untuk mengatur UI tutorial
    [Header("Objects InfoBox")]
    public Text InfoBoxTopText;
    public Text InfoBoxBottomText;
    public Transform InfoBoxObject;
    public Transform InfoBoxArrow;

    [Header("Objects Narrator")]
    public Text NarratorText;
    public Transform NarratorObject;

    //Button untuk next tutorial data
    [Header("Buttons")]
    public Button InfoBoxNext;
    public Button NarratorNext;

    //Data Pada Tutorial yang di tampilkan
    [Header("Tutorial Settings")]
    public TutorialType CurrentTutorialType;
    public int CurrentTutorialDataNum = 0;

    [Header("Tutorial Editor")]
    public bool ActivatePlacement;
    public int SetPlacementForInfoBox = -1;

    //SpecialObject as in aditional action like to open menu for example
    [Header("SpecialObjects")]
    public List<GameObject> SpecialObjects = new List<GameObject>();

    //Untuk Mengatur tutorial yang ada pada story lines ini
    [Header("Data")]
    public List<TutorialInfo> TutorialData = new List<TutorialInfo>();

    //Obect SpecialObject
    private int LastSpecialObjectIndexNum = -1;
    /// <summary>
    /// Remembers the last shown special object so it can be hidden when a later step uses none.
    /// </summary>
    private bool SpecialObjectIsActive = false;

    //Mengatur letak tutorialnya untuk di awal
    public virtual void Start()
    {
        //Event Button untuk NarratorBox
        InfoBoxNext.onClick.AddListener(() => ContinueTutorial());
        NarratorNext.onClick.AddListener(() => ContinueTutorial());

        //Tutorial di setting ke none atau disable
        CurrentTutorialType = TutorialType.None;
        // Type is set to None first so TutTypeToShow sees a change and switches the UI for step
        // one.
        NextInfo();
    }

    //Next tutorial karena button di panggil
    public virtual void ContinueTutorial()
    {
        // The last step hides the tutorial instead of moving on; with an empty TutorialData, Start
        // already fails at index 0.
        if (CurrentTutorialDataNum != (TutorialData.Count - 1))
        {
            // Steps run in list order, with no skipping or going back.
            CurrentTutorialDataNum = CurrentTutorialDataNum + 1;
            NextInfo();
        }
        else
        {
            //Disable tut
            TutTypeToShow(TutorialType.None);
        }
    }

    //Untuk mengatur data pada InfoBox
    public virtual void NextInfo()
    {
        //Mengambil dua tutorial yang sekarang
        TutorialInfo currentTuts = TutorialData[CurrentTutorialDataNum];

        //Mengatur tutorial mana yang di tampilkan
        TutTypeToShow(currentTuts.Type);

        //Memilih untuk menggunakan special object
        //Jika tidak
        //Disable object specialnya 
        if (currentTuts.UseSpecialObject == true)
        {
            SpecialObjectIsActive = true;
            LastSpecialObjectIndexNum = currentTuts.SpecialObjectListNum;
            // A new special object is shown while the previous one stays active unless a step
            // without one comes in between.
            ShowSpecialObject(true, LastSpecialObjectIndexNum);
        }
        else
        {
            //Disabling
            if (SpecialObjectIsActive == true)
            {
                SpecialObjectIsActive = false;
                // Only the last special object is hidden, so two steps in a row with different
                // objects leave the first one on.
                ShowSpecialObject(false, LastSpecialObjectIndexNum);
            }
        }

        switch (currentTuts.Type)
        {
            case TutorialType.InfoBox:
                //Mengatur tutorial
                InfoBoxTopText.text = currentTuts.InfoBoxTop;
                InfoBoxBottomText.text = currentTuts.Information;
                //Mengatur letak UI
                InfoBoxObject.position = currentTuts.TutPosition.position;
                InfoBoxArrow.position = currentTuts.ArrowPosition.position;
                InfoBoxArrow.eulerAngles = currentTuts.ArrowRotation;
                break;

            case TutorialType.Narrator:
                //Mengatur tutorial bagimana caranya menperlihatkan tipe tipe yang berbeda pada JSON
                NarratorText.text = currentTuts.Information;
                break;
        } 
    }

    //Mengatur tutorial mana yang akan di tampilkan
    public virtual void TutTypeToShow(TutorialType newType)
    {
        //Mengatur untuk apa type yang di tampilkan dan apa buttonnya currennt type terupdate
        if (newType != CurrentTutorialType)
        {
            // Panels switch only on a type change, so consecutive steps of one type just swap
            // text.
            CurrentTutorialType = newType;

            switch (CurrentTutorialType)
            {
                case TutorialType.None:
                    InfoBoxObject.gameObject.SetActive(false);
                    InfoBoxArrow.gameObject.SetActive(false);
                    NarratorObject.gameObject.SetActive(false);
                    InfoBoxNext.gameObject.SetActive(false);
                    NarratorNext.gameObject.SetActive(false);
                    break;

                case TutorialType.InfoBox:
                    InfoBoxObject.gameObject.SetActive(true);
                    InfoBoxArrow.gameObject.SetActive(true);
                    InfoBoxNext.gameObject.SetActive(true);
                    NarratorObject.gameObject.SetActive(false);
                    NarratorNext.gameObject.SetActive(false);
                    break;

                case TutorialType.Narrator:
                    InfoBoxObject.gameObject.SetActive(false);
                    InfoBoxArrow.gameObject.SetActive(false);
                    InfoBoxNext.gameObject.SetActive(false);
                    NarratorObject.gameObject.SetActive(true);
                    NarratorNext.gameObject.SetActive(true);
                    break;
            }
        }
    }

    public virtual void ShowSpecialObject(bool activateObject, int ListIndexNum)
    {
        // Throws for -1 or any index outside SpecialObjects.
        SpecialObjects[ListIndexNum].SetActive(activateObject);
    }
}
