/*
 * Runs the build menu. The panel lists the buildings available for the player's current epoch as
 * image buttons. Picking one that AllowToBuild permits hides the panel and creates a placement
 * preview (a BuildingObject) at the screen's horizontal centre, and clicking that preview shows
 * the confirm and cancel buttons. Confirm asks the preview to activate: success reopens the panel,
 * while failure keeps placement going. Cancel destroys the preview. buildingStarted marks an
 * active placement, and while it is set, or while the click is below maxHeight, Close leaves the
 * open panel alone. An epoch change rebuilds every button.
 */
using System.Linq;

internal sealed class BuildingManager : UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject CameraMoveButtons;
    public UnityEngine.GameObject BuildingButton;

    /// <summary>
    /// Building is allowed only with more than the price in gold; the placement itself charges it.
    /// </summary>
    public System.Func<string, bool> AllowToBuild = s => ControllerCore.Current.Player.Gold > BuildingsPrice.Price;

    private float maxHeight;

    private ConfirmationButtons confirmationButtons;

    public UnityEngine.GameObject ConfirmButtonPrefab;
    public UnityEngine.GameObject CancelButtonPrefab;
    public UnityEngine.UI.Button DestroyButton;

    private BuildingObject currentBuildingObject;
    private const float buttonDefaultSize = 100f;
    private const float buildingPanelOffset = 13f;

    private System.Collections.Generic.List<UnityEngine.GameObject> avaliableBuildings;
    private bool buildingStarted = false;

    private void Start()
    {
        ControllerCore.Current.BuildingManager = this;

        var rect = GetComponent<UnityEngine.RectTransform>();
        // maxHeight is the panel height in screen units plus the offset. For example, a rect
        // height of 100 at lossy scale 1.5 gives 150 + 13 = 163. It serves both as the button size
        // basis and as the click threshold in Close.
        maxHeight = rect.rect.size.y * GetComponent<UnityEngine.RectTransform>().transform.lossyScale.y + buildingPanelOffset;
        confirmationButtons = gameObject.AddComponent<ConfirmationButtons>();
        confirmationButtons.ConfirmButtonPrefab = ConfirmButtonPrefab;
        confirmationButtons.CancelButtonPrefab = CancelButtonPrefab;

        confirmationButtons.ConfirmButtonClick += () =>
        {
            // A successful confirm clears buildingStarted and shows the panel again. A failed one
            // leaves placement running with the preview red.
            buildingStarted = !currentBuildingObject.TryConfirm();

            if (!buildingStarted)
            {
                gameObject.SetActive(true);
                DestroyButton.gameObject.SetActive(false);
            }
        };

        confirmationButtons.CancelButtonClick += () => CancelBuilding();
        DestroyButton.onClick.AddListener(CancelBuilding);

        avaliableBuildings = BuildingFactory.GetAvaliableBuildingsPrefabs(ControllerCore.Current.Player).ToList();
        UpdateManagerMenu();

        // Plain assignment replaces any handler already set on this callback. Old buttons are
        // destroyed and the list is built again for the new epoch.
        ControllerCore.Current.Player.OnPlayerEpochChanged = () =>
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                UnityEngine.Object.Destroy(transform.GetChild(i).gameObject);
            }

            avaliableBuildings = BuildingFactory.GetAvaliableBuildingsPrefabs(ControllerCore.Current.Player).ToList();
            UpdateManagerMenu();
        };

        ControllerCore.Current.Player.OnBulidingManagerOpen += () =>
        {
            // Close is subscribed each time the manager opens and unsubscribes itself when it
            // actually closes.
            ControllerCore.Current.OnMouseClicked += Close;
        };

        DestroyButton.gameObject.SetActive(false);
        // The panel and the destroy button start hidden until the manager is opened.
        gameObject.SetActive(false);
    }

    private void ButtonClick(UnityEngine.GameObject building)
    {
        if (!AllowToBuild(building.name))
        {
            return;
        }

        gameObject.SetActive(false);
        DestroyButton.gameObject.SetActive(true);
        buildingStarted = true;

        // The copy keeps the prefab's name, because Unity would otherwise append "(Clone)". The
        // name is what AllowToBuild and the buttons are keyed on.
        var o = UnityEngine.Object.Instantiate(building);
        o.name = building.name;
        var center = ControllerCore.Current.Camera.ScreenToWorldPoint(new UnityEngine.Vector2(UnityEngine.Screen.width / 2, UnityEngine.Screen.height / 2));
        // The preview starts at the camera's centre x and at the prefab's own y.
        o.transform.position = new UnityEngine.Vector2(center.x, building.transform.position.y);
        currentBuildingObject = o.AddComponent<BuildingObject>();

        // Clicking the green preview places the confirm and cancel buttons at its screen position.
        currentBuildingObject.Click += () => 
            confirmationButtons.SetActive(ControllerCore.Current.Camera.WorldToScreenPoint(currentBuildingObject.transform.position));
    }

    private void UpdateManagerMenu()
    {
        // Button width equals the panel height without its offset.
        var width = (maxHeight - buildingPanelOffset);
        var num = 0;
        // The leftover screen width is split into one gap per button. For example, a screen of
        // 1000, a width of 100 and 4 buildings give a space of 150, and x values of 150, 400, 650
        // and 900.
        var space = (UnityEngine.Screen.width - width * avaliableBuildings.Count) / avaliableBuildings.Count;

        foreach (var building in avaliableBuildings)
        {
            var o = ObjectFactory.Get(transform, space + (width + space) * num, maxHeight / 2, building.name);
            // The scale is relative to a 100-unit default button.
            o.transform.localScale = new UnityEngine.Vector3(width / buttonDefaultSize, width / buttonDefaultSize, 1f);
            UnityEngine.UI.Image image = o.AddComponent<UnityEngine.UI.Image>();
            // The button shows the sprite of the prefab's first child SpriteRenderer.
            image.sprite = building.GetComponentInChildren<UnityEngine.SpriteRenderer>().sprite;
            o.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() => ButtonClick(building));
            ++num;
        }
    }

    public void SetOtherBuildingsInactive()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            var child = transform.GetChild(i);

            // Buttons the player cannot currently build are tinted black. SetAllBuildingsActive
            // restores every button to white.
            if(!AllowToBuild(child.name))
            {
                child.GetComponent<UnityEngine.UI.Image>().color = UnityEngine.Color.black;
            }
        }
    }

    public void SetAllBuildingsActive()
    {
        for (int i = 0; i < transform.childCount; ++i)
        {
            var child = transform.GetChild(i);
            child.GetComponent<UnityEngine.UI.Image>().color = UnityEngine.Color.white;
        }
    }

    private void CancelBuilding()
    {
        buildingStarted = false;
        // Cancelling destroys the preview object and returns to the building list.
        currentBuildingObject.Cancel();
        gameObject.SetActive(true);
        DestroyButton.gameObject.SetActive(false);
    }

    public void Close(float mouseY)
    {
        // The condition amounts to buildingStarted || maxHeight > mouseY. Clicks below the panel
        // height, or any click during placement, keep the panel open.
        if (buildingStarted || (!buildingStarted && maxHeight > mouseY))
        {
            return;
        }

        gameObject.SetActive(false);
        CameraMoveButtons.gameObject.SetActive(true);
        BuildingButton.gameObject.SetActive(true);
        DestroyButton.gameObject.SetActive(false);
        // Leaving the menu lets CameraMove react to drags again.
        ControllerCore.Current.InMenu = false;
        ControllerCore.Current.OnMouseClicked -= Close;
    }
}
