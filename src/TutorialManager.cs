/*
 * In tutorial mode, swaps the player's ControlHandler for a ControlHandlerTutorial that points
 * back here, and listens to the round script's option events to hide the hint canvas while options
 * are open. Outside tutorial mode it removes the tutorial triggers and itself. Hints are shown
 * with ShowTutorialText or ChangeTutorialText. ButtonClicked is set by the OK and go-on buttons
 * and cleared when the hint is hidden. Leaving the tutorial unsubscribes, unlocks every control
 * and destroys the tutorial objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    public bool ButtonClicked;
    public bool OptionsVisible;
    public bool CanvasWasActive;
    public GameObject tutorialTriggers;
    public GameObject tutorialCanvas;
    public GameObject okBtn;
    public GameObject exitTutorialBtn;
    public GameObject goOnBtn;
    public Text       text;
    public Button     optionBtn;
    public UiRoundScript roundScript;
    private ControlHandlerTutorial _controlHandlerTutorial;

    public GameObject PracticeMakesPerfectTrigger;

    void Awake()
    {
        if (PlayerPrefsManager.IfTutorialOn())
        {
            roundScript.OnOptionShow += OnOptionShow;
            roundScript.OnOptionHide += OnOptionHide;
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            // The regular handler may sit on a child object; it is removed so the tutorial handler
            // takes its place.
            Destroy(player.GetComponentInChildren<ControlHandler>());
            var controlHandlerTutorial = player.AddComponent<ControlHandlerTutorial>();
            controlHandlerTutorial.tutorialManager = this;
            _controlHandlerTutorial = controlHandlerTutorial;
        }
        else
        {
            DestroyTutorialObjects();
        }
    }
    
    
    void OnOptionShow()
    {
        OptionsVisible = true;
        // Remembers whether a hint was showing, so OnOptionHide restores that exact state instead
        // of always showing the canvas.
        CanvasWasActive = tutorialCanvas.activeSelf;
        tutorialCanvas.SetActive(false);
    }

    void OnOptionHide()
    {
        OptionsVisible = false;
        tutorialCanvas.SetActive(CanvasWasActive);
    }

    void Start()
    {
        // Runs after Awake, so in tutorial mode the canvas and OK button start hidden until a hint
        // is shown.
        okBtn.SetActive(false);
        tutorialCanvas.SetActive(false);
    }

    public void ShowTutorialText(string text, bool showBtn = false)
    {
        tutorialCanvas.SetActive(true);
        this.text.text = text;
        // The OK button appears only for hints shown with showBtn set to true.
        okBtn.SetActive(showBtn);
    }

    public void ChangeTutorialText(string text)
    {
        this.text.text = text;
    }

    public void HideTutorialTextNew()
    {
        tutorialCanvas.SetActive(false);
        ButtonClicked = false;
    }

    public void OkBtnClicked()
    {
        ButtonClicked = true;
    }

    public void LeaveTutorialBtnClicked()
    {
        // Unsubscribing first keeps the option events from reaching this component once it is
        // destroyed.
        roundScript.OnOptionShow -= OnOptionShow;
        roundScript.OnOptionHide -= OnOptionHide;
        // Lifts every tutorial restriction, so the player keeps full control while the tutorial
        // handler stays attached.
        _controlHandlerTutorial.CanChangeCamera = true;
        _controlHandlerTutorial.CanMove = true;
        _controlHandlerTutorial.CanRotate = true;
        _controlHandlerTutorial.ShowMessage = false;
        _controlHandlerTutorial.ShowingMessage = false;
        _controlHandlerTutorial.SetCameraModeIconActive(true);
        tutorialCanvas.SetActive(false);
        DestroyTutorialObjects();
    }

    public void DestroyTutorialObjects()
    {
        if(tutorialTriggers != null) Destroy(tutorialTriggers);
        // Destroys only this component; the canvas and buttons it references stay in the scene.
        Destroy(this);
    }

    public void GoOnBtnClicked()
    {
        ButtonClicked = true;
        // Hides both choices once one of them is taken.
        goOnBtn.SetActive(false);
        exitTutorialBtn.SetActive(false);
    }
}
