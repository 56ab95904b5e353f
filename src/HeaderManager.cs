/*
 * Fills a player stats header from the cached profile JSON. setHeader applies skin textures and
 * label styles from the SkinParser on the object tagged MainController, then calls updateData.
 * updateData writes the profile fields into the labels and sets four progress bars to the share of
 * their regeneration cycle that has passed. It adjusts the server's seconds-left values by the gap
 * between startTime and GameManager.Instance.time. The gold gauge can also raise an upkeep alert
 * through itemFactory, which is assigned in Start, so Start must run before that path is reached.
 */
using UnityEngine;
using System;
using System.Globalization;
using SimpleJSON;
/// <summary>
/// Header manager.
/// </summary>
public class HeaderManager: MonoBehaviour
{
    /// <summary>
    /// Label objects styled by setHeader and filled by updateData; playerName is expected to have a
    /// child named TextEmoji with a TextMeshProUGUI.
    /// </summary>
    public GameObject playerName;
    public GameObject playerHealth;
    public GameObject playerGod;
    public GameObject playerGold;
    public GameObject playerEnergy;
    public GameObject playerIntellect;
    public GameObject playerLevel;
    public GameObject playerExperience;
    public GameObject playerArmyCode;

    /// <summary>
    /// Gauge objects need a UITexture for setHeader and a UIProgressBar for updateData.
    /// </summary>
    public GameObject healthGuage;
    public GameObject goldGuage;
    public GameObject energyGuage;
    public GameObject intellectGuage;

    /// <summary>
    /// Time.time at Awake; getCycleRemaining measures elapsed time from here to
    /// GameManager.Instance.time.
    /// </summary>
    float startTime;
    private UIItemFactory itemFactory;
    void Start()
    {
        itemFactory = GameObject.Find("_UIItemFactoryManager").GetComponent<UIItemFactory>();
    }

    void Awake()
    {
        startTime = Time.time;
        // Setting the shared time to the same moment as startTime makes the elapsed offset start
        // at zero.
        GameManager.Instance.time =  Time.time;
    }

    private SkinParser skin;

    /// <summary>
    /// Sets the header.
    /// </summary>
    public void setHeader()
    {
        // Looked up on each call, so the tagged MainController object with a SkinParser must exist
        // whenever the header is set.
        skin = GameObject.FindGameObjectWithTag("MainController").GetComponent<SkinParser>();

        string name = "stats_bar";

        // Settings the background image
        this.gameObject.GetComponent<UITexture>().mainTexture = skin.getImage(name, "background");

        // Setting field values
        skin.setLabel(playerName, name, "name");
        // Health, gold, energy and intellect all share the "stats" label style.
        skin.setLabel(playerHealth, name, "stats");
        skin.setLabel(playerGod, name, "class_and_god");
        skin.setLabel(playerGold, name, "stats");
        skin.setLabel(playerEnergy, name, "stats");
        skin.setLabel(playerIntellect, name, "stats");
        skin.setLabel(playerLevel, name, "level");
        skin.setLabel(playerArmyCode, name, "army");

        // Setting guage images
        healthGuage.GetComponent<UITexture>().mainTexture = skin.getImage(name, "gauge");
        goldGuage.GetComponent<UITexture>().mainTexture = skin.getImage(name, "gauge");
        energyGuage.GetComponent<UITexture>().mainTexture = skin.getImage(name, "gauge");
        intellectGuage.GetComponent<UITexture>().mainTexture = skin.getImage(name, "gauge");


        // Refreshes the values right after styling so the header is never shown styled but empty.
        this.updateData();
    }

    public void updateData()
    {
        // An empty cached response leaves every label and gauge at its previous value.
        if (GameManager.Instance.profileResponse.Equals(String.Empty) && GameManager.Instance.profileResponse.Length < 1)
        {
            return;
        }
        // Player info
        JSONNode json = JSONNode.Parse(GameManager.Instance.profileResponse);

        // The displayed name is encoded, has its emoji codes converted, and is then decoded, while
        // PlayerManager keeps the raw JSON name.
        string name = PlayerManager.Instance.EncodeNonAsciiCharacters((string)json["name"], false);
        PlayerManager.Instance.name = (string)json["name"];


        name = EmojiDictionary.Instance.convertCodeIntoEmojiText(name);
        name = PlayerManager.Instance.DecodeEncodedNonAsciiCharacters(name, false);
        playerName.transform.Find("TextEmoji").GetComponent<TMPro.TextMeshProUGUI>().text = name.ToString();


        playerName.transform.Find("TextEmoji").gameObject.SetActive(true);

        playerHealth.GetComponent<UILabel>().text = (string)json["health"] + "/" + (string)json["max_health"];
        playerGod.GetComponent<UILabel>().text = (string)json["class"] + " of " + (string)json["god"];
        playerGold.GetComponent<UILabel>().text = (string)json["gold"];
        playerEnergy.GetComponent<UILabel>().text = (string)json["energy"] + "/" + (string)json["max_energy"];
        playerIntellect.GetComponent<UILabel>().text = (string)json["intellect"] + "/" + (string)json["max_intellect"];
        playerLevel.GetComponent<UILabel>().text = (string)json["level"];
        playerExperience.GetComponent<UILabel>().text = "EXP " + (string)json["experience"] + "/" + (string)json["max_experience"];
        playerArmyCode.GetComponent<UILabel>().text = (string)json["army_code"];

        // Change gauge values
        if (!json["intellect"].ToString().Equals(json["max_intellect"].ToString()))
        {
            if (float.Parse((string)json["timers"]["intellect_seconds_left"], CultureInfo.InvariantCulture) > 0)
            {
                int cycle = (int)float.Parse((string)json["timers"]["intellect_cycle_seconds"], CultureInfo.InvariantCulture);
                float intellect_seconds_left = float.Parse((string)json["timers"]["intellect_seconds_left"], CultureInfo.InvariantCulture);
                float time = getCycleRemaining(intellect_seconds_left);

                // Example: with a cycle of 300, 120 seconds left and an offset of 20, time is 100
                // and the gauge is 200/300, about 0.667.
                float updatedGauge = updateGauge(time, cycle);

                intellectGuage.GetComponent<UIProgressBar>().value = updatedGauge;
            }
        }
        else
        {
            intellectGuage.GetComponent<UIProgressBar>().value = 1.0f;
        }

        // Change gauge values
        if (!json["health"].ToString().Equals(json["max_health"].ToString()))
        {
            if (float.Parse((string)json["timers"]["health_seconds_left"], CultureInfo.InvariantCulture) > 0)
            {
                int cycle = (int)float.Parse((string)json["timers"]["health_cycle_seconds"], CultureInfo.InvariantCulture);
                float health_seconds_left = float.Parse((string)json["timers"]["health_seconds_left"], CultureInfo.InvariantCulture);
                float time = getCycleRemaining(health_seconds_left);

                float updatedGauge = updateGauge(time, cycle);

                healthGuage.GetComponent<UIProgressBar>().value = updatedGauge;
            }
        }
        else
        {
            healthGuage.GetComponent<UIProgressBar>().value = 1.0f;
        }

        // Unlike the other stats, gold has no full-value check, so its bar depends only on the
        // timer.
        if (float.Parse((string)json["timers"]["gold_seconds_left"], CultureInfo.InvariantCulture) > 0)
        {
            int cycle = (int)float.Parse((string)json["timers"]["gold_cycle_seconds"], CultureInfo.InvariantCulture);
            float gold_seconds_left = float.Parse((string)json["timers"]["gold_seconds_left"], CultureInfo.InvariantCulture);
            float time = getCycleRemaining(gold_seconds_left);

            float updatedGauge = updateGauge(time, cycle);

            // Because updateGauge truncates to whole seconds, this band is hit only at exactly 10%
            // of the cycle; with a cycle of 300 that means the truncated remaining time is 270.
            if(updatedGauge <= 0.1 && updatedGauge >= 0.098)
            {
                Debug.Log("Show dialogue box");

                if(float.Parse((string)json["gold"], CultureInfo.InvariantCulture) < float.Parse((string)json["upkeep"], CultureInfo.InvariantCulture) &&
                   float.Parse((string)json["income"], CultureInfo.InvariantCulture) < float.Parse((string)json["upkeep"], CultureInfo.InvariantCulture)){
                
                    Debug.Log("Show dialogue box");

                    GameObject dialogueUI = GameObject.Find("DialogueUI");

                    // The alert is added only when DialogueUI exists and has no Upkeep child,
                    // which keeps it from being shown twice.
                    if (dialogueUI != null && dialogueUI.transform.Find("Upkeep") == null){
                        itemFactory.addMessageBox("Upkeep Alert", "Your gear upkeep exceeds your income; gear will be disabled if you can't pay the upkeep. Try to increase your income or sell-off gear with a high upkeep.");
                    }
                    
                }
            }

            goldGuage.GetComponent<UIProgressBar>().value = updatedGauge;
        }

        // Energy follows the same rules as intellect and health.
        if (!json["energy"].ToString().Equals(json["max_energy"].ToString()))
        {
            Debug.Log("TRUE...!");

            if (float.Parse((string)json["timers"]["energy_seconds_left"], CultureInfo.InvariantCulture) > 0)
            {
                int cycle = (int)float.Parse((string)json["timers"]["energy_cycle_seconds"], CultureInfo.InvariantCulture);
                float energy_seconds_left = float.Parse((string)json["timers"]["energy_seconds_left"], CultureInfo.InvariantCulture);
                float time = getCycleRemaining(energy_seconds_left);

                float updatedGauge = updateGauge(time, cycle);

                energyGuage.GetComponent<UIProgressBar>().value = updatedGauge;
            }
        }
        else
        {
            energyGuage.GetComponent<UIProgressBar>().value = 1.0f;
        }
    }

    /// <summary>
    /// Returns the elapsed share of the cycle. The remaining time is truncated to an int and the
    /// elapsed part is clamped to 0..total. A total of zero or less gives 0. When the cycle is
    /// complete, the shared time is set to now, which enlarges the offset used by later
    /// getCycleRemaining calls.
    /// </summary>
    private float updateGauge(float left, int total)
    {
        float value = 0.0f;
        if (total > 0)
        {
            value = (float)Mathf.Min(Mathf.Max(0, total - (int)left), total) / (float)total;

            if (value == 1.0f)
            {
                GameManager.Instance.time = Time.time;
            }
        }

        return value;
    }

    /// <summary>
    /// Subtracts the elapsed offset from the server value; for example, startTime 5, shared time 25
    /// and 120 seconds left give 100.
    /// </summary>
    private float getCycleRemaining(float nodeCycleValue)
    {
        // The fresh cycleRemaining time
        float cycleRemaining = nodeCycleValue;

        float deltaTime = GameManager.Instance.time - startTime;

        return cycleRemaining - deltaTime;
    }
}
