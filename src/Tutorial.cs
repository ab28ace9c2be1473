/*
 * Runs the tutorial as a chain of steps. Each step shows a sprite on one shared hint image,
 * applies its freeze type and waits for one player event. Start builds the chain backwards from
 * step8 to step0 so each step can name its successor, then starts step0 on a hint made on the
 * canvas. A step's start function subscribes a handler that calls End and returns it, so End can
 * unsubscribe that handler, undo the step's changes and start the next step on the same image.
 * After the last step the image is destroyed.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

internal sealed class Tutorial : MonoBehaviour
{
    public Sprite[] Sprites;
    public GameObject Hint;
    public Canvas Canvas;
    public GameObject Bot;
    private Player.VoidEvent TutorialEnd;

    /// <summary>
    /// The covariant out T lets a Step of any delegate type be stored as IStep&lt;object&gt; in the
    /// next field.
    /// </summary>
    private interface IStep<out T>
    {
        void Start(Image oldImage);
    }

    private class Step<T> : IStep<T>
    {
        private readonly Sprite sprite;
        private readonly Func<Action, T> start;
        private readonly Action<T> end;
        private readonly IStep<object> next;
        private readonly FreezeType freezeType;

        private Image image;
        private T handler;

        public Step(Sprite sprite, Func<Action, T> start, Action<T> end, FreezeType freezeType = FreezeType.None, IStep<object> next = null)
        {
            this.sprite = sprite;
            this.start = start;
            this.end = end;
            this.freezeType = freezeType;
            this.next = next;
        }

        /// <summary>
        /// The step reuses the previous step's image and keeps the old sprite when it has none of
        /// its own. The freeze is applied before start subscribes, so it covers the whole wait.
        /// </summary>
        public void Start(Image oldImage)
        {
            image = oldImage;
            if (sprite != null)
            {
                image.sprite = sprite;
            }
            freezeType.Activate();

            // The handler returned by start is kept so that end can unsubscribe exactly that
            // delegate.
            handler = start(End);
        }

        /// <summary>
        /// This step's cleanup runs before the next step starts, so the next step's freeze is set
        /// only after this one is lifted.
        /// </summary>
        private void End()
        {
            freezeType.Deactivate();
            end(handler);
            if (next != null)
            {
                next.Start(image);
            }
            else
            {
                Destroy(image.gameObject);
            }
        }
    }

    private void Start()
    {
        var controller = ControllerCore.Current;
        var player = controller.Player;
        var buildingManager = controller.BuildingManager;
        // Holds -1 until step5 sets it to the dwelling's MaxUnits; step6 then uses it as the
        // gathering's MinSend.
        int sentUnits = -1;

        var step8 = new Step<Player.VoidEvent>(
            Sprites[8],
            e =>
            {
                // Step8 ends when TutorialEnd fires, and EndTutorial raises that event after a
                // three-second wait.
                Player.VoidEvent eh = () => { e(); };
                TutorialEnd += eh;
                StartCoroutine(EndTutorial());
                return eh;
            },
            e =>
            {
                TutorialEnd -= e;
            },
            FreezeType.OnlyCamera
            );
        var step7 = new Step<Player.ArmyCreationHandler>(
            Sprites[7],
            e =>
            {
                // While LockedExit is set, ArmyGatheringMenu's Close returns early, so the menu
                // stays open until an army is created.
                controller.LockedExit = true;
                Player.ArmyCreationHandler eh = (args) => { e(); };
                player.OnArmyCreated += eh;
                return eh;
            },
            e =>
            {
                controller.LockedExit = false;
                player.OnArmyCreated -= e;
            },
            FreezeType.Full,
            step8
            );
        var step6 = new Step<ArmyGathering.VoidHandler>(
            Sprites[6],
            e =>
            {
                // With MinSend set this way, Confirm in the gathering menu needs at least as many
                // filled cells as the dwelling held in step5.
                player.ArmyGathering.MinSend = sentUnits;

                ArmyGathering.VoidHandler eh = () => { e(); };
                player.ArmyGathering.OnOpen += eh;
                return eh;
            },
            e =>
            {
                player.ArmyGathering.OnOpen -= e;
            },
            next: step7
            );
        var step5 = new Step<Player.SendWarriorsHandler>(
            Sprites[5],
            e =>
            {
                // Fills the first battle dwelling found to MaxUnits so there are units to send.
                // First throws if no dwelling exists.
                var battle = FindObjectsOfType<BattleDwelling>().First();
                battle.UnitCount = battle.MaxUnits;
                sentUnits = battle.MaxUnits;

                Player.SendWarriorsHandler eh = (a, b) => { e(); };
                player.OnWarriorsSend += eh;
                return eh;
            },
            e =>
            {
                player.OnWarriorsSend -= e;
            },
            next: step6
            );
        var step4 = new Step<Player.VoidEvent>(
            Sprites[4],
            e =>
            {
                // Only buildings whose name contains Military may be built; end resets the filter
                // so nothing may be built.
                buildingManager.AllowToBuild = str => str.Contains("Military");

                Player.VoidEvent eh = () =>
                {
                    e();
                };

                buildingManager.SetOtherBuildingsInactive();

                player.BuildingActivated += eh;
                return eh;
            },
            e =>
            {
                buildingManager.AllowToBuild = str => false;
                buildingManager.SetAllBuildingsActive();

                player.BuildingActivated -= e;
            },
            FreezeType.OnlyCamera,
            step5
            );
        var step3 = new Step<Player.SendWorkersHandler>(
            Sprites[3],
            e =>
            {
                // A MinSend of 2 allows workers to be sent during this step, and end restores
                // int.MaxValue.
                player.MainBuilding.GetComponent<MainBuilding>().MinSend = 2;
                controller.LockedExit = true;

                Player.SendWorkersHandler eh = (a, b, c) => { e(); };
                player.OnWorkersSend += eh;
                return eh;
            },
            e =>
            {
                controller.LockedExit = false;
                player.MainBuilding.GetComponent<MainBuilding>().MinSend = int.MaxValue;

                player.OnWorkersSend -= e;
            },
            next: step4
            );
        var step2 = new Step<Player.UnitSendOpen<Farm>>(
            Sprites[2],
            e =>
            {
                Player.UnitSendOpen<Farm> eh = (a) => { e(); };
                player.OnFarmSendOpen += eh;
                return eh;
            },
            e =>
            {
                player.OnFarmSendOpen -= e;
            },
            next: step3
            );
        var step1 = new Step<Player.VoidEvent>(
            Sprites[1],
            e =>
            {
                // Restricts building to names that contain Food.
                buildingManager.AllowToBuild = str => str.Contains("Food");
            
                buildingManager.SetOtherBuildingsInactive();

                Player.VoidEvent eh = () => { e(); };
                player.BuildingActivated += eh;
                return eh;
            },
            e =>
            {
                buildingManager.AllowToBuild = str => false;
                buildingManager.SetAllBuildingsActive();

                player.BuildingActivated -= e;
            },
            FreezeType.OnlyCamera,
            step2
            );
        var step0 = new Step<Player.VoidEvent>(
            Sprites[0],
            e =>
            {
                CameraMoveButtons.TutorialHome();

                Player.VoidEvent eh = () => { e(); };
                player.OnBulidingManagerOpen += eh;
                return eh;
            },
            e =>
            {
                player.OnBulidingManagerOpen -= e;
            },
            FreezeType.OnlyCamera,
            step1
            );
        // The hint is created once, and every later step draws on this same Image.
        step0.Start(Instantiate(Hint, Canvas.transform).GetComponent<Image>());
    }

    private System.Collections.IEnumerator EndTutorial()
    {
        // After three seconds it activates Bot and raises TutorialEnd, which ends step8 and
        // destroys the hint.
        yield return new WaitForSeconds(3f);

        Bot.SetActive(true);
        TutorialEnd?.Invoke();
    }
}
