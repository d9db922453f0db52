public static class MainScene
{
    public static void Build()
    {
        Ui.Camera();
    }
}
