/*
 * Makes a dragged unit icon follow the mouse within bounds and report itself to the parent
 * UnitTypePanel's OnItemSet when clicked. Start computes the bounds once, from the matrix rect and
 * the parent's position.
 */
using UnityEngine;

internal class UnitTypeIcon : MonoBehaviour
{

    //For clamping pic
    private float leftBound;
    private float rightBound;
    private float topBound;
    private float bottomBound;

    private void Start()
    {
        Rect rect = transform.parent.GetComponent<UnitTypePanel>().MatrixTransfrom.GetComponent<RectTransform>().rect;
        Vector3 panelPos = transform.parent.position;
        leftBound = panelPos.x + rect.xMin;
        rightBound = panelPos.x + rect.xMax;
        // The vertical range runs from twice the icon's height up to the icon height plus the
        // matrix height. These values are not offset by the panel's position as the horizontal
        // ones are.
        bottomBound = GetComponent<RectTransform>().rect.height + GetComponent<RectTransform>().rect.height;
        topBound = GetComponent<RectTransform>().rect.height + rect.height;
        var button = GetComponent<UnityEngine.UI.Button>();
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() =>
        {
            transform.parent.GetComponent<UnitTypePanel>().OnItemSet?.Invoke(this);
        });
    }

    void Update()
    {
        transform.position = new Vector3(Mathf.Clamp(Input.mousePosition.x, leftBound, rightBound),
                                         Mathf.Clamp(Input.mousePosition.y, bottomBound, topBound),
                                         Input.mousePosition.z);
    }
}
