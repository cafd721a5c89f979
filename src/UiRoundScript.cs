/*
 * Drives the in-level interface: the pause menu, the results panel, a message panel and
 * achievement banners, all switched in response to events from ControlHandler, LevelManagement and
 * the camera movement manager. Start subscribes to those events and hides every panel. A death
 * opens the results screen after a two-second delay. Finishing first shows a checking-scores
 * message, then the results and any unlocked achievements. Achievement names queue in
 * achievementsNotifications and show one at a time, while unreported ones are sent online in
 * sequence, with the reportingAchi flag allowing only one request to be pending at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiRoundScript : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the newest instance, so a second instance in the scene would replace the
	/// first.
	/// </summary>
	public static UiRoundScript Instance;
	public GameObject menuPanel;
	public Text soundOptionText;
	public GameObject optionBtn;
	
	public GameObject resultsPanel;
	public GameObject resultsScreenComponents;
	public Text resultMainText;
	public Text resultLeftColumn;
	public Text resultMiddleColumn;
	public Text resultRightColumn;
	public GameObject googlePlayBtn;
	public GameObject nextBtn;
	public GameObject googlePlaySection;
	
	public GameObject messageTextResultsObj;
	public  Text messageTextResults;
	public GameObject okBtn;

	public GameObject arrowsPanel;
	public GameObject menuElements;
	public GameObject messageTextMenuObj;
	
	public string achievementUnlockedString = "achievement {0} unlocked!";
	public GameObject internetConnectionSection;
	public Text internetConnectionText;
	public GameObject cameraModeObj;
	public Button cameraModeBtn;
	public Image cameraModeImg;
	public Sprite cameraModeOn;
	public Sprite cameraModeOff;

	[HideInInspector]
	bool cameraModeActive;



	public delegate void OptionChangeDel();


	
	/// <summary>
	/// Raised by OptionsBtnClicked and ResumeBtnClicked; Start subscribes this script itself, to
	/// hide or show the camera mode control.
	/// </summary>
	public event OptionChangeDel OnOptionShow;
	public event OptionChangeDel OnOptionHide;
	
	[HideInInspector]
	public List<string> achievementsNotifications = new List<string>();
	public GameObject achievementPanel;
	public Text achievementText;
	/// <summary>
	/// True while a report request is waiting for its callback; CheckReportAchi waits on it before
	/// moving to the next id.
	/// </summary>
	private bool reportingAchi = false;
	public GameObject fpsCounter;
	public GameObject exitGameObj;

	private void Awake(){
		Instance = this;
		
	}
	
	
	void Start () {
		AdsScript.HideBanner();
		fpsCounter.SetActive(Constants.DebugMode);
		// Start runs after every Awake in the scene, so singletons assigned in Awake are available
		// here.
		ControlHandler.Instance.OnStartInputChecking += Instance_OnStartInputChecking;
		ControlHandler.Instance.OnStopInputChecking += Instance_OnStopInputChecking;		

		OnOptionHide += UiRoundScript_OnOptionHide;
		OnOptionShow += UiRoundScript_OnOptionShow;
		LevelManagement.Instance.OnDead += LevelManagement_OnDead;
		LevelManagement.Instance.OnCheckingScores += LevelManagement_OnCheckingScores;
		LevelManagement.Instance.OnScoresChecked += Instance_OnScoresChecked;
		menuPanel.SetActive(false);
		resultsPanel.SetActive(false);
		resultsScreenComponents.SetActive(false);
		messageTextResultsObj.SetActive(false);
		okBtn.SetActive(false);
		arrowsPanel.SetActive(false);
		achievementPanel.SetActive(false);
		googlePlaySection.SetActive(false);

		// When a camera movement manager exists, the options and camera mode controls stay hidden
		// until its OnCameraPreviewEnded event shows them again.
		CameraMovementManager cameraMovementObj = CameraManager.GetCameraMovementManager();
		if(cameraMovementObj != null){
			optionBtn.SetActive(false);
			cameraModeObj.SetActive(false);
			cameraMovementObj.OnCameraPreviewEnded += cameraMovementObj_OnCameraPreviewEnded;
		}
		arrowsPanel.SetActive(false);
		// The label is switched by replacing "ON" with "OFF", so this has an effect only if the
		// label text contains "ON" at this point.
		if(!PlayerPrefsManager.IfSoundTurnOn()){
			soundOptionText.text = soundOptionText.text.Replace("ON", "OFF");
		}
		
		
		
		internetConnectionSection.SetActive(false);

		exitGameObj.SetActive(false);
	}

	public void CameraModeClicked(){
		AudioManager.Instance.PlayButtonClicked();
		// The flag flips on every click: an odd click enters camera mode and an even click leaves
		// it.
		cameraModeActive = !cameraModeActive;
		if(cameraModeActive){
			
			CameraManager.Instance.EnterCameraMode();
			cameraModeImg.sprite = cameraModeOn;
		}
		else{
			
			// After leaving camera mode, the button stays disabled until the next
			// OnStartInputChecking enables it.
			cameraModeBtn.interactable = false;
			CameraManager.Instance.ExitCameraMode();
			cameraModeImg.sprite = cameraModeOff;
		}
	}

	void Instance_OnStopInputChecking ()
	{
		// While camera mode is on, the button stays clickable so the player can still leave camera
		// mode.
		if(!cameraModeActive){
			cameraModeBtn.interactable = false;
		}
	}

	void Instance_OnStartInputChecking ()
	{
		cameraModeBtn.interactable = true;
	}

	void UiRoundScript_OnOptionShow ()
	{
		cameraModeObj.SetActive(false);
	}

	void UiRoundScript_OnOptionHide ()
	{
		cameraModeObj.SetActive(true);
	}

	void cameraMovementObj_OnCameraPreviewEnded ()
	{
		optionBtn.SetActive(true);
		cameraModeObj.SetActive(true);
		arrowsPanel.SetActive(false);
	}
	
	/// <summary>
	/// Hides every control that could act on the level before the delayed death screen appears.
	/// </summary>
	void LevelManagement_OnDead () {
		optionBtn.SetActive(false);
		nextBtn.SetActive(false);
		googlePlayBtn.SetActive(false);
		arrowsPanel.SetActive(false);
		cameraModeObj.SetActive(false);

		StartCoroutine(ShowResultScreen());
	}

	/// <summary>
	/// The two-second delay uses scaled time, so it does not elapse while Time.timeScale is 0.
	/// After the delay, only the middle column is filled.
	/// </summary>
	IEnumerator<WaitForSeconds> ShowResultScreen(){
		yield return new WaitForSeconds(Constants.ResultScreenShowTime);
		AdsScript.ShowBanner();
		resultsPanel.SetActive(true);
		resultsScreenComponents.SetActive(true);
		int newModifications = LevelManagement.Instance.NewMapData.modifications;
		float newTime = LevelManagement.Instance.NewMapData.time;
			
		resultMainText.text = "You are dead!"; 
		resultMiddleColumn.text = CreateResultColumnString("Your result", newModifications, newTime);
	}

	/// <summary>
	/// The results panel opens with only the message object visible; Instance_OnScoresChecked later
	/// swaps in the result components.
	/// </summary>
	void LevelManagement_OnCheckingScores ()
	{
		optionBtn.SetActive(false);
		resultsPanel.SetActive(true);
		messageTextResultsObj.SetActive(true);
		arrowsPanel.SetActive(false);
		cameraModeObj.SetActive(false);
	}



	/// <summary>
	/// Compares the saved best (OldMapData) with this run (NewMapData). With no saved record, only
	/// the middle column is filled. If this run is better, the old record goes on the left and the
	/// new result on the right. Otherwise this run goes on the left and the best result on the
	/// right.
	/// </summary>
	void Instance_OnScoresChecked () {
		AdsScript.ShowBanner();
		messageTextResultsObj.SetActive(false);
		resultsScreenComponents.SetActive(true);
		if (!Constants.DebugMode) {
			Utils.HideOnPcGameobjects ();
		}
		int oldModifications = LevelManagement.Instance.OldMapData.modifications;
		int newModifications = LevelManagement.Instance.NewMapData.modifications;
		float oldTime = LevelManagement.Instance.OldMapData.time;
		float newTime = LevelManagement.Instance.NewMapData.time;
		
		// A null name means no earlier result was saved for this level, so there is nothing to
		// compare against.
		if(LevelManagement.Instance.OldMapData.name == null){
			resultMainText.text = "New record!!!";
			resultMiddleColumn.text = CreateResultColumnString("Your result", newModifications, newTime);
		}
		else if(SavesManager.CheckIfBetterResults(LevelManagement.Instance.OldMapData,
		                                            LevelManagement.Instance.NewMapData)){
			resultMainText.text = "New record!!!";
			resultLeftColumn.text = CreateResultColumnString("Old record",
			                                                 oldModifications, oldTime);
			resultRightColumn.text = CreateResultColumnString("Your result",
			                                                  newModifications, newTime);
		}
		else{
			resultMainText.text = "Level complete";
			resultLeftColumn.text = CreateResultColumnString("Your result",
			                                                 newModifications, newTime);
			resultRightColumn.text = CreateResultColumnString("Best result",
			                                                  oldModifications, oldTime);
		}

		// Next is offered only when a later scene index exists; for example, with 10 scenes in the
		// build, level 8 shows Next and level 9 does not.
		if(LevelManagement.Instance.CurrentLevel + 1 < Application.levelCount){
			nextBtn.SetActive(true);
		}
		else{
			nextBtn.SetActive(false);
		}

		// Each check that returns true queues a name, so the banners appear in this fixed order.
		if(AchievementsManager.CheckHalwayUnlock()){
			achievementsNotifications.Add(AchievementsManager.HalfwayText);
		}
		
		if(AchievementsManager.CheckFinishUnlock()){
			achievementsNotifications.Add(AchievementsManager.FinishText);
		}
		
		if(AchievementsManager.CheckSpaceRulerUnlock()){
			achievementsNotifications.Add(AchievementsManager.ScoreText);
		}
		
		if(AchievementsManager.CheckRotationMasterUnlock()){
			achievementsNotifications.Add(AchievementsManager.RotationMasterText);
		}
				
		
		// Started even when the queue is empty; the loop then exits at once and only hides the
		// panel.
		StartCoroutine(HideAchievementPanelAfterTime());

		
		// Online reporting starts only for a signed-in user; CheckIfAchievementReported checks
		// sign-in again for each id.
		if(GoogleServiceManager.Instance.IsUserAuthenticated()){
			StartCoroutine(CheckReportAchi());
		}
		
	}
	
	/// <summary>
	/// Walks the ids in order. After starting a report, it yields one frame at a time until
	/// AfterReportAchievements clears reportingAchi.
	/// </summary>
	IEnumerator<YieldInstruction> CheckReportAchi(){
		List<string> achiIds = new List<string>() {AchievementsManager.PracticeMakesPerfectId,
			AchievementsManager.HalfwayId,
			AchievementsManager.RotationMasterId,
			AchievementsManager.FinishId,
			AchievementsManager.ScoreId};
		
		foreach(string id in achiIds){
			CheckIfAchievementReported(id);
			while(reportingAchi){
				yield return null;
			}
		}
	}
	
	/// <summary>
	/// Reports only when the achievement is unlocked locally, the user is signed in, and it is not
	/// yet marked reported. Otherwise reportingAchi stays false and the caller moves straight to
	/// the next id.
	/// </summary>
	void CheckIfAchievementReported(string idAchi){
		if(AchievementsManager.IfUnlock(idAchi)
		   && GoogleServiceManager.Instance.IsUserAuthenticated()
		   && !AchievementsManager.IfReported(idAchi)){
			reportingAchi = true;
			GoogleServiceManager.Instance.ReportAchievement(idAchi, AfterReportAchievements);
		}
	}
	
	/// <summary>
	/// The flag is cleared whatever the outcome, so a failed report does not hold back the
	/// remaining ids.
	/// </summary>
	void AfterReportAchievements(bool success){
		reportingAchi = false;
	}
	
	/// <summary>
	/// On success, refreshes the online section and hides the connection notice; on failure, only
	/// the notice text changes.
	/// </summary>
	void AfterInternetCheck(bool success){
		if(success){
			CheckGooglePlaySection();
			internetConnectionSection.SetActive(false);
		}
		else{
			internetConnectionText.text = "No internet connention";
		}
	}
	
	/// <summary>
	/// For a signed-in user, shows the online section and posts the level's best score when
	/// IfBetterScoreThanReported returns true and the level has a leaderboard name. Otherwise
	/// hides the section and offers the sign-in button.
	/// </summary>
	void CheckGooglePlaySection(){
		if(GoogleServiceManager.Instance.IsUserAuthenticated()){
			googlePlaySection.SetActive(true);
			
			int newScoreVal = LevelManagement.Instance.CurrentLevelBestScore;
			if(SavesManager.IfBetterScoreThanReported(newScoreVal, LevelManagement.Instance.CurrentLevelName)){
				string leaderboardId = null;
				if(Constants.RoundNameForLeaderboard.TryGetValue(LevelManagement.Instance.CurrentLevelName, out leaderboardId)){
					GoogleServiceManager.Instance.PostScore(newScoreVal, leaderboardId, LevelManagement.Instance.CurrentLevelName);
				}
			}
			googlePlayBtn.SetActive(false);
		}
		else{
			googlePlaySection.SetActive(false);
			googlePlayBtn.SetActive(true);
		}
	}
	
	/// <summary>
	/// Builds a four-line column: heading, modifications, time rounded to two decimals, and score.
	/// For example, 3 modifications in 12.5 s gives "Time : 12.5" and "Score : 4250".
	/// </summary>
	string CreateResultColumnString(string firstLine, int modifications, float time){
		return firstLine +  Environment.NewLine + "Mod : " + modifications
			+ Environment.NewLine + "Time : " + Math.Round(time, 2) + Environment.NewLine + 
				"Score : " + Utils.CalculateScore(modifications, time);
	}
	

	
	/// <summary>
	/// Opening the menu shows the banner, raises OnOptionShow and freezes time with timeScale 0;
	/// closing it reverses each step.
	/// </summary>
	public void OptionsBtnClicked(){
		AudioManager.Instance.PlayButtonClicked();
		if(menuPanel.activeSelf){
			AdsScript.HideBanner();
			menuPanel.SetActive(false);
			if(OnOptionHide != null){
				OnOptionHide();
			}
			Time.timeScale = 1;
		}
		else{
			AdsScript.ShowBanner();
			menuPanel.SetActive(true);
			if(OnOptionShow != null){
				OnOptionShow();
			}
			Time.timeScale = 0;
		}
	}
	
	public void ResumeBtnClicked(){
		AudioManager.Instance.PlayButtonClicked();
		Time.timeScale = 1;
		menuPanel.SetActive(false);
		if(OnOptionHide != null){
			OnOptionHide();
		}
	}
	
	/// <summary>
	/// Passes the loading message and the restart as the two actions of
	/// AudioManager.StartCoroutineBeforeAfterBtnClick.
	/// </summary>
	public void RestartBtnClicked(){
		AdsScript.HideBanner();
		AudioManager.Instance.StartCoroutineBeforeAfterBtnClick(() => ShowMessagePanel("Loading\nPlease wait..."),
		                                                        () => LevelManagement.RestartLevel());
	}                                      
	
	/// <summary>
	/// The WithUpdate variants call UpdateModificationsAndTime before changing scene, show the menu
	/// wait text instead of the results message, and pass true as the third argument.
	/// </summary>
	public void RestartWithUpdateBtnClicked(){
		AdsScript.HideBanner();
		AudioManager.Instance.StartCoroutineBeforeAfterBtnClick(() => ShowMenuWaitText(),
		                                        () => {LevelManagement.Instance.UpdateModificationsAndTime();
													LevelManagement.RestartLevel();}, true);
	}
	
	/// <summary>
	/// The saved preference decides the direction of the toggle; the label, the stored setting and
	/// the audio state change together.
	/// </summary>
	public void SoundBtnClicked(){
		AudioManager.Instance.PlayButtonClicked();
		if(PlayerPrefsManager.IfSoundTurnOn()){
			soundOptionText.text = soundOptionText.text.Replace("ON", "OFF");
			PlayerPrefsManager.SetSound(false);
			AudioManager.TurnOnSounds(false);
		}
		else{
			soundOptionText.text = soundOptionText.text.Replace("OFF", "ON");
			PlayerPrefsManager.SetSound(true);
			AudioManager.TurnOnSounds(true);
		}
	}
	
	public void BackToMenuBtnClicked(){
		AudioManager.Instance.StartCoroutineBeforeAfterBtnClick(() => ShowMessagePanel("Loading\nPlease wait..."),
		                                                        () => LevelManagement.LoadLevelsScene());
	}
	
	public void BackToMenuWithUpdateBtnClicked(){
		AudioManager.Instance.StartCoroutineBeforeAfterBtnClick(() => ShowMenuWaitText(),
		                                                        () => {LevelManagement.Instance.UpdateModificationsAndTime();
			                                                   LevelManagement.LoadLevelsScene();}, true);
	}
	
	public void ExitGameWithUpdateBtnClicked(){
		AudioManager.Instance.StartCoroutineBeforeAfterBtnClick(() => ShowMenuWaitText(),
		                                        () => {LevelManagement.Instance.UpdateModificationsAndTime();
													LevelManagement.ApplicationQuit();}, true);
	}

	public void NextBtnClicked(){
		AdsScript.HideBanner();
		AudioManager.Instance.StartCoroutineBeforeAfterBtnClick(() => ShowMessagePanel("Loading\nPlease wait..."),
		                                                        () => LevelManagement.LoadNextLevel());
	}

	public void GooglePlayPlatformClicked(){
		AudioManager.Instance.PlayButtonClicked();
		// The waiting message stays up until AfterAuthentication replaces or hides it.
		ShowMessagePanel("Signing in...\nPlease wait");
		GoogleServiceManager.Instance.Authenticate(AfterAuthentication);
	}

	/// <summary>
	/// CheckGooglePlaySection runs on both outcomes, so the section and the sign-in button match
	/// the current sign-in state. A failure leaves the message up with an OK button.
	/// </summary>
	public void AfterAuthentication(bool success){
		CheckGooglePlaySection();
		if(success){
			HideMessagePanel ();
		}
		else{
			ShowMessagePanel("Sign in failed", true);
		}
	}

	/// <summary>
	/// Does nothing for levels without an entry in RoundNameForLeaderboard.
	/// </summary>
	public void LeaderboardBtnClicked(){
		AudioManager.Instance.PlayButtonClicked();
		string leaderboardId = null;
		if(Constants.RoundNameForLeaderboard.TryGetValue(LevelManagement.Instance.CurrentLevelName, out leaderboardId)){
			GoogleServiceManager.Instance.ShowLeaderboard(leaderboardId);
		}
	}
	
	public void OkBtnClicked(){
		AudioManager.Instance.PlayButtonClicked();
		HideMessagePanel ();
	}
	
	/// <summary>
	/// Replaces the result components with a message; the OK button appears only when requested,
	/// and OkBtnClicked restores the results.
	/// </summary>
	void ShowMessagePanel(string text, bool showOkButton = false){
		resultsScreenComponents.SetActive(false);
		messageTextResultsObj.SetActive(true);
		messageTextResults.text = text;
		okBtn.SetActive(showOkButton);
	}
	
	void HideMessagePanel(){
		resultsScreenComponents.SetActive(true);
		messageTextResultsObj.SetActive(false);
		okBtn.SetActive(false);
	}
	
	/// <summary>
	/// Used by the WithUpdate actions to swap the menu contents for a wait message.
	/// </summary>
	void ShowMenuWaitText(){
		messageTextMenuObj.SetActive(true);
		menuElements.SetActive(false);
	}
	
	IEnumerator WaitOneFrame(Action func){
		yield return new WaitForEndOfFrame();
		func();
	}
	
	/// <summary>
	/// Shows each queued name for five seconds. Names added during a wait are also shown before the
	/// panel hides.
	/// </summary>
	IEnumerator<YieldInstruction> HideAchievementPanelAfterTime(){
		while(achievementsNotifications.Count > 0){
			achievementPanel.SetActive(true);
			achievementText.text = String.Format(achievementUnlockedString, achievementsNotifications[0]);
			yield return new WaitForSeconds(5);
			achievementsNotifications.RemoveAt(0);
		}
		achievementPanel.SetActive(false);
	}
}
