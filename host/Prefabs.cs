using UnityStub;

/// <summary>The prefabs and assets that the game loads with Resources.Load.</summary>
public static class Prefabs
{
    public static void Register()
    {
    }
}
