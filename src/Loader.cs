/*
 * Each frame, reads image counts and current file progress from the ImageCache on the same object
 * and shows them on three labels. Once all images are downloaded and no screensController clone
 * exists, it spawns the controller prefab and destroys the labels.
 */
using UnityEngine;
using System;

public class Loader : MonoBehaviour {


	public UILabel label;
	public UILabel progressLabel;
	public UILabel totalProgressLabel;
	public GameObject controller;
	public GameObject labels;

	public int totalProgress;
	public int downloaded;
	public int totalImages;


	void Start () {
	
	}
	
	void Update () 
	{   
		totalImages = GetComponent<ImageCache>().totalImages;
		downloaded = GetComponent<ImageCache>().downloadedImages;
        label.text = "Downloaded " + downloaded + " of " + totalImages + " Images";
		progressLabel.text = "Image Progress : "+ Convert.ToInt32(GetComponent<ImageCache>().fileProgress*100) + " %";
		// Integer percentage, truncated: for example, 3 of 12 downloaded gives 25.
		totalProgress = (int)(((float)downloaded /(float) totalImages) * 100f);
		totalProgressLabel.text = "Total Progress : " + totalProgress + " %";

		if(GameObject.Find("screensController(Clone)") == null){
		
			if(totalImages == downloaded){
				GameObject newObj = Instantiate(controller) as GameObject;
				Destroy(labels);
			}
             
		}

        
    }
}
