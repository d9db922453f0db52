using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene 0: the PreLoader, the kept loader with its two waves, and the kept services: sounds,
/// purchases and ads.
/// </summary>
public static class PreloaderScene
{
    public static void Build()
    {
        Ui.Node("PreLoader").Add<PreLoader>();

        var loader = Ui.Node("Loader");
        var load = loader.Add<AsyncLoad>();

        var first = Ui.Node("FirstWave", loader.transform);
        var strip = (RectTransform)Ui.Node("Strip", first.transform).transform;
        RectTransform piece(string name)
        {
            var rt = (RectTransform)Ui.Picture(name, null, true, "Wave" + name).transform;
            rt.sizeDelta = new Vector2(480, 1080);
            return rt;
        }
        RectTransform[] pieces;
        using (UnityStub.Engine.Assets()) pieces = new[] { piece("Head"), piece("Middle"), piece("Tail") };
        var firstWave = first.Add<WaveMover>().Set(("image", pieces), ("moveObj", strip), ("speed", 2f));

        var wave = Ui.Node("Wave", loader.transform, false);
        RectTransform side(string name, float x, float y, float w, float h)
        {
            var rt = (RectTransform)Ui.Picture(name, wave.transform).transform;
            rt.sizeDelta = new Vector2(w, h);
            rt.anchoredPosition = new Vector2(x, y);
            return rt;
        }
        var wave2 = wave.Add<WaveMover2>().Set(
            ("left", side("Left", -1440, 0, 960, 1080)),
            ("right", side("Right", 1440, 0, 960, 1080)),
            ("down", side("Down", 0, -810, 1920, 540)),
            ("speed", 2f));
        load.Set(("firstWave", firstWave), ("wave", wave2));

        var sound = Ui.Thing("SoundManager");
        var sm = sound.Add<SoundManager>();
        sm.efxSource = sound.Add<AudioSource>();
        sm.musicSource = sound.Add<AudioSource>();
        sm.musicSource.loop = true;
        sm.defoldMenu = Ui.Clip("menu music");
        sm.defoldLevel = Ui.Clip("level music");
        sm.defoldBoss = Ui.Clip("boss music");
        sm.buttonSounds = new[] { Ui.Clip("button"), Ui.Clip("button 2") };
        sm.clips = new SoundManager.Clips { swapList = Ui.Clip("swap list"), turnSettings = Ui.Clip("turn settings") };

        Ui.Thing("Purchaser").Add<Purchaser>();
        Ui.Thing("MyAdsManager").Add<MyAdsManager>();
    }
}
