using System;
using UnityEngine;
using Random = UnityEngine.Random;
using System.IO;
using UnityEngine.UI;
using SimpleJSON;


// File Purpose: This file calls the inforamtion of the customized skin
//               to auto fill the gear pieces
public class GearControl : MonoBehaviour {
    
    private UIItemFactory itemFactory; //Creates NGUI Elements from Object Name
    
    private GameObject tabBarButtons;  //Holds the list of buttons from the tab_bar_gear prefab

    
// Use this for initialization
    void Start(){
        //Get the item factory
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
    }
    
    void Update () {}
    
    public void ButtonClicked(){
        GameManager.Instance.ChangeState(GameManager.GameState.MAINMENUSCREEN);
    }

    public void setControls(JSONNode createNode, SkinParser skin){
    
    }
}
