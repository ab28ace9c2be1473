/*
 * Builds a cancel button and a confirm button under a new "Buttons" object made from this object's
 * parent, and keeps them hidden until SetActive moves them to a position and shows them. A click
 * raises the matching event and then hides both buttons again.
 */
using System;
 
using UnityEngine;

sealed class ConfirmationButtons : MonoBehaviour
{
    private GameObject buttons;
    public GameObject ConfirmButtonPrefab;
    public GameObject CancelButtonPrefab;

    public event Action ConfirmButtonClick;
    public event Action CancelButtonClick;

    void Start()
    {
        buttons = ObjectFactory.Get(transform.parent, 0f, 0f, "Buttons");
        CreateButton(CancelButtonPrefab, () => CancelButtonClick?.Invoke(), buttons.transform);
        CreateButton(ConfirmButtonPrefab, () => ConfirmButtonClick?.Invoke(), buttons.transform);
        buttons.SetActive(false);
    }

    private void CreateButton(GameObject prefab, Action handler, Transform parent)
    {
        var button = Instantiate(prefab, parent);

        button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
        {
            handler();
            buttons.SetActive(false);
        });
        // Each button is set to 50 by 50, whatever size its prefab has.
        button.GetComponent<RectTransform>().sizeDelta = new Vector2(50f, 50f);
    }

    public void SetActive(Vector3 position)
    {
        buttons.transform.position = position;
        buttons.SetActive(true);
    }
}
