/*
 * Runs the level select screen. Awake gives each level a button on panels of ten and enables the
 * cleared levels plus the next one, which flickers. It then opens the panel holding that next
 * level. Clicking an enabled button stores the round name in UiPreviewScript.RoundName and loads
 * the preview scene. Back and Next step without wrapping and hide themselves at the ends. A debug
 * canvas offers save and achievement resets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UiLevelsScript : MonoBehaviour
{
    public List<Sprite> AvaLetters;

    public List<GameObject> Panels;

    public Sprite AvaFrame;

    public Button BackBtn;

    public Button NextBtn;

    private int actualPanel;

    public GameObject uiCanvas;
    public GameObject pleaseWaitText;

    private int actualChapter = 1;

    private int buttonsPerPanel = 10;

    public GameObject canvasTest;

    void Awake()
    {
        for (int i = 0; i <= Panels.Count - 1; i++)
        {
            Panels[i].gameObject.SetActive(true);
        }

        pleaseWaitText.SetActive(false);
        BackBtn.onClick.AddListener(BackBtnClicked);
        NextBtn.onClick.AddListener(NextBtnClicked);
        int roundCount = Application.levelCount - LevelManagement.NumberOfNonLevelScenes;
        int clearedRoundCount = SavesManager.ClearedLevelsCount();

        if (!Constants.DebugMode)
        {
            canvasTest.SetActive(false);
        }

        // A level maps to a panel and child, e.g. i = 23 gives panelIndex 2 and child 3, so each
        // panel needs ten button children in order.
        for (int i = 0; i < roundCount; i++)
        {
            int panelIndex = i / buttonsPerPanel;

            Button btn = Panels[panelIndex].transform.GetChild(i - panelIndex * buttonsPerPanel).GetComponent<Button>();
            // Enables levels up to and including the first uncleared one; e.g. with 7 cleared,
            // buttons 0 to 7 work and button 7 flickers.
            if (i <= clearedRoundCount)
            {
                SetActiveBtn(btn, i);
                if (i == clearedRoundCount)
                {
                    StartCoroutine(FlickerBtn(btn));
                }
            }
            else
            {
                btn.interactable = false;
            }
        }
        // Opens the panel of the next level, e.g. 23 cleared gives panel 2. With every level
        // cleared, e.g. 40 of 40, this gives 4 and is stepped back to 3, the last panel.
        actualPanel = clearedRoundCount / buttonsPerPanel;
        if(clearedRoundCount == roundCount)
        {
            actualPanel--;
        }

        if (actualPanel == 0)
        {
            BackBtn.gameObject.SetActive(false);
            NextBtn.gameObject.SetActive(true);
        }
        else if (actualPanel == Panels.Count - 1)
        {
            BackBtn.gameObject.SetActive(true);
            NextBtn.gameObject.SetActive(false);
        }
        else
        {
            BackBtn.gameObject.SetActive(true);
            NextBtn.gameObject.SetActive(true);
        }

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
    
    /// <summary>
    /// Fades all the button's images between 1 and 0.5 grey at 0.4 per second, about 1.25 s each
    /// way. It loops until the coroutine is stopped with its object.
    /// </summary>
    private IEnumerator FlickerBtn(Button btn)
    {
        Image[] images = btn.GetComponentsInChildren<Image>();
        float colorValue = 1.0f;
        float colorMin = 0.5f;
        while (true)
        {
            while (colorValue > colorMin)
            {
                foreach (Image image in images)
                {
                    image.color = new Color(colorValue, colorValue, colorValue);
                }
                colorValue -= 0.4f * Time.deltaTime;
                yield return null;
            }

            while (colorValue < 1.0f)
            {
                foreach (Image image in images)
                {
                    image.color = new Color(colorValue, colorValue, colorValue);
                }
                colorValue += 0.4f * Time.deltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// AvaLetters is indexed by level index, so it needs an entry for every enabled button.
    /// </summary>
    private void SetActiveBtn(Button btn, int index)

    {
        btn.image.sprite = AvaFrame;
        btn.transform.GetChild(0).GetComponentInChildren<Image>().sprite = AvaLetters[index];

        btn.onClick.AddListener(() =>
        {
            MenuAudioSource.Instance.StartCoroutineBeforeAfterBtnClick(() =>
                {
                    Panels[0].transform.parent.gameObject.SetActive(false);
                    ShowPleaseWaitText();
                    // Level index 4 in chapter 1 gives "1.5".
                    UiPreviewScript.RoundName = actualChapter + "." + (index+1);
                },
                () =>
                {
                    LevelManagement.LoadPreviewScene();
                }
                );
        });

    }

    public void ShowPleaseWaitText()
    {
        pleaseWaitText.SetActive(true);
        uiCanvas.SetActive(false);
    }

    /// <summary>
    /// No bounds check here; reaching index -1 is prevented only by hiding BackBtn on the first
    /// panel.
    /// </summary>
    public void BackBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        Panels[actualPanel].SetActive(false);
        Panels[--actualPanel].SetActive(true);

        NextBtn.gameObject.SetActive(true);

        if (actualPanel == 0)
        {
            BackBtn.gameObject.SetActive(false);
        }
        
    }

    /// <summary>
    /// Likewise, NextBtn is hidden on the last panel so the index cannot pass the end.
    /// </summary>
    public void NextBtnClicked()
    {
        MenuAudioSource.Instance.PlayButtonClicked();
        Panels[actualPanel].SetActive(false);
        Panels[++actualPanel].SetActive(true);

        BackBtn.gameObject.SetActive(true);

        if (Panels.Count == actualPanel + 1)
        {
            NextBtn.gameObject.SetActive(false);
        }
        
    }
    
    public void ReturnBtnClicked()
    {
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
    
    /// <summary>
    /// These handlers back the debug canvas, which Awake hides unless debug mode is on.
    /// </summary>
    public void DeleteSavesClick()
    {
        SavesManager.DeleteFile();
    }

    public void ResetAchievementsClick()
    {
        SavesManager.ResetAchievementUnlockData();
    }

    public void ResetBestScoreReported()
    {
        SavesManager.ResetScoreReported();
    }
}
