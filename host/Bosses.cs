/*
 * Builds the boss prefabs and registers them as resources under sixteen numbered names. Each
 * builder returns a root object holding a boss behaviour, configured through name–value pairs
 * passed to Set. The killing part comes from Body, and the eyes, where a boss has them, come from
 * Eyes. The shooting and raining variants build their projectile inside a nested Engine.Assets()
 * scope and hand it to a generator component.
 */
using UnityEngine;
using UnityStub;

/// <summary>
/// The boss prefabs Boss/Boss0…Boss15: 0 HorizontalBoss, 1 Diagonal, 2 Krabster, 3 Octopus, 4 Cat,
/// 5 PingPong, 6 HorizontalBoss with VoidGenerator, 7 Diagonal with Rain, 8 BossesGenerator; 9–15
/// repeat 0–6. Killing parts are tagged Boss.
/// </summary>
public static class Bosses
{
    public static void Register()
    {
        // Every prefab is built while the Assets scope is open, including the nested scopes some
        // builders open themselves.
        using (Engine.Assets())
        {
            // The array holds nine roots in prefab order; Generator builds its own separate
            // Horizontal root rather than reusing the one at index 0.
            var made = new[] { Horizontal(false), Diagonal(false), Krabster(), Octopus(), Cat(), PingPong(), Horizontal(true), Diagonal(true), Generator() };
            // For i from 9 up, the index wraps back by nine, so Boss9 gets the same object as
            // Boss0 and Boss15 the same as Boss6; Boss7 and Boss8 have no second name.
            for (int i = 0; i < 16; i++) Engine.AddResource("Boss/Boss" + i, made[i < 9 ? i : i - 9]);
        }
    }

    /// <summary>A killing part: a kinematic body, a trigger circle tagged Boss, child 0 its mouth.</summary>
    static GameObject Body(string name, Transform parent, float radius = 1.2f)
    {
        // Kinematic means the body is moved by its boss script, not by gravity or collisions.
        var body = Ui.Thing(name, parent, 0, 0, "Boss");
        body.Add<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        var c = body.Add<CircleCollider2D>();
        c.isTrigger = true;
        c.radius = radius;
        // Mouth is created before anything else under the body, so it is child 0; Diagonal depends
        // on this through GetChild(0), and Eyes must therefore be added after it.
        Ui.Thing("Mouth", body.transform, -0.3f, 0);
        return body;
    }

    /// <summary>Two eyes with a pupil each; their mover looks at the rope's last joint.</summary>
    static Transform[] Eyes(Transform body, bool between)
    {
        // The eyes node sits at (0.4, 0.5) on the body; Eye0 is at x 0 and Eye1 at x 0.4 inside
        // it.
        var eyes = Ui.Thing("Eyes", body, 0.4f, 0.5f);
        var pair = new Transform[2];
        for (int e = 0; e < 2; e++)
        {
            pair[e] = Ui.Thing("Eye" + e, eyes.transform, 0.4f * e, 0).transform;
            Ui.Thing("Pupil", pair[e]);
        }
        // Diagonal bosses pass true and get EyeMoverBetween; the horizontal ones get EyeMover.
        if (between) eyes.Add<EyeMoverBetween>(); else eyes.Add<EyeMover>();
        return pair;
    }

    static GameObject Horizontal(bool shooting)
    {
        var root = Ui.Thing(shooting ? "BossShooter" : "BossHorizontal");
        // Waits beyond the right edge until its first sweep places it.
        var body = Body("Body", root.transform);
        // Without this offset the body would start at the root's origin, in view before its first
        // sweep.
        body.transform.localPosition = new Vector3(20, 0, 0);
        var eyes = Eyes(body.transform, false);
        // The names passed to Set are kept exactly as spelled, including "delayBeforeAtack".
        root.Add<HorizontalBoss>().Set(("speed", 6f), ("eye0", eyes[0]), ("eye1", eyes[1]), ("delayBeforeAtack", 1f),
            ("delayBeforeAtackInc", 0.1f), ("distUpDown", 1f), ("speedUpDown", 2f));
        if (shooting)
        {
            GameObject shot;
            using (Engine.Assets())
            {
                // The projectile is tagged MayBeBabah, the same tag as the tutorial target in
                // MainScene; zero gravity keeps it on the course the generator gives it.
                shot = Ui.Thing("ZaglotVoid", null, 0, 0, "MayBeBabah");
                shot.Add<Rigidbody2D>().gravityScale = 0;
                shot.Add<CircleCollider2D>().isTrigger = true;
                Ui.Thing("Mouth", shot.transform, -0.3f, 0);
            }
            // The direction array is empty, and generation waits a random 2 to 4 seconds, starting
            // with a count of 3.
            body.Add<VoidGenerator>().Set(("prefabVoid", shot), ("direction", new Vector2[0]), ("minDelay", 2f), ("maxDelay", 4f),
                ("speed", 4f), ("startCountGen", 3));
        }
        return root;
    }

    static GameObject Diagonal(bool raining)
    {
        var root = Ui.Thing(raining ? "BossRain" : "BossDiagonal");
        var body = Body("Body", root.transform);
        var eyes = Eyes(body.transform, true);
        // The four random positions are the diagonal unit corners; zaglotPosition is child 0 of
        // the body, the Mouth made in Body.
        root.Add<Diagonal>().Set(("speed", 8f), ("randomPositions", new[] { new Vector2(1, 1), new Vector2(-1, 1), new Vector2(1, -1), new Vector2(-1, -1) }),
            ("eye0", eyes[0]), ("eye1", eyes[1]), ("zaglotPosition", body.transform.GetChild(0)));
        if (raining)
        {
            GameObject drop;
            using (Engine.Assets())
            {
                drop = Ui.Thing("IceDrop", null, 0, 0, "IceFish");
                // A gravity scale of 0.3 makes the drops fall slowly.
                drop.Add<Rigidbody2D>().gravityScale = 0.3f;
                drop.Add<CircleCollider2D>().isTrigger = true;
            }
            Ui.Thing("Rain", root.transform).Add<Rain>().Set(("prefabVoid", drop), ("startCountGen", 3));
        }
        return root;
    }

    static GameObject Krabster()
    {
        // Here the root is itself the killing part, with a larger radius of 1.5, so the Krabster
        // component sits on the object tagged Boss; its children are the Mouth, then LeftZaglot at
        // (-1, 1), then RightZaglot at (1, 1).
        var root = Body("BossKrabster", null, 1.5f);
        root.transform.localPosition = new Vector3(2.5f, -2, 0);
        root.Add<Krabster>().Set(("speed", 4f), ("leftZaglotPosition", Ui.Thing("LeftZaglot", root.transform, -1, 1).transform),
            ("rightZaglotPosition", Ui.Thing("RightZaglot", root.transform, 1, 1).transform));
        return root;
    }

    static GameObject Octopus()
    {
        var root = Ui.Thing("BossOctopus", null, -4, 0);
        var body = Body("Body", root.transform);
        root.Add<Octopus>().Set(("speed", 2f), ("temp", body));
        return root;
    }

    static GameObject Cat()
    {
        var root = Ui.Thing("BossCat", null, 0, 3);
        var body = Body("Body", root.transform);
        root.Add<Cat>().Set(("speed", 2f), ("newDieObj", body), ("handLeft", Ui.Thing("HandLeft", root.transform).transform),
            ("handRight", Ui.Thing("HandRight", root.transform).transform));
        return root;
    }

    static GameObject PingPong()
    {
        // As with Krabster, the root is the killing part, here with radius 1, started at y 7.5.
        var root = Body("BossPingPong", null, 1f);
        root.transform.localPosition = new Vector3(0, 7.5f, 0);
        root.Add<PingPong>().Set(("speed", 4f), ("rotateSpeed", 30f));
        return root;
    }

    static GameObject Generator()
    {
        // This is a fresh non-shooting horizontal boss used only as the generator's prefab; the
        // generator root has no body of its own.
        var copy = Horizontal(false);
        var root = Ui.Thing("BossGenerator");
        root.Add<BossesGenerator>().Set(("prefabBoss", copy));
        return root;
    }
}
