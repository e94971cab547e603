using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using WelbeVel.LoadingScreen;
using static Start.Build;

namespace Start
{
    // The scenes the game loads by name, built from its own classes with the objects and fields
    // that their scripts use. Build index 0 is StartMenu, 1 is MainMenu.
    public static partial class Scenes
    {
        public static void Register()
        {
            SceneManager.Register("StartMenu", StartMenu);
        }

        static void StartMenu()
        {
            Add<EventSystem>("EventSystem");
            Add<Account>("Account");
            Add<LevelManager>("LevelManager");

            var loading = Obj("LoadingScreen");
            var loadingCanvas = Canvas("LoadingCanvas", loading.transform, 100);
            var overlay = Panel("OverLay", loadingCanvas.transform);
            var black = Panel("BlackOverLay", loadingCanvas.transform);
            overlay.gameObject.SetActive(false);
            black.gameObject.SetActive(false);
            var screen = loading.AddComponent<LoadingScreen>();
            screen.OverLay = overlay.gameObject;
            screen.BlackOverLay = black.gameObject;
            screen.loadingBar = Image("LoadingBar", overlay);

            var canvas = Canvas("StartCanvas");
            var menu = canvas.gameObject.AddComponent<StartMenu>();
            menu.StartButton = Button("StartButton", canvas.transform, "");
            menu.StartButtonText = menu.StartButton.GetComponentInChildren<UnityEngine.UI.Text>(true);
            Button("QuitButton", canvas.transform, menu.Quit, "Quit");
        }
    }
}
