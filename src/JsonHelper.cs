/// <summary>
/// Reads a JSON array, which JsonUtility cannot read bare, by wrapping it in an object.
/// </summary>
internal static class JsonHelper
{
    public static T[] FromJson<T>(string json)
    {
        return UnityEngine.JsonUtility.FromJson<Wrapper<T>>("{\"Items\":" + json + "}").Items;
    }

    [System.Serializable]
    private sealed class Wrapper<T>
    {
        public T[] Items;
    }
}
