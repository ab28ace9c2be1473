/// <summary>
/// Command contract: ToBytes turns the command into a byte array, and Execute runs it.
/// </summary>
internal interface ICommand
{
    byte[] ToBytes();

    void Execute();
}
