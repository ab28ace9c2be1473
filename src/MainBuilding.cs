/// <summary>
/// The player's main dwelling. It produces workers and sends them to a farm along that farm's path,
/// reporting each send through the owner's OnWorkersSend. A returning worker is hidden, its path is
/// reversed at once, and after WorkerDelay its gold and food go to the owner. Its load is then
/// cleared and it reappears with the "Walk" animation.
/// </summary>
internal sealed class MainBuilding : Dwelling, IVisiable<Worker>
{
    public float WorkerDelay = 0.3f;

    public bool TrySendWorkers(Farm farm, int unitCount)
    {
        // Each spawned worker gets this farm as its destination. Counts below MinSend fail and
        // report nothing.
        if (TrySendUnits(farm.Path, u => u.GetComponent<Worker>().Farm = farm, unitCount, null))
        {
            building.Owner.OnWorkersSend?.Invoke(building.ID, farm.GetComponent<Building>().ID, unitCount);
            return true;
        }
        return false;
    }

    private bool empty = true;

    public void Visit(Worker worker)
    {
        if (!empty)
        {
            return;
        }

        worker.gameObject.SetActive(false);
        StartCoroutine(Leave(worker));

        // The path is reversed on arrival, before the delay, so the worker is ready to head back
        // out when it reappears.
        worker.ReversePath();
    }

    private System.Collections.IEnumerator Leave(Worker worker)
    {
        yield return new UnityEngine.WaitForSeconds(WorkerDelay);
        worker.Anim = "Walk";
        building.Owner.Gold += worker.Gold;
        building.Owner.Food += worker.Food;
        worker.Gold = 0;
        worker.Food = 0;
        worker.gameObject.SetActive(true);
        empty = true;
    }
}
