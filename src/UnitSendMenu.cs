/*
 * Base for menus that send units from an ISendable. Subclasses supply the open event, the count to
 * send and their extra widgets. Opening stores the sender, sets the menu flag except for
 * BattleDwelling, shows the widgets and calls OnOpen. Accept sends Count units and closes on
 * success, and Cancel closes. The widget array is built here in Start, so subclasses overriding
 * Start must call base.Start.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


abstract class UnitSendMenu<T> : MonoBehaviour where T : ISendable {
    public Button Accept;
    public Button Cancel;
    public GameObject Menu;
    protected T Current;

    GameObject[] components;

    protected abstract Player.UnitSendOpen<T> Open { get; set; }
    protected abstract int Count { get; }
    protected abstract System.Collections.Generic.IEnumerable<GameObject> Components { get; }

    protected virtual void Start () {
        Open += (current) => {
            if (ControllerCore.Current.InMenu)
                return;

            Current = current;
            if (typeof(T) != typeof(BattleDwelling))
                ControllerCore.Current.InMenu = true;
            SetActiveComponents(true);
            OnOpen();
        };

        Accept.onClick.AddListener(() => {
            if (Current == null)
                return;

            if (Current.TrySendUnits(Count)) {
                // The exit lock is cleared only for this close, so a successful send always closes
                // the menu; the lock is restored afterwards.
                var locker = ControllerCore.Current.LockedExit;
                ControllerCore.Current.LockedExit = false;
                Disable();
                ControllerCore.Current.LockedExit = locker;
            }

        });

        Cancel.onClick.AddListener(Disable);
        components = Components
            .Concat(new GameObject[]{
                Accept.gameObject, 
                Cancel.gameObject })
            .Distinct()
            .ToArray();
        SetActiveComponents(false);
    }

    void Disable() {
        if (ControllerCore.Current.LockedExit)
            return;

        // BattleDwelling menus raise the player's menu-closed event even when nothing is current.
        if (typeof(T) == typeof(BattleDwelling))
            ControllerCore.Current.Player.OnMenuClosed?.Invoke();

        if (Current == null)
            return;

        SetActiveComponents(false);
        ControllerCore.Current.InMenu = false;
        OnClose();
        Current = default(T);
    }

    void SetActiveComponents(bool value) {
        Menu.SetActive(value);
        foreach(var component in components)
            component.SetActive(value);
    }

    protected virtual void OnOpen() {}
    protected virtual void OnClose() {}
}
