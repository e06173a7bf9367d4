using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Stacks the children top to bottom by their heights and sizes itself to hold them.
    /// </summary>
    public class ScrollContent : MonoBehaviour
    {
        public void RefreshContent()
        {
            float height = 0;
            foreach (Transform child in transform)
            {
                child.localPosition = new Vector3(child.localPosition.x, -height, child.localPosition.z);
                height += child.GetComponent<RectTransform>().GetHeight();
            }
            RectTransform rectTransform = GetComponent<RectTransform>();
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        }
    }
}
