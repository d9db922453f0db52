using UnityStub;

/// <summary>The prefabs that the game loads with Resources.Load, registered under their paths.</summary>
public static class Prefabs
{
    public static void Register()
    {
        using (Engine.Assets())
        {
            for (int i = 0; i < 6; i++) Engine.AddResource("MapPresents/" + i, Ui.Picture("MapPresent" + i, null, true, "Present" + i).gameObject);
            for (int i = 0; i < 5; i++) Engine.AddResource("ComixImage/" + i, Ui.Picture("ComixPage" + i, null, true, "Comix" + i).gameObject);
        }
    }
}
