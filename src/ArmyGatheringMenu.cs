using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

/// <summary>
/// Formation grid menu: the player drops unit icons onto cells, and the resulting
/// coordinate-to-type map is sent to ArmyGathering.Regath.
/// </summary>
internal class ArmyGatheringMenu : MonoBehaviour
{
    public GameObject Cell;
    public Transform Matrix;
    public UnitTypePanel UnitTypePanel;
    public RowsUpDown RowsUpDown;
    public Button ConfirmButton;
    public Button ExitButton;
    public Button ClearButton;
    public Button SetDefaultButton;
    public Button SaveButton;

    /// <summary>
    /// Holds at most one unit type per grid coordinate; UnitCountInGathering tracks how many of
    /// each type remain to place.
    /// </summary>
    private Dictionary<IntVector2, UnitType> unitMatrix = new Dictionary<IntVector2, UnitType>();
    private readonly UnitType[] unitPriority = new UnitType[] { UnitType.Military, UnitType.Archer, UnitType.Mage };
    private ArmyGathering gathering;
    public Dictionary<UnitType, int> UnitCountInGathering;
    private bool saveClicked = false;

    public delegate void VoidHandler(Dictionary<UnitType, int> unitCount);
    public VoidHandler OnUnitCountChange;

    private Vector3 lowerLeftAngel;

    //Spacing between cells in matrix
    private const float matrixSpacing = 5f;

    private void Start()
    {
        gathering = ControllerCore.Current.Player.ArmyGathering;

        // Creates Size.x by Size.y cells row by row, so the cell for (x, y) is child y * Size.x +
        // x.
        for (int y = 0; y != gathering.Size.y; y++)
        {
            for (int x = 0; x != gathering.Size.x; x++)
            {
                Instantiate(Cell, Matrix);
            }
        }
        
        gathering.OnOpen += () =>
        {
            // Ignores the open request while another menu is showing.
            if (ControllerCore.Current.InMenu == true) return;

            var transform = gathering.transform;
            // Centres the camera on the middle of the gathering's StartLength; CachedX is updated
            // too so CameraMove does not pull the camera back.
            Vector3 newPosition = transform.position + new Vector3(gathering.StartLength / 2f, 0, 0);
            ControllerCore.Current.Camera.transform.position = new Vector3(
                    newPosition.x,
                    ControllerCore.Current.Camera.transform.position.y,
                    ControllerCore.Current.Camera.transform.position.z);
            ControllerCore.Current.Camera.GetComponent<CameraMove>().CachedX = newPosition.x;


            // Works on a copy so placing units does not change gathering.TypeCount; saved cells
            // keep their units, so only the rest are left to place.
            UnitCountInGathering = new Dictionary<UnitType, int>(gathering.TypeCount);
            foreach (var type in unitMatrix.Values)
                UnitCountInGathering[type] = UnitCountInGathering.GetValueOrDefault(type) - 1;

            gameObject.SetActive(true);

            UnitTypePanel.Load(gathering.Types, this);

            ControllerCore.Current.InMenu = true;
            saveClicked = false;
        };

        ConfirmButton.onClick.AddListener(() =>
        {
            // Confirm does nothing until at least MinSend cells are filled.
            if (unitMatrix.Count < gathering.MinSend) return;
            
            var army = gathering.Regath(unitMatrix);
            // The cells' fighters have left in the army, so Close clears the cells even after Save.
            saveClicked = false;

            // Lifts LockedExit just long enough for Close to run, then restores it.
            var isLock = ControllerCore.Current.LockedExit;
            ControllerCore.Current.LockedExit = false;
            Close();
            ControllerCore.Current.LockedExit = isLock;

            // Close cleared InMenu; it is set again while RowsUpDown is shown.
            ControllerCore.Current.InMenu = true;
            
            if (army != null)
            {
                RowsUpDown.Activate(army);
            }
        });

        ExitButton.onClick.AddListener(Close);

        ClearButton.onClick.AddListener(() =>
        {
            ClearCells();
            saveClicked = false;

            UnitCountInGathering = new Dictionary<UnitType, int>(gathering.TypeCount);
            OnUnitCountChange?.Invoke(UnitCountInGathering);
        });

        SaveButton.onClick.AddListener(() => saveClicked = true);

        // Fills cells from the rightmost column, bottom-up by y, in the order Military, Archer,
        // Mage. Example: with Size.y = 3, the fourth unit goes to (Size.x - 2, 0).
        SetDefaultButton.onClick.AddListener(() =>
        {
            int x = gathering.Size.x - 1;
            int y = 0;
            foreach (var unitType in unitPriority)
            {
                // Fails if UnitCountInGathering is null, which it is from closing without Save to the
                // next opening.
                if (!UnitCountInGathering.ContainsKey(unitType)) continue;
                while (UnitCountInGathering[unitType] > 0)
                {
                    var coord = new IntVector2(x, y);
                    // A unit placed here before goes back to the pool, and the cell's icon is reused.
                    if (unitMatrix.ContainsKey(coord)) UnitCountInGathering[unitMatrix[coord]]++;
                    unitMatrix[coord] = unitType;

                    var cell = Matrix.GetChild(y * gathering.Size.x + x);
                    var image = cell.childCount > 0 ? cell.GetChild(0).GetComponent<Image>()
                        : ObjectFactory.Get(cell, 0f, 0f, string.Empty).AddComponent<Image>();
                    image.sprite = UnitTypePanel.IconImage[unitType];

                    UnitCountInGathering[unitType]--;
                    y++;
                    if (y == gathering.Size.y) // We get the next column.
                    {
                        x--;
                        y = 0;
                    }
                    OnUnitCountChange?.Invoke(UnitCountInGathering);
                }
            }
        });

        UnitTypePanel.OnItemSet += unitIcon =>
        {
            Transform firstTransformCell = Matrix.GetChild(0);
            Rect rectCell = Cell.GetComponent<RectTransform>().rect;
            lowerLeftAngel = new Vector3(firstTransformCell.position.x - rectCell.width / 2, firstTransformCell.position.y - rectCell.height / 2, firstTransformCell.position.z); //Getting localPosition of lower left angel of matrix

            Vector3 pos = unitIcon.transform.position;
            // Converts the icon's screen position into a cell index, counting from the grid's
            // lower-left corner. Example: width 100 and spacing 5 give a step of 102.5, so an
            // offset of 210 is column 2.
            var coordinate = new IntVector2(
                (int)Math.Abs((pos.x - lowerLeftAngel.x) / (rectCell.width + matrixSpacing / 2)), 
                (int)Math.Abs((pos.y - lowerLeftAngel.y) / (rectCell.height + matrixSpacing / 2)));

            UnitType unitType = (UnitType)Enum.Parse(typeof(UnitType), unitIcon.gameObject.tag);
            // Nothing happens when no unit of this type is left.
            if (UnitCountInGathering[unitType] <= 0) return;
            if (unitMatrix.ContainsKey(coordinate))
            {
                // Replacing a unit returns the old type to the pool before taking one of the new
                // type.
                UnitCountInGathering[unitMatrix[coordinate]]++;
                unitMatrix[coordinate] = unitType;
                UnitCountInGathering[unitType]--;
            }
            else
            {
                unitMatrix.Add(coordinate, unitType);
                UnitCountInGathering[unitType]--;
            }
            OnUnitCountChange?.Invoke(UnitCountInGathering);

            if(Matrix.GetChild(coordinate.x + coordinate.y * gathering.Size.x).childCount > 0)
            {
                Matrix.GetChild(coordinate.x + coordinate.y * gathering.Size.x).GetChild(0).GetComponent<Image>().sprite = unitIcon.GetComponent<Image>().sprite;
            }
            else
            {
                var cell = Matrix.GetChild(coordinate.x + coordinate.y * gathering.Size.x);
                var obj = ObjectFactory.Get(cell, 0f, 0f, string.Empty);
                var image = obj.AddComponent<Image>();
                image.sprite = unitIcon.GetComponent<Image>().sprite;
            }
        };

        gathering.OnUnitCountAdding += (UnitType unit) =>
        {
            if(UnitCountInGathering != null)
            {
                // Null while the menu has been cleared, so new units are only counted and shown
                // while it is open or saved; a type not yet in the menu starts at one.
                UnitCountInGathering[unit] = UnitCountInGathering.GetValueOrDefault(unit) + 1;
                OnUnitCountChange?.Invoke(UnitCountInGathering);
            }
        };
        // Fighters sent to defend leave the rally point, and the cells saved for them go too.
        gathering.OnUnitsCountChange += () =>
        {
            if (gathering.CurrentUnits == 0 && !gameObject.activeSelf) ClearCells();
        };
        gameObject.SetActive(false);
    }

    private void Close()
    {
        if (ControllerCore.Current.LockedExit) return;

        gameObject.SetActive(false);
        ControllerCore.Current.InMenu = false;
        UnitTypePanel.Close();

        // Closing without Save clears all cells.
        if (!saveClicked) // Если пользователь ушел, не нажав на кнопку Save, все клетки очистятся.
            ClearCells();
    }

    private void ClearCells()
    {
        for (int i = 0; i < Matrix.childCount; i++)
        {
            var cell = Matrix.GetChild(i);
            if (cell.childCount > 0)
            {
                Destroy(Matrix.GetChild(i).GetChild(0).gameObject);
            }
        }
        unitMatrix = new Dictionary<IntVector2, UnitType>();
        // Set to null so counts are rebuilt from TypeCount the next time the menu opens.
        UnitCountInGathering = null;
    }
}
