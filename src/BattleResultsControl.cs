/*
 * Builds a battle result panel from the battle results stored on PlayerManager and manages what
 * happens when the player leaves it or attacks again. GameManager's battle screen flags decide
 * which panel receives a copy of the BattleResults prefab: the profile panel, the battle feed, the
 * message feed, or the rivals panel with the profile panel as fallback. The content that the new
 * view covers is hidden. The same flags pick the back handler, which re-shows the hidden content
 * and destroys the view. Attack again sends a rival transaction, and attackResponse either
 * rebuilds the panel from the new results or shows an error and restores the view underneath.
 * rivalView, NotRival and ProfilePlayer carry state from showBattleResults to the handlers.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class BattleResultsControl : MonoBehaviour {
	private JSONNode screenJson;

	private GameObject reportBG;
	private GameObject resultBG;
	private GameObject attackAgianButton;

	private GameObject healthLabel;
	private GameObject experienceLabel;
	private GameObject goldLabel; 
	private GameObject descriptionLabel;
	private GameObject yourArmyLabel; 
	private GameObject enemyArmyLabel;

	private GameObject rivalName;
	private GameObject rivalProfileButton;
	private GameObject rivalHealthLabel;
	private GameObject backButton;

	/// <summary>
	/// Comes from the results' rival_army_code field and is sent as the rival parameter by
	/// AttackAgainClicked, which does nothing when it is null.
	/// </summary>
	private string rivalArmyCode;
	private bool attackedForBounty;

	private GameObject rivalView;
	/// <summary>
	/// Set to true when the view is attached under the profile panel. BackClicked and the
	/// attackResponse error path then restore that panel's buttons and tabs instead of switching
	/// rivals tabs. Nothing in this class sets it back to false.
	/// </summary>
	private bool NotRival = false;
	/// <summary>
	/// The profile panel the view was attached to. It is only assigned together with NotRival, so
	/// it is only dereferenced when NotRival is true.
	/// </summary>
	private GameObject ProfilePlayer;

	private SkinParser skin;
	
	/// <summary>
	/// Reads PlayerManager.battleResults, so those results must be set before this is called.
	/// attackResponse stores fresh results and calls this again. Each call creates a new rivalView
	/// and looks up every label in it again.
	/// </summary>
	public void showBattleResults() {
		screenJson = new JSONNode ();
		this.skin = SingeltonBase<MainManager>.Instance.skin;
		screenJson = SingeltonBase<MainManager>.Instance.screen.parseScreen ("battle_results_scene", "battle_results_scene");
		string prefix = "battle_results_item";
		
		JSONNode battleResults = SingeltonBase <PlayerManager>.Instance.battleResults;
		
		this.rivalArmyCode = battleResults ["rival_army_code"];
		// Boolean.Parse throws unless the field's text is true or false (any case), so a malformed
		// result stops the panel from being built.
		this.attackedForBounty = System.Boolean.Parse (battleResults ["attacked_for_bounty"]);
		
			// The first true flag wins, in the order profile, battle messages, messages. When the
			// last else-if is reached, BattleScreenMessagesPanel has already tested false, so that
			// branch always runs as a plain else.
			if (SingeltonBase<GameManager>.Instance.BattleScreenProfilePanel) {
				Debug.Log ("BattleScreenProfilePanel");
				GameObject profilePanel = GameObject.Find ("ProfilePanel(Clone)");
				// ProfileTabs and ProfileBattles must exist under the profile panel; only the
				// final message item may be absent.
				Transform ProfileItem = profilePanel.transform.Find ("ProfileTabs").Find ("ProfileBattles").Find ("MessageDisplayItem(Clone)");
				if (ProfileItem != null) {
				
					ProfileItem.gameObject.SetActive (false);
				}
				// NGUITools.AddChild instantiates the loaded prefab as a child of the panel, so
				// the view is drawn inside that panel.
				rivalView = NGUITools.AddChild (profilePanel, Resources.Load ("Prefabs/Screens/BattleResults") as GameObject);
				NotRival = true;
				ProfilePlayer = profilePanel;
		} else if (SingeltonBase<GameManager>.Instance.BattleScreenBattleMessagesPanel) {
				Debug.Log ("BattleScreenBattleMessagesPanel");
				GameObject feedPanel = GameObject.Find ("FeedPanel(Clone)");
				// Hides the whole Messages container when it exists, otherwise the single open
				// message item directly under the feed panel.
				if (feedPanel.transform.Find ("Messages") != null) {
					feedPanel.transform.Find ("Messages").gameObject.SetActive (false);
				} else
					feedPanel.transform.Find ("MessageDisplayItem(Clone)").gameObject.SetActive (false);
		
				rivalView = NGUITools.AddChild (feedPanel, Resources.Load ("Prefabs/Screens/BattleResults") as GameObject);
		} else if (SingeltonBase<GameManager>.Instance.BattleScreenMessagesPanel) {
				Debug.Log ("BattleScreenMessagesPanel");
				GameObject feedPanel = GameObject.Find ("FeedPanel(Clone)");
				Transform feedItem=null;
				// The open message item is either directly under the feed panel or nested in
				// ProfileTabs/ProfileBattles. feedPanelBackClicked and attackResponse repeat this
				// exact lookup so that the same item is shown again.
				if(feedPanel.transform.Find ("ProfileTabs")==null)
				{
					
					feedItem = feedPanel.transform.Find ("MessageDisplayItem(Clone)");

				}
				else
				{
					feedItem = feedPanel.transform.Find ("ProfileTabs").Find ("ProfileBattles").Find ("MessageDisplayItem(Clone)");

				}
				if (feedItem != null) {
					
					feedItem.gameObject.SetActive (false);
				}

				rivalView = NGUITools.AddChild (feedPanel, Resources.Load ("Prefabs/Screens/BattleResults") as GameObject);
		}
		
		else if (!SingeltonBase <GameManager>.Instance.BattleScreenMessagesPanel) {
			Debug.Log ("!BattleScreenMessagesPanel");
			GameObject rivalsPanel = GameObject.Find ("RivalsPanel(Clone)");
			// If no rivals panel is open, the profile panel hosts the view instead, and NotRival
			// tells the back and error handlers to restore it.
			if(rivalsPanel==null)
			{
				rivalsPanel = GameObject.Find ("ProfilePanel(Clone)");
				ProfilePlayer = 	rivalsPanel;
				NotRival = true;
			
			}
			rivalView = NGUITools.AddChild (rivalsPanel, Resources.Load ("Prefabs/Screens/BattleResults") as GameObject);
			// The profile panel's buttons and tabs are hidden so only the result view is visible.
			// BackClicked and the attackResponse error path turn them back on.
			if(NotRival)
			{
				ProfilePlayer.transform.Find("buttons").gameObject.SetActive(false);
				ProfilePlayer.transform.Find("ProfileTabs").gameObject.SetActive(false);
			}
		}
		
		// These child names must match the prefab: a failed Find returns null, and reading
		// gameObject from null throws.
		this.reportBG = this.rivalView.transform.Find ("reportBG").gameObject;
		this.resultBG = this.rivalView.transform.Find ("resultBG").gameObject;
		
		this.rivalProfileButton = this.reportBG.transform.Find ("rivalProfileButton").gameObject;
		this.rivalName = this.reportBG.transform.Find ("rivalNameLabel").gameObject;
		this.backButton = this.rivalView.transform.Find ("backButton").gameObject;
		this.yourArmyLabel = this.reportBG.transform.Find ("yourArmyLabel").gameObject;
		this.enemyArmyLabel = this.reportBG.transform.Find ("enemyArmyLabel").gameObject;
		
		this.healthLabel = this.resultBG.transform.Find ("healthLabel").gameObject;
		this.experienceLabel = this.resultBG.transform.Find ("experienceLabel").gameObject;
		this.goldLabel = this.resultBG.transform.Find ("goldLabel").gameObject;
		this.descriptionLabel = this.resultBG.transform.Find ("descriptionLabel").gameObject;
		
		this.rivalHealthLabel = this.resultBG.transform.Find ("rivalHealthLabel").gameObject;
		this.attackAgianButton = this.rivalView.transform.Find ("attackAgainButton").gameObject;
		
		// The button textures come from the skin by image name. The result background comes from
		// the battle_results_item entry in the skin.
		this.rivalView.transform.Find ("attackAgainButton").GetComponent<UITexture> ().mainTexture = this.skin.getImageByName ("AttackAgain");
		this.rivalView.transform.Find ("backButton").GetComponent<UITexture> ().mainTexture = this.skin.getImageByName ("Back");
		resultBG.GetComponent<UITexture>().mainTexture = this.skin.getImage (prefix, "background");

		// For example, won "true" with defender_damage "100" shows the killing text, and "60"
		// shows the superior skill text. Int32.Parse throws on text that is not a whole number,
		// such as "100.0".
		if (Boolean.Parse (battleResults ["won"])) {
			reportBG.GetComponent<UITexture>().mainTexture = this.skin.getImage (prefix, "victory");
			if(Int32.Parse(battleResults["defender_damage"])==100) {
				descriptionLabel.GetComponent<UILabel>().text = "You won by killing rival";
			} else {
				descriptionLabel.GetComponent<UILabel>().text = "You won due to superior skill";
			}
		} else {
			reportBG.GetComponent<UITexture>().mainTexture = this.skin.getImage (prefix, "defeat");
			descriptionLabel.GetComponent<UILabel>().text = "You lost due to superior skill";
		}
		
		this.rivalName.GetComponent<UILabel>().text = battleResults["rival_name"];
		this.yourArmyLabel.GetComponent<UILabel> ().text = battleResults ["attacking_numbers"];
		this.enemyArmyLabel.GetComponent<UILabel> ().text = battleResults ["defending_numbers"];
		// The damage is shown as a loss by adding a minus sign to the text, so "15" appears as
		// "-15".
		this.healthLabel.GetComponent<UILabel> ().text = "-" + battleResults ["damage"];
		this.experienceLabel.GetComponent<UILabel> ().text = battleResults ["xp_gain"];
		this.goldLabel.GetComponent<UILabel> ().text = battleResults ["gold"];
		this.rivalHealthLabel.GetComponent<UILabel> ().text = "Damage to rival: " + battleResults ["defender_damage"];
		
		
		
		// Uses the same flag order as the branch that chose the host panel, so the back handler
		// undoes exactly what that branch hid. The buttons belong to the view created in this
		// call.
		if (SingeltonBase <GameManager>.Instance.BattleScreenProfilePanel) {
			EventDelegate.Add (this.backButton.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.profilePanelBackClicked));
		} else if (SingeltonBase <GameManager>.Instance.BattleScreenBattleMessagesPanel) {
			EventDelegate.Add (this.backButton.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.battleFeedPanelBackClicked));
		}else if (SingeltonBase <GameManager>.Instance.BattleScreenMessagesPanel) {
			EventDelegate.Add (this.backButton.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.feedPanelBackClicked));
		} else if (!SingeltonBase <GameManager>.Instance.BattleScreenMessagesPanel) {
			EventDelegate.Add (this.backButton.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.BackClicked));
		}
				EventDelegate.Add (this.attackAgianButton.GetComponent<UIButton> ().onClick, new EventDelegate.Callback (this.AttackAgainClicked));
	}
	
	/// <summary>
	/// Used for the rivals and profile fallback path. Without NotRival, a RivalsControl on the same
	/// GameObject must exist. It opens the bounties tab when BountyAttackClicked is set and the
	/// rivals tab otherwise. Unlike the other back handlers, it clears no GameManager flag.
	/// </summary>
	private void BackClicked() {
		Debug.Log ("Back button is clicked");
		if (NotRival) {
		
			ProfilePlayer.transform.Find("buttons").gameObject.SetActive(true);
			ProfilePlayer.transform.Find("ProfileTabs").gameObject.SetActive(true);
		} else {
			Debug.Log ("else button Bounty is clicked Value \t\t\t\t"+SingeltonBase<GameManager>.Instance.BountyAttackClicked);
			Debug.Log ("else button Rival is clicked Value \t\t\t\t"+SingeltonBase<GameManager>.Instance.RivalAttackClicked);
			if (SingeltonBase<GameManager>.Instance.BountyAttackClicked) {
			Debug.Log("b button is clicked");
			base.gameObject.GetComponent<RivalsControl> ().gotoScreen (RivalsControl.RivalsTab.BOUNTIES);
		} else {
			Debug.Log("r button is clicked");
			base.gameObject.GetComponent<RivalsControl> ().gotoScreen (RivalsControl.RivalsTab.RIVALS);
		}
		}
		UnityEngine.MonoBehaviour.Destroy (this.rivalView);
	}
	private void feedPanelBackClicked() {
		// Clearing the flag first means the next showBattleResults call no longer takes the
		// message feed branch.
		SingeltonBase<GameManager>.Instance.BattleScreenMessagesPanel = false;
		
		Transform feedItem = null;
		if(GameObject.Find("FeedPanel(Clone)").transform.Find("ProfileTabs")==null)
		{
			
			 feedItem = GameObject.Find ("FeedPanel(Clone)").transform.Find ("MessageDisplayItem(Clone)");
			
		}
		else
		{
			
			 feedItem = GameObject.Find ("FeedPanel(Clone)").transform.Find ("ProfileTabs").Find ("ProfileBattles").Find ("MessageDisplayItem(Clone)");
			
		}
		if (feedItem != null) {	
			feedItem.gameObject.SetActive (true);
		}
		UnityEngine.MonoBehaviour.Destroy (this.rivalView);
	}
	private void battleFeedPanelBackClicked() {
		// Re-shows the Messages container hidden when the view opened, then removes the view.
		SingeltonBase <GameManager>.Instance.BattleScreenBattleMessagesPanel = false;
		
		GameObject.Find ("FeedPanel(Clone)").transform.Find ("Messages").gameObject.SetActive (true);
		UnityEngine.MonoBehaviour.Destroy (this.rivalView);
	}
	private void profilePanelBackClicked() {
		
		// Clears the profile flag and re-shows the message item hidden in ProfileBattles before
		// removing the view.
		SingeltonBase<GameManager>.Instance.BattleScreenProfilePanel = false;
		Transform ProfileItem = GameObject.Find ("ProfilePanel(Clone)").transform.Find ("ProfileTabs").Find ("ProfileBattles").Find ("MessageDisplayItem(Clone)");
		if (ProfileItem != null) {
				
			ProfileItem.gameObject.SetActive (true);
		}
		UnityEngine.MonoBehaviour.Destroy (this.rivalView);
	}
	/// <summary>
	/// Sends a TRANSACT_RIVALS call with the rival code and attacking_for_bounty. For example, with
	/// BountiesButtonClickedName true, the call sends attacking_for_bounty "true" and rival set to
	/// the stored code. The reply is delivered to attackResponse.
	/// </summary>
	void AttackAgainClicked() {
		
		Debug.Log ("Attack Again button is clicked"+"  bounty state \t\t\t\t"+SingeltonBase<GameManager>.Instance.BountiesButtonClickedName);
			if(rivalArmyCode != null) {
				Dictionary<string,string> parms = new Dictionary<string, string>() ;
			if (SingeltonBase<GameManager>.Instance.BountiesButtonClickedName) {
				parms.Add("attacking_for_bounty", "true");
			} else {
				parms.Add("attacking_for_bounty", "false");
			}
					parms.Add("rival", rivalArmyCode);
					DelegateManager.ResponseDelegate attackRivalDelegate = new DelegateManager.ResponseDelegate (this.attackResponse);
					SingeltonBase<MainManager>.Instance.Rest.callAPI (parms, RestAPICaller.APIType.TRANSACT_RIVALS, attackRivalDelegate);
				}
	}
	private void attackResponse(string response) {
		// A null or empty reply only shows the failure message box, and the current view stays
		// open.
		JSONNode getAttackResponse = string.IsNullOrEmpty(response) ? null : JSONNode.Parse(response);
		if(string.IsNullOrEmpty(response)) {
			SingeltonBase <MainManager>.Instance.itemFactory.addMessageBox(SingeltonBase <MainManager>.Instance.settingsParser.getString("rival_transaction_failed"), SingeltonBase <MainManager>.Instance.settingsParser.getString("rival_transaction_failed_message_1"));
		} else {
			// Any non-empty reply first destroys the current view. On success, showBattleResults
			// then builds a replacement.
			UnityEngine.MonoBehaviour.Destroy (this.rivalView);
			string error = getAttackResponse["error_message"];
			// A present error_message marks failure. The checks run in order: profile host, then
			// message feed, then a RivalsControl or FeedControl on this GameObject, and otherwise
			// a return to the main menu.
			if(error != null) {
				SingeltonBase <MainManager>.Instance.itemFactory.addMessageBox(SingeltonBase <MainManager>.Instance.settingsParser.getString("rival_transaction_failed"), error);
				if (NotRival) {
					ProfilePlayer.transform.Find("buttons").gameObject.SetActive(true);
					ProfilePlayer.transform.Find("ProfileTabs").gameObject.SetActive(true);
					Transform ProfileItem = ProfilePlayer.transform.Find ("ProfileTabs").Find ("ProfileBattles").Find ("MessageDisplayItem(Clone)");
					if (ProfileItem != null) {
						
						ProfileItem.gameObject.SetActive (true);
					}
				} else if (SingeltonBase <GameManager>.Instance.BattleScreenMessagesPanel) {
					Transform feedItem = null;
					if(GameObject.Find("FeedPanel(Clone)").transform.Find("ProfileTabs")==null)
					{
						
						feedItem = GameObject.Find ("FeedPanel(Clone)").transform.Find ("MessageDisplayItem(Clone)");
						
					}
					else
					{
						feedItem = GameObject.Find ("FeedPanel(Clone)").transform.Find ("ProfileTabs").Find ("ProfileBattles").Find ("MessageDisplayItem(Clone)");
						
					}
					if (feedItem != null) {	
						feedItem.gameObject.SetActive (true);
					}
					// Re-shows the feed categories when a FeedControl sits on the same GameObject.
					if(gameObject.GetComponent<FeedControl>()!=null){
						gameObject.GetComponent<FeedControl>().Categories.SetActive(true);
					}
				} else if(gameObject.GetComponent<RivalsControl>()!=null) {
					gameObject.GetComponent<RivalsControl>().gotoScreen(RivalsControl.RivalsTab.RIVALS);
				}else if(gameObject.GetComponent<FeedControl>()!=null){
					gameObject.GetComponent<FeedControl>().Categories.SetActive(true);
				}	
				
				else {
					// Clears these view and battle-screen flags before the main menu state change,
					// so later screens do not read them as set.
					SingeltonBase<GameManager>.Instance.RivalView = false;
					SingeltonBase<GameManager>.Instance.OlympianView = false;
					SingeltonBase<GameManager>.Instance.OlympianChangeClass = false;
					SingeltonBase<GameManager>.Instance.OlympianChangeGod = false;
					SingeltonBase<GameManager>.Instance.OlympianResetCharacter = false;
					SingeltonBase<GameManager>.Instance.BattleScreenMessagesPanel = false;
					SingeltonBase<GameManager>.Instance.BattleScreenProfilePanel = false;
					SingeltonBase<GameManager>.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
				}
			} else {
				// On success the new results replace the stored ones, and showBattleResults picks
				// its host panel again from the current flags.
				SingeltonBase <PlayerManager>.Instance.battleResults = getAttackResponse["battle_results"];
				this.showBattleResults ();
			}
			// Runs for every non-empty reply, error or success, handing the whole response to
			// PlayerManager to refresh the bounty list, profile and data.
			SingeltonBase <PlayerManager>.Instance.finishBountyList(getAttackResponse);
			SingeltonBase <PlayerManager>.Instance.setPlayerProfile(getAttackResponse);
			SingeltonBase <PlayerManager>.Instance.updateData();
		}
		
	}
}
