/*
 * Runs a help screen that pages through panels in a loop, with one panel active at a time. Back
 * and Next wrap around at both ends. The mobile controls panel is dropped from the list at start,
 * so it is never paged to.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UiHelpScript : MonoBehaviour
{
    public List<GameObject> Panels;

    public Button BackBtn;

    public Button NextBtn;

    private int actualPanel;

    public GameObject uiCanvas;
    public GameObject pleaseWaitText;

    void Awake()
    {
        // Single throws unless exactly one panel has this name. The removed panel leaves the list,
        // so the loop below never changes its active state.
        Panels.Remove(Panels.Where(x => x.name == "PanelControlsMobile").Single());
        
        pleaseWaitText.SetActive(false);
        BackBtn.onClick.AddListener(BackBtnClicked);
        NextBtn.onClick.AddListener(NextBtnClicked);
        
        actualPanel = 0;

        BackBtn.gameObject.SetActive(true);
        NextBtn.gameObject.SetActive(true);

        // Only the first remaining panel starts active.
        for (int i = 0; i <= Panels.Count - 1; i++)
        {
            if (i == actualPanel)
            {
                Panels[i].gameObject.SetActive(true);
            }
            else
            {
                Panels[i].gameObject.SetActive(false);
            }
        }
    }

    private void Start()
    {
        AdsScript.ShowBanner();
    }

    public void ShowPleaseWaitText()
    {
        pleaseWaitText.SetActive(true);
        uiCanvas.SetActive(false);
    }

    /// <summary>
    /// Moving back from the first panel wraps to the last; e.g. with 4 panels, index 0 becomes 3.
    /// </summary>
    public void BackBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        Panels[actualPanel].SetActive(false);
        if (actualPanel == 0)
        {
            actualPanel = Panels.Count - 1;
        }
        else
        {
            actualPanel--;
        }

        Panels[actualPanel].SetActive(true);
    }

    /// <summary>
    /// Moving on from the last panel wraps to index 0.
    /// </summary>
    public void NextBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        Panels[actualPanel].SetActive(false);
        if (actualPanel == Panels.Count - 1)
        {
            actualPanel = 0;
        }
        else
        {
            actualPanel++;
        }

        Panels[actualPanel].SetActive(true);
    }

    public void ReturnBtnClicked()
    {
        // Swaps the canvas for the wait text, then loads the main scene.
        MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(
            () =>
            {
                ShowPleaseWaitText();
            },
            () =>
            {
                LevelManagement.LoadMainScene();
            });
    }
}
