/*
 * Builds the tutorial battle: it sets up the battle core, then a canvas that holds TDTutorial with
 * its step list and pointer, and then TutorialBasis with its narrator, its info boxes and their
 * data. The local helpers build the steps, and they look up HUD buttons by name in the core's HUD,
 * so the steps and info boxes point at the real battle buttons. The HUD has to exist before any
 * step is built, which is why Core runs first. The four buttons the player uses to move the
 * tutorial on are all put into TDTutorial's AlwaysActiveButtons.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Start.Build;

namespace Start
{
    public static partial class Scenes
    {
        // The guided first battle: the battle's core on the tutorial map, the steps of TDTutorial
        // with their pointer, and TutorialBasis's narrator and info boxes.
        static void TutorialScene()
        {
            // The core that is returned supplies the HUD searched by Find and At, the SkipTutorial
            // handler and the ship ability button used by the step that waits for a UI button.
            var core = Core(true);
            var canvas = Canvas("TutorialCanvas", null, 15);
            var tutorial = canvas.gameObject.AddComponent<TDTutorial>();
            tutorial.TutorialBox = Panel("TutorialBox", canvas.transform, false).gameObject;
            tutorial.TutorialText = Text("TutorialText", tutorial.TutorialBox.transform);
            // The continue button is placed 300 units below its anchor, so it sits under the box
            // instead of on top of it.
            tutorial.ContinueButton = Button("TutorialContinueButton", canvas.transform, "Continue");
            ((RectTransform)tutorial.ContinueButton.transform).anchoredPosition = new Vector2(0, -300);
            tutorial.HandPointer = Rect("HandPointer", canvas.transform);
            Obj("Hand", tutorial.HandPointer).AddComponent<Pointer>();
            // Pressing Skip calls core.Info.SkipTutorial directly.
            var skip = Button("SkipTutorialButton", canvas.transform, core.Info.SkipTutorial, "Skip");
            ((RectTransform)skip.transform).anchoredPosition = new Vector2(700, 400);
            tutorial.AlwaysActiveButtons.Add(tutorial.ContinueButton);
            tutorial.AlwaysActiveButtons.Add(skip);

            // Searches every Button under the HUD, inactive ones included, for an exact name
            // match. First throws InvalidOperationException when nothing matches, so every name
            // given to Find, At, Do or an info box must exist in the HUD when this scene is built.
            Button Find(string name) { return core.Hud.GetComponentsInChildren<Button>(true).First(b => b.name == name); }
            // The cast throws InvalidCastException if the button's transform is not a
            // RectTransform.
            RectTransform At(string name) { return (RectTransform)Find(name).transform; }
            // A Say step shows its text and moves on when the Continue button is pressed.
            TutorialStep Say(string text) { return new TutorialStep { ShowText = true, Text = text, nextStep = TutContinue.ContinueButton }; }
            // A Do step waits for the given action number. The hand shows only when a hand name is
            // given, and the button is set only when a button name is given; for example, Do("Tap
            // a free tile...", 2) has neither, so HandPosition and UIButton stay null.
            TutorialStep Do(string text, int action, string hand = null, string button = null)
            {
                return new TutorialStep { ShowText = true, Text = text, nextStep = TutContinue.RequiresActionToContinue, actionNum = action, ShowHand = hand != null, HandPosition = hand == null ? null : At(hand), UIButton = button == null ? null : Find(button) };
            }
            // A Code step continues through CodeInUpdate. A null text turns ShowText off, so
            // Code(null, 6) and Code(null, 26) show no box at all.
            TutorialStep Code(string text, int action) { return new TutorialStep { ShowText = text != null, Text = text, nextStep = TutContinue.CodeInUpdate, actionNum = action }; }

            // The steps run in list order. Their actionNum values are 1 to 5, then 6, 4 of them
            // Code steps and the rest Do steps, then 17, 18, 24 and 26. They are stored exactly as
            // written and are not numbered by their position in the list.
            tutorial.Steps.AddRange(new List<TutorialStep>
            {
                Say("Welcome, commander! Enemy ships are coming for your HQ."),
                Do("Pick the gun tower.", 1, "GunTowerButton", "GunTowerButton"),
                Do("Tap a free tile on the water, then confirm with OK.", 2),
                Do("Press Start to call in the first wave.", 3, "StartButton", "StartButton"),
                Code("Here they come! Your tower fires at every ship in its range.", 4),
                Do("Well done! Tap your tower to see its upgrade.", 5),
                Say("Upgrades raise a tower's damage and health, up to level 3."),
                Say("Selling a tower pays back half of its price."),
                Say("Walls shut the way: ships must shell them to get through."),
                Say("Drag a row of walls to build many at once."),
                Say("Rocket towers hit hard; artillery towers fire salvos far away."),
                Say("Docks send boats that hold ships in place."),
                Say("The view button switches between the build and action views."),
                Say("Swipe in the action view to turn the camera."),
                Say("The speed buttons pause the game or speed it up."),
                Say("Sunk ships pay gold for more towers."),
                Code(null, 6),
                Code("More ships! Hold the line.", 17),
                Do("Now tap your HQ to open its abilities.", 18),
                new TutorialStep { ShowText = true, Text = "Pick your ship's special: an air strike.", nextStep = TutContinue.ContinueByButtonUI, UIButton = core.Abilities.ShipAbility },
                Do("Drag the marker over the ships, then double tap to fire.", 24),
                Say("Great shot! Abilities can also be bought in the shop."),
                Code(null, 26),
            });

            // TutorialBasis sits on its own child object of the tutorial canvas, next to
            // TDTutorial rather than on the same object.
            var guide = Obj("TutorialBasis", canvas.transform).AddComponent<TutorialBasis>();
            guide.InfoBoxObject = Panel("InfoBox", canvas.transform, false);
            guide.InfoBoxTopText = Text("InfoBoxTop", guide.InfoBoxObject);
            guide.InfoBoxBottomText = Text("InfoBoxBottom", guide.InfoBoxObject);
            guide.InfoBoxArrow = Rect("InfoBoxArrow", canvas.transform);
            guide.NarratorObject = Panel("Narrator", canvas.transform, false);
            guide.NarratorText = Text("NarratorText", guide.NarratorObject);
            guide.InfoBoxNext = Button("InfoBoxNextButton", canvas.transform, "Next");
            guide.NarratorNext = Button("NarratorNextButton", canvas.transform, "Next");
            // Both Next buttons join the continue and skip buttons, which makes four entries in
            // AlwaysActiveButtons.
            tutorial.AlwaysActiveButtons.Add(guide.InfoBoxNext);
            tutorial.AlwaysActiveButtons.Add(guide.NarratorNext);
            guide.TutorialData.Add(new TutorialInfo { Type = TutorialType.Narrator, Information = "Admiral here. I will walk you through your first battle." });
            // Both the box and its arrow are placed at the Start button, and the arrow is turned
            // 90 degrees about z.
            guide.TutorialData.Add(new TutorialInfo { Type = TutorialType.InfoBox, InfoBoxTop = "Your HQ", Information = "If the HQ sinks, the battle is lost.", TutPosition = At("StartButton"), ArrowPosition = At("StartButton"), ArrowRotation = new Vector3(0, 0, 90) });
            // SpecialObjectListNum 0 refers to SpecialObjects[0], which is only added on the next
            // line. The index has to stay in line with the order of that list, or it will point at
            // a different object or beyond the end of the list.
            guide.TutorialData.Add(new TutorialInfo { Type = TutorialType.InfoBox, InfoBoxTop = "Gold", Information = "Towers cost gold; sunk ships pay it.", TutPosition = At("GunTowerButton"), ArrowPosition = At("GunTowerButton"), ArrowRotation = new Vector3(0, 0, -90), UseSpecialObject = true, SpecialObjectListNum = 0 });
            guide.SpecialObjects.Add(Text("GoldHighlight", canvas.transform, "<- gold").gameObject);
            // The gold highlight starts hidden.
            guide.SpecialObjects[0].SetActive(false);
        }
    }
}
