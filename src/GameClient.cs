/// <summary>
/// Client contract: Send takes an ICommand, and OnCommandGet delivers strings to subscribers.
/// </summary>
internal interface GameClient
{
    event GameClientDelegates.StringDelegate OnCommandGet;

    void Send(ICommand command);
}

public static class GameClientDelegates
{
    public delegate void StringDelegate(string str);
}
