public static class MapScene
{
    public static void Build()
    {
        Ui.Camera();
    }
}
