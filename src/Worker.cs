/*
 * Worker that shuttles between a farm and its owner's main building, tracking building changes
 * through the owner's event. After each walk it goes to the farm if it carries nothing, and to the
 * main building otherwise. It replays the animation named in Anim every frame.
 */
using UnityEngine;

internal sealed class Worker : Unit
{
    public int Gold;
    public int Food;
    private MainBuilding mainBuilding;

    public Farm Farm { private get; set; }

    protected override void Start()
    {
        base.Start();
        mainBuilding = Owner.MainBuilding.GetComponent<MainBuilding>();
        Owner.OnMainBuildingChanged += newMainBuilding => { mainBuilding = newMainBuilding; };
        this.OnMovingEnd += () =>
        {
            if (Gold == 0 && Food == 0)
            {
                Farm.Visit(this);
            }
            else
            {
                mainBuilding.Visit(this);
            }
        };
    }

    public string Anim = "Walk";

    private void LateUpdate()
    {
        anim.Play(Anim);
    }
}
