/*
 * Shows one game's name, names the GameObject after its _id, and on click makes it GameManager's
 * current game, clears ShowHotzone and loads the Map scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.UI;

public class GameItemScript : ItemIcon
{
    public Text GameNameText;
    public Games Game;

    public override void Refresh()
    {
        Game = item as Games;
        GameNameText.text = Game.gameName;
        // Naming the object by id lets the host's click command find this button by the game's
        // _id.
        gameObject.name = Game._id;
        GetComponent<Button>().onClick.AddListener(() => OnGameItemClicked());
    }

    private void OnGameItemClicked()
    {
        Singleton<GameManager>.instance.CurrentGame = Game;
        Singleton<GameManager>.instance.ShowHotzone = false;
        Application.LoadLevel((int)AppScenes.Map);
    }
}
