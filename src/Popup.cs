/*
 * Shows a message in a text field and destroys its own GameObject when dismissed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour {

    [SerializeField]
    private Text MessageText;

    public void SetText(string msg)
    {
        MessageText.text = msg;
    }

    public void DestroyPopup()
    {
        Destroy(this.gameObject);
    }
}
