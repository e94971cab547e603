using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Curtain screen built from two MenuAnim halves; direction false closes them, true opens them back
/// to startPos.
/// </summary>
public class TransitionScreen : MonoBehaviour
{
    //Untuk berapa lama menunggu sampai transisi selesai
    public float WaitTime;
    //Untuk mengontrol layar
    public GameObject Screen;
    //Target Posision untuk layar sisi kiri
    public Vector3 endPosition1;
    //Target layar sisi kanan
    public Vector3 endPosition2;
    public MenuAnim LeftSide;
    public MenuAnim RightSide;

    private Scene tranistionScene;
    private bool IsAnimFinshed=false;

    public void Awake()
    {
        //Posisi yang ada di MenuAnim
        endPosition1 = LeftSide.endPos;
        // Copies each half's closed position so the inspector fields mirror the MenuAnim end
        // positions.
        endPosition2 = RightSide.endPos;
        // Looked up by name in Awake, so the unload later needs a loaded scene called
        // "TransitionScreen".
        tranistionScene = SceneManager.GetSceneByName("TransitionScreen");
    }

    public void Start()
    {
        // The screen starts closed over the loading scene and reports ready after WaitTime.
        FinishedLoading();
    }

    public void OnEnable()
    {
        EventManager.OnGameLevelsLoaded += OnGameLevelsLoaded;
        EventManager.OnTransferScreenRestart += OnTransferScreenRestart;
    }

    public void OnDisable()
    {
        EventManager.OnGameLevelsLoaded -= OnGameLevelsLoaded;
        EventManager.OnTransferScreenRestart -= OnTransferScreenRestart;
    }

    private void OnTransferScreenRestart()
    {
        // Closes both halves again so the screen can be reused for another load.
        LeftSide.direction = false;
        RightSide.direction = false;
    }

    private void OnGameLevelsLoaded(bool unloadScene = false)
    {
        LeftSide.direction = true;
        RightSide.direction = true;

        // Arms Update to watch for both halves reaching startPos.
        IsAnimFinshed = true;
        //Mjeda time kmbali normal
        Time.timeScale = 1;
        if (unloadScene)
        {
            // The one-second delay gives the halves time to open before this scene goes away.
            StartCoroutine(UnloadThisScene(1.0f));
        }
    }

    public void Update()
    {
        //Ketika Selesai animasinya lallu update
        if (IsAnimFinshed)
        {
            // Exact Vector3 equality, so the halves must land on startPos and not stop just short
            // of it.
            if (LeftSide.transform.position == LeftSide.startPos && RightSide.transform.position == RightSide.startPos)
            {
                EventManager.TransferScreenIsFinished();
                // Cleared so the finished event fires once per opening.
                IsAnimFinshed = false;
            }
        }
    }

    //Ketika scene terload kursen akan menutup layar
    public void FinishedLoading()
    {
        //Memposisikan ke akhi animasi
        LeftSide.transform.localPosition = LeftSide.endPos;
        // Snaps both halves to the closed position with no animation, so the screen is covered
        // from the first frame.
        RightSide.transform.localPosition = RightSide.endPos;
        //Memunculkan screen
        Screen.SetActive(true);
        //Logika untuk animasi
        LeftSide.direction = false;
        RightSide.direction = false;
        StartCoroutine(TransitionScreenWait());
    }

    public void ScreenAnimation()
    {
        Screen.SetActive(true);
        //Logika untuk animasi
        LeftSide.direction = true;
        RightSide.direction = true;
    }

    //Tunggu sampai animasi selesai lalu panggil event di Event manager
    public IEnumerator TransitionScreenWait()
    {
        // Real-time scaling applies: with Time.timeScale at 0 this wait never ends.
        yield return new WaitForSeconds(WaitTime);
        EventManager.TransferScreenReady();
    }

    public IEnumerator UnloadThisScene(float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.UnloadSceneAsync(tranistionScene);
    }
}
