using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour {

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
