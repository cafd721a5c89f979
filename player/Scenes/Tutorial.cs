// Level 1.1's tutorial objects (TutorialManager): the hint canvas with its text and buttons, the
// TutorialTrigger colliders on the path at z = 1 to 4 (the F message, the two skipped indexes, the
// rotation message), and the practice trigger at the start, off until the rotation step turns it on.
// Built after the round's interface: TutorialManager.Awake swaps in ControlHandlerTutorial, whose
// Awake reads UiRoundScript.Instance, so UiRoundScript must wake first.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    private static void Tutorial()
    {
        UiRoundScript round = GameObject.Find("RoundCanvas").GetComponent<UiRoundScript>();
        // Hidden until the first hint (TutorialManager.Start hides it too; with the tutorial off
        // the manager removes itself and the canvas stays hidden).
        GameObject canvas = Inactive(Obj("TutorialCanvas"));
        TutorialManager tutorial = Add<TutorialManager>("TutorialManager");
        tutorial.tutorialCanvas = canvas;
        tutorial.text = Text("TutorialText", canvas);
        tutorial.goOnBtn = Button("GoOnBtn", canvas, "Go on", tutorial.GoOnBtnClicked).gameObject;
        tutorial.exitTutorialBtn = Button("ExitTutorialBtn", canvas, "Leave tutorial", tutorial.LeaveTutorialBtnClicked).gameObject;
        tutorial.okBtn = Button("TutorialOkBtn", canvas, "OK", tutorial.OkBtnClicked).gameObject;
        tutorial.optionBtn = round.optionBtn.GetComponent<Button>();
        tutorial.roundScript = round;

        tutorial.tutorialTriggers = Obj("TutorialTriggers");
        for (int z = 1; z <= 4; z++)
        {
            TutorialTriggerBox("TutorialTrigger (" + z + ")", tutorial.tutorialTriggers, z);
        }
        tutorial.PracticeMakesPerfectTrigger = Inactive(TutorialTriggerBox("PracticeMakesPerfectTrigger", null, 0));
        tutorial.PracticeMakesPerfectTrigger.AddComponent<UnlockPracticeMakesPerfectOnTrigger>();
    }

    /// <summary>A small trigger box with a TutorialTrigger, where the player stands on tile (0, z).</summary>
    private static GameObject TutorialTriggerBox(string name, GameObject parent, float z)
    {
        GameObject trigger = Obj(name, parent);
        trigger.transform.position = new Vector3(0f, 0.25f, z);
        Trigger(trigger, new Vector3(0.3f, 0.3f, 0.3f));
        trigger.AddComponent<TutorialTrigger>();
        return trigger;
    }
}
