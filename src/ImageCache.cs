/*
 * On start, fills a fixed list of image file names and walks it in a coroutine, downloading each
 * image that is not already stored in the app's persistent data folder for the chosen resolution.
 * Downloads run one after another: each request is polled every tenth of a second, with its
 * progress published in fileProgress, and is then written to disk. downloadedImages counts both
 * files already found and successful saves. downloadImage runs the same check-or-download path for
 * one named image and reports back through a callback. Files are stored at
 * persistentDataPath/<resolution>/<name>, while their URLs are built on ImageDownload_BaseURL.
 */
using System.Collections;
using System.IO;
using UnityEngine;

public class ImageCache : MonoBehaviour
{	
	string ImageDownload_BaseURL = "http://images-dev.example/static/uni/";
	string ImageDownloadLiveUrl = "http://images.example/static/elysiumclient/iphoneX2/" ;
	/// <summary>
	/// Filled only by init; until then totalImages is 0, so the loops in sendURLs and sendURL do
	/// nothing.
	/// </summary>
	string[] ic_ImageNames;
	/// <summary>
	/// Set to the name count in init; both download loops use it as their bound.
	/// </summary>
	public int totalImages;
	/// <summary>
	/// Counts images found on disk or saved successfully; failed downloads are not counted, so
	/// after a failure it stays below totalImages.
	/// </summary>
	public int downloadedImages;
	/// <summary>
	/// Progress from 0 to 1 of the request being polled; it is not reset between files, so it keeps
	/// the last value read before each request finished.
	/// </summary>
	public float fileProgress;
    WWW www;
	/// <summary>
	/// Folder names for the selectable resolutions; with the default selectedResolution of 2, files
	/// go under 720x1080.
	/// </summary>
	string[] resolution = new string[]{"320x480", "640x960", "720x1080", "1536x2304"};
    string newFolderPath =string.Empty;

    /// <summary>
    /// Must be 0 to 3, since it indexes resolution; any other value throws IndexOutOfRangeException
    /// the first time a path is built.
    /// </summary>
    public int selectedResolution = 2;

	void Start ()
	{
        init ();
	}

	void Update ()
	{
    }

	void init ()
	{				
		ic_ImageNames = new string[] {

		"3tab.png",
		"ADmin.png",
		"AbilityPointsToSpend.png",
		"Accept.png",
		"AcceptDown.png",
		"AddBounty.png",
		"AddPoint.png",
		"AdminMode.png",
		"AdminModeDown.png",
		"AdminOff.png",
		"AdminOn.png",
		"AlertBG.png",
		"Aphrodite.png",
		"Ares.png",
		"Arrow.png",
		"ArrowBack.png",
		"ArrowDown.png",
		"ArrowWide.png",
		"Athena.png",
		"Attack.png",
		"AttackAgain.png",
		"AttackDown.png",
		"Back.png",
		"BackDown.png",
		"BattleContinue.png",
		"BattleContinueDown.png",
		"BattleDefeat.png",
		"BattleItemBG.png",
		"BattleResults.png",
		"BattleTryAgain.png",
		"BattleTryAgainDown.png",
		"BattleVictory.png",
		"BeginQuestButton.png",
		"BeginQuestButtonDown.png",
		"Block.png",
		"BottomBanner.png",
		"Bounty.png",
		"BountyDown.png",
		"ButtonDown.png",
		"CHAT.png",
		"CLANS.png",
		"Cancel.png",
		"Cell_Background.png",
		"Cell_Background_Selected.png",
		"CharCreateBG.png",
		"CharInfoBox.png",
		"Char_Philosopher.png",
		"Char_Soldier.png",
		"Char_Statesman.png",
		"ChatBG.png",
		"ChatBar.png",
		"ChatHistory.png",
		"ChatHistoryDown.png",
		"Citizens_0000_NameBar.png",
		"Citizens_0001_page-back.png",
		"Citizens_0001_page-backDown.png",
		"Citizens_0002_page-forward.png",
		"Citizens_0002_page-forwardDown.png",
		"Citizens_0003_InviteButton.png",
		"Citizens_0003_InviteButtonDown.png",
		"Citizens_0004_MyCitizens.png",
		"Citizens_0005_RecruitCitizens.png",
		"ClanIconBorder.png",
		"ClanInfo.png",
		"ClanTitleBar.png",
		"ClassNameBox.png",
		"Delete.png",
		"DeleteAll.png",
		"Demeter.png",
		"Dismiss.png",
		"Done.png",
		"DoneDown.png",
		"ElysiumBG.png",
		"ElysiumLogo.png",
		"ExpBar.png",
		"GetMore.png",
		"God_Aphrodite.png",
		"God_Ares.png",
		"God_Athena.png",
		"God_Demeter.png",
		"God_Poseidon.png",
		"God_Zeus.png",
		"GodsNameBox.png",
		"Help.png",
		"IncomeUpkeepBox.png",
		"Join.png",
		"JoinDown.png",
		"Login.png",
		"LoginDown.png",
		"Logout.png",
		"MEMBERS.png",
		"MarkAllRead.png",
		"Message.png",
		"MessageDown.png",
		"Minus.png",
		"Music.png",
		"My-clan.png",
		"NameBar.png",
		"NameEmailEntry.png",
		"NewGame.png",
		"NewGameDown.png",
		"News_BattleIcon.png",
		"News_DirectMessage.png",
		"News_Invite.png",
		"News_System-Message.png",
		"News_all.png",
		"News_new-copy.png",
		"Next.png",
		"NextDown.png",
		"OffAphrodite.png",
		"OffAres.png",
		"OffAthena.png",
		"OffDemeter.png",
		"OffPhilosopher.png",
		"OffPoseidon.png",
		"OffSStatesman.png",
		"OffSoldier.png",
		"OffZeus.png",
		"OlympiansBar.png",
		"OlympiansBuy.png",
		"Olympians_Buy.png",
		"Olympians_BuyDown.png",
		"Olympians_BuyTributePoints.png",
		"Olympians_OlympiansBanner.png",
		"Olympians_OlympiansBox.png",
		"PasswordEntry.png",
		"PasswordIcon.png",
		"Philosopher.png",
		"Plus.png",
		"PlusDown.png",
		"PlusWide.png",
		"PlusWideDown.png",
		"Poseidon.png",
		"PrivateRoom.png",
		"Profile.png",
		"ProfileBG.png",
		"ProfileBattles.png",
		"ProfileButton.png",
		"ProfileButtonDown.png",
		"ProfileGear.png",
		"ProfileGearWindow.png",
		"ProfileInfo.png",
		"ProfileOthers.png",
		"Profile_LevelUp.png",
		"PropertyIconBG.png",
		"PropertyIconCover.png",
		"PublicRoom.png",
		"QuestAreaElysium.png",
		"QuestAreaErebos.png",
		"QuestAreaGaia.png",
		"QuestAreaOkeanos.png",
		"QuestAreaOlympus.png",
		"QuestAreaTartarus.png",
		"QuestDetails_BeginDown.png",
		"QuestDetails_BeginUp.png",
		"QuestDetails_TopNav.png",
		"QuestGold.png",
		"QuestInt.png",
		"QuestMasteryProgressBar.png",
		"QuestTemplate.png",
		"QuestTemplateBack.png",
		"Quest_Back.png",
		"Quest_BackOff.png",
		"Quest_EncounterBox.png",
		"Quest_FAILURE.png",
		"Quest_ItemReceived.png",
		"Quest_MasteryFull.png",
		"Quest_QuestCompletion.png",
		"Quest_QuestResults.png",
		"Quest_SUCCESS.png",
		"Quest_TryAgain.png",
		"Quest_TryAgainOff.png",
		"Reassign.png",
		"RedOut.png",
		"Reject.png",
		"RejectDown.png",
		"Reply.png",
		"ReportAbuse.png",
		"RivalsName.png",
		"RivalsProfile.png",
		"RivalsProfileDown.png",
		"SelectedAphrodite.png",
		"SelectedAres.png",
		"SelectedAthena.png",
		"SelectedDemeter.png",
		"SelectedPhilosopher.png",
		"SelectedPoseidon.png",
		"SelectedSoldier.png",
		"SelectedStatesman.png",
		"SelectedZeus.png",
		"Send.png",
		"SmallDelete.png",
		"Soldier.png",
		"Sound.png",
		"SoundOff.png",
		"SplashWindow.png",
		"Statesman.png",
		"TempleIcon.png",
		"TopBanner.png",
		"Unblock.png",
		"ViewMessage.png",
		"ViewMessageDown.png",
		"WallPostsIcon.png",
		"WeaponIconCover.png",
		"WeaponsIconBG.png",
		"Zeus.png",
		"abilities.png",
		"background.png",
		"bb_clan.png",
		"bb_clanOFF.png",
		"bb_gear.png",
		"bb_gearOFF.png",
		"bb_home.png",
		"bb_homeBB.png",
		"bb_invites.png",
		"bb_invitesOFF.png",
		"bb_messages.png",
		"bb_messagesOFF.png",
		"bb_quests.png",
		"bb_questsOFF.png",
		"bb_rivals.png",
		"bb_rivalsOFF.png",
		"bg.png",
		"button.png",
		"buy.png",
		"comments.png",
		"deposit.png",
		"depositDown.png",
		"gauge.png",
		"genericbox.png",
		"gold.png",
		"heal.png",
		"healDown.png",
		"iconCover.png",
		"info.png",
		"messages_bg.png",
		"mm_citizens.png",
		"mm_clans.png",
		"mm_gear.png",
		"mm_levelup.png",
		"mm_mysettings.png",
		"mm_newsfeed.png",
		"mm_olympians.png",
		"mm_profile.png",
		"mm_property.png",
		"mm_quests.png",
		"mm_rivals.png",
		"mm_temple.png",
		"mm_treasury.png",
		"rivalsWbounty.png",
		"selected-tab-copy.png",
		"sell.png",
		"tab.png",
		"tab_background.png",
		"tab_selected.png",
		"temple.png",
		"treasury.png",
		"tutorial1.png",
		"tutorial2.png",
		"withdraw.png",
		"withdrawDown.png"};
		// Set before the coroutine starts, because sendURLs uses it as its loop bound.
		totalImages = ic_ImageNames.Length;
		StartCoroutine (sendURLs ());
	}

	IEnumerator sendURLs ()
	{				
		for (int i = 0; i < totalImages; i++) {

            // The remote path keeps a skin segment: with the default resolution, Back.png becomes
            // 720x1080/skin/Back.png, appended to ImageDownload_BaseURL.
            string filePath = resolution[selectedResolution] + "/skin/" + ic_ImageNames [i];

            string fileLocalPath = Application.persistentDataPath + "/" + filePath;

            string fileUrl = ImageDownload_BaseURL + filePath;


            // The check looks at persistentDataPath/720x1080/Back.png, where saveImage writes,
            // without the skin segment, so a later run skips files saved by an earlier one.
            if (System.IO.File.Exists(Application.persistentDataPath + "/" + resolution[selectedResolution]+ "/" 	+ ic_ImageNames [i])) {
                downloadedImages++;
			} else {

            // Yielding on the nested coroutine waits for this download and its save to finish
            // before the next name is tried, so only one request is active at a time.
            yield return StartCoroutine (startDownload  (fileUrl, ic_ImageNames [i]));
            }
		}
	}
    /// <summary>
    /// Starts the single-image path; callback receives the image name once the file is on disk or
    /// the download attempt has ended, and is never called if the name is not in ic_ImageNames.
    /// </summary>
    public void downloadImage(string imagename, string imageType, DelegateManager.ResponseDelegate callback)
    {
        StartCoroutine(sendURL(imagename, imageType, callback));
    }

    IEnumerator sendURL(string imageName, string imageType, DelegateManager.ResponseDelegate callback)
    {
        for (int i = 0; i < totalImages; i++)
        {
            if (ic_ImageNames[i] != imageName)
            {
                continue;
            }

            // Unlike sendURLs, the URL uses imageType as its folder, but the file is still checked
            // and saved under the selected resolution folder.
            string filePath = imageType + "/" + ic_ImageNames[i];

            string fileLocalPath = Application.persistentDataPath + "/" + filePath;

            string fileUrl = ImageDownload_BaseURL + filePath;


            if (System.IO.File.Exists(Application.persistentDataPath + "/" + resolution[selectedResolution] + "/" + ic_ImageNames[i]))
            {
                downloadedImages++;
                // An image already on disk is reported at once, with no request made.
                callback.Invoke(ic_ImageNames[i]);
            }
            else
            {

                yield return StartCoroutine(startDownload(fileUrl, ic_ImageNames[i], callback));
            }
        }
    }

    IEnumerator startDownload(string url, string name, DelegateManager.ResponseDelegate callback)
    {									
		WWW www = new WWW(url);		
		// Polls every 0.1 seconds instead of every frame, copying progress into fileProgress for
		// display.
		while (www.progress < 1) {               
            fileProgress = www.progress;
            yield return new WaitForSeconds(0.10f);	                       
		}             
            
        // Yielding the WWW object waits until the request is done, so bytes and error are final
        // before saveImage reads them.
        yield return www;

        saveImage(www, name);
        // Invoked whether or not the save succeeded, so the callback alone does not tell success
        // from failure.
        callback.Invoke(name);
    }


    /// <summary>
    /// Same steps as the callback overload, used by the bulk loop in sendURLs.
    /// </summary>
    IEnumerator startDownload(string url, string name)
    {
        WWW www = new WWW(url);
        while (www.progress < 1)
        {
            fileProgress = www.progress;
            yield return new WaitForSeconds(0.10f);
        }

        yield return www;

        saveImage(www, name);     
    }

    void saveImage(WWW request,string name)
	{

        // Creates the resolution folder on first use, so WriteAllBytes does not fail on a missing
        // directory.
        if (!Directory.Exists(Application.persistentDataPath + "/" + resolution[selectedResolution]))
        {
            Directory.CreateDirectory(Application.persistentDataPath + "/" + resolution[selectedResolution]);
        }

        string path = Application.persistentDataPath + "/" + resolution[selectedResolution] + "/" + name;
        
        // Writes only when the request reported no error and returned data; an empty body is
        // logged as a failure and leaves no file, so a later run tries that image again.
        if (request.error == null && request.bytes.Length != 0) {  
			File.WriteAllBytes(path, request.bytes);	
            downloadedImages++;
			} else {
				Debug.Log("Image download failed: " + name + " " + request.error);
			}

        request = null;

	}


}
