/*
 * Shows the player's role label and icon for the current game. OnEnable and SetRole do nothing
 * while GameManager.ShowHotzone is set. A startTime of 0 hides the display; otherwise the role
 * string picks a label and one of the Sprites entries.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RoleDisplay : MonoBehaviour {

    [SerializeField]
    private Image RoleImage;

    [SerializeField]
    private Text RoleText;

    /// <summary>
    /// Needs at least five entries: 0 Human, 1 Zombie Slayer, 2 Hero, 3 Master, and 4 shared by
    /// Zombie, KilledZombie and Original Zombie.
    /// </summary>
    [SerializeField]
    private Sprite[] Sprites;

    [SerializeField]
    private GameObject RoleDisplayGameObject;

    void OnEnable()
    {
        if (!Singleton<GameManager>.instance.ShowHotzone)
        {
            SetRole();
        }
    }

    public void SetRole()
    {
        //To hide Role display when event has not started.
        if (!Singleton<GameManager>.instance.ShowHotzone)
        {
            if (Singleton<GameManager>.instance.CurrentGame.startTime == 0)
                RoleDisplayGameObject.SetActive(false);
            else
            {
                RoleDisplayGameObject.SetActive(true);
                // Human is matched with Contains and checked first, so any role containing Human
                // takes this branch; the rest need an exact match. A role matching none keeps the
                // earlier text and sprite while the display is shown.
                if (Singleton<GameManager>.instance.CurrentGame.userState.role.Contains("Human"))
                {
                    RoleText.text = "Human";
                    RoleImage.sprite = Sprites[0];
                }
                else if (Singleton<GameManager>.instance.CurrentGame.userState.role.Equals("ZombieSlayer"))
                {
                    RoleText.text = "Zombie Slayer";
                    RoleImage.sprite = Sprites[1];

                }
                else if (Singleton<GameManager>.instance.CurrentGame.userState.role.Equals("HZombieSlayer"))
                {
                    RoleText.text = "Hero Zombie Slayer";
                    RoleImage.sprite = Sprites[2];

                }
                else if (Singleton<GameManager>.instance.CurrentGame.userState.role.Equals("MZombieSlayer"))
                {
                    RoleText.text = "Master Zombie Slayer";
                    RoleImage.sprite = Sprites[3];

                }
                else if (Singleton<GameManager>.instance.CurrentGame.userState.role.Equals("Zombie") || Singleton<GameManager>.instance.CurrentGame.userState.role.Equals("KilledZombie"))
                {
                    RoleText.text = "Zombie";
                    RoleImage.sprite = Sprites[4];

                }
                else if (Singleton<GameManager>.instance.CurrentGame.userState.role.Equals("OZombie"))
                {
                    RoleText.text = "Original Zombie";
                    RoleImage.sprite = Sprites[4];

                }
            }
        }
    }
}
