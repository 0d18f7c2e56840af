/*
 * Builds a small scene in code and keeps handles to the parts the host reads back: the ground, a
 * camera carrying the rail mover, slicer and fader, combo and score text, a sound object, a light,
 * three rail points, two breakables and two zombies. The prefabs for strike lines, blood lines and
 * floating texts are made once as field initializers and shared by every breakable and body part.
 * Rail point 1 is given the crate to wait for and Fred as its zombies. Rail point 2 is given the
 * cupboard to break, and Bob is the cupboard's trapped zombie. Ahead places objects relative to
 * rail points, so the points must be built before anything placed from them.
 */
using System.Reflection;
using UnityEngine;

/// <summary>
/// The smallest level that reaches every job of the scripts, built as a scene would hold it. All
/// art is a blank placeholder: objects are boxes with empty renderers and named textures and clips.
/// </summary>
public class Level
{
    public GameObject cameraObject, fader, combo, score;
    public SliceManager slicer;
    public Sound sound;
    public Light light;
    public RailPoint[] points = new RailPoint[3];
    public Breakable crate, cupboard;
    public Zombie fred, bob;

    /// <summary>
    /// Layer numbers are looked up by name once for the whole program; a name the project settings
    /// lack gives -1.
    /// </summary>
    static readonly int ground = LayerMask.NameToLayer("Ground"), breakables = LayerMask.NameToLayer("Breakables");
    /// <summary>
    /// Field initializers run before the constructor body, so these prefabs exist by the time
    /// MakeBreakable and MakePart hand them out.
    /// </summary>
    readonly StrikeLine strikeLine = StrikeLinePrefab("strike line", new Color(0.1f, 0.6f, 1, 1));
    readonly StrikeLine bloodLine = StrikeLinePrefab("blood line", new Color(0.6f, 0, 0, 1));
    readonly PointsText nameText = TextPrefab("name text"), pointsText = TextPrefab("points text");

    public Level()
    {
        GameObject floor = Make("ground", new Vector3(0, -0.5f, 0), null);
        // The box is centred at y -0.5 with height 1, so its top face lies at y 0 and spans 200 by
        // 200 units.
        floor.transform.localScale = new Vector3(200, 1, 200);
        floor.AddComponent<BoxCollider>();
        floor.layer = ground;

        cameraObject = Make("camera", Vector3.zero, null);
        cameraObject.AddComponent<Camera>();
        // Parented to the camera so it follows the camera along the rail.
        fader = Make("fader", Vector3.zero, cameraObject.transform);
        fader.AddComponent<Renderer>();
        CameraRail rail = cameraObject.AddComponent<CameraRail>();
        // The rail holds this same array, which is still empty here; it sees the points because
        // the loop below fills this array in place rather than replacing it.
        rail.points = points;
        rail.fader = fader;
        rail.endGameTexture = new Texture { name = "end screen" };
        slicer = cameraObject.AddComponent<SliceManager>();
        slicer.sliceTrail = Make("slice trail", Vector3.zero, cameraObject.transform).AddComponent<LineRenderer>();
        slicer.particles = Make("sparks", Vector3.zero, cameraObject.transform).AddComponent<ParticleEmitter>();
        slicer.bloodParticles = Make("blood", Vector3.zero, null).AddComponent<ParticleEmitter>();
        slicer.fleshParticles = Make("flesh", Vector3.zero, null).AddComponent<ParticleEmitter>();
        GameObject decal = Make("blood decal", Vector3.zero, null);
        // Marked as an asset so the decal stays out of the frame loop and scene searches and only
        // its copies take part.
        decal.asset = true;
        slicer.bloodSprayProjectorPrefab = decal.AddComponent<Projector>();
        slicer.cutColor = new Color(1, 1, 1, 1);
        slicer.passiveColor = new Color(0.5f, 0.5f, 0.5f, 0.3f);

        combo = Make("combo", Vector3.zero, null);
        combo.AddComponent<TextMesh>();
        combo.AddComponent<Renderer>();
        combo.AddComponent<Combo>();
        score = Make("score", Vector3.zero, null);
        score.AddComponent<TextMesh>();
        score.AddComponent<Score>();

        sound = Make("sound", Vector3.zero, null).AddComponent<Sound>();
        // Every public field of Sound is checked; each AudioClip field gets a clip named after the
        // field, so the names printed as played are the field names.
        foreach (FieldInfo field in typeof(Sound).GetFields())
        {
            if (field.FieldType == typeof(AudioClip)) field.SetValue(sound, new AudioClip { name = field.Name });
        }
        light = Make("light", new Vector3(0, 5, 10), null).AddComponent<Light>();
        light.gameObject.AddComponent<LightFlicker>();

        Vector3[] railPositions = { new Vector3(0, 2, 0), new Vector3(0, 2, 8), new Vector3(6, 2, 18) };
        for (int i = 0; i < 3; i++)
        {
            points[i] = Make("point " + i, railPositions[i], null).AddComponent<RailPoint>();
            // The points turn 0, 30 and 60 degrees about y in order.
            points[i].transform.eulerAngles = new Vector3(0, 30 * i, 0);
        }

        // Point 1 is at (0, 2, 8); heading 20 at distance 4.5 adds sin 20 × 4.5 ≈ 1.54 to x and
        // cos 20 × 4.5 ≈ 4.23 to z, so the crate stands at about (1.54, 0.5, 12.23).
        crate = MakeBreakable("CRATE", 30, SoundType.WoodenSmash, Ahead(points[1], 20, 4.5f, 0.5f), Vector3.one);
        fred = MakeZombie("FRED", Ahead(points[1], 30, 7, 3));
        points[1].waitForBreakable = crate;
        points[1].zombies = new Zombie[] { fred };

        // From point 2 at (6, 2, 18), heading 60 at distance 6 gives about (11.20, 1, 21); Bob
        // shares that x and z at height 3.
        cupboard = MakeBreakable("CUPBOARD", 50, SoundType.Break, Ahead(points[2], 60, 6, 1), new Vector3(1.2f, 2, 0.8f));
        bob = MakeZombie("BOB", Ahead(points[2], 60, 6, 3));
        cupboard.trappedZombies = new Zombie[] { bob };
        points[2].breakBreakable = cupboard;
    }

    /// <summary>The point at a distance from a rail point along a heading, at a height.</summary>
    static Vector3 Ahead(RailPoint point, float heading, float distance, float height)
    {
        // The heading is in degrees from +z towards +x, and the height replaces the rail point's
        // own y.
        Vector3 from = point.transform.position;
        double radians = heading * System.Math.PI / 180;
        return new Vector3(from.x + (float)System.Math.Sin(radians) * distance, height, from.z + (float)System.Math.Cos(radians) * distance);
    }

    static GameObject Make(string name, Vector3 position, Transform parent)
    {
        GameObject g = new GameObject(name);
        g.transform.position = position;
        if (parent != null) g.transform.parent = parent;
        return g;
    }

    static StrikeLine StrikeLinePrefab(string name, Color color)
    {
        GameObject g = Make(name, Vector3.zero, null);
        g.asset = true;
        g.AddComponent<Renderer>();
        g.AddComponent<Sprite>();
        StrikeLine line = g.AddComponent<StrikeLine>();
        line.color = color;
        return line;
    }

    static PointsText TextPrefab(string name)
    {
        GameObject g = Make(name, Vector3.zero, null);
        g.asset = true;
        g.AddComponent<TextMesh>();
        g.AddComponent<Renderer>();
        return g.AddComponent<PointsText>();
    }

    /// <summary>A box on the Breakables layer with two piece children, each with a mesh and renderer.</summary>
    Breakable MakeBreakable(string name, int points, SoundType soundType, Vector3 position, Vector3 size)
    {
        // The object name is lower case, while breakName keeps the name as given, which is what
        // gets shown.
        GameObject g = Make(name.ToLower(), position, null);
        g.transform.localScale = size;
        g.layer = breakables;
        g.AddComponent<BoxCollider>();
        for (int i = 0; i < 2; i++)
        {
            // Pieces sit 0.25 above and below the box centre, each with 1 x 0.5 x 1 bounds, so the
            // two halves stack into the box.
            GameObject piece = Make(name.ToLower() + " piece " + i, position + new Vector3(0, 0.25f - 0.5f * i, 0), g.transform);
            piece.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(1, 0.5f, 1)) };
            piece.AddComponent<Renderer>();
        }
        Breakable b = g.AddComponent<Breakable>();
        b.breakName = name;
        b.points = points;
        b.soundType = soundType;
        b.strikePrefab = strikeLine;
        b.breakTextPrefab = nameText;
        b.pointsTextPrefab = pointsText;
        b.damageTexture = new Texture { name = name.ToLower() + " damage" };
        return b;
    }

    /// <summary>A zombie a little above the ground, with six body parts that each hide one gore piece.</summary>
    Zombie MakeZombie(string name, Vector3 position)
    {
        GameObject g = Make(name.ToLower(), position, null);
        Zombie zombie = g.AddComponent<Zombie>();
        zombie.zombieName = name;
        zombie.breakTextPrefab = nameText;
        zombie.pointsTextPrefab = pointsText;
        zombie.zombieAnimation = g.AddComponent<Animation>();
        // The shadow sits 1.8 units below the zombie's centre, as a child so it moves with the
        // zombie.
        zombie.shadowProjector = Make("shadow", position + Vector3.down * 1.8f, g.transform).AddComponent<Projector>();
        // The torso gets 3 health and every other part gets 1.
        zombie.torso = MakePart(g, "torso", new Vector3(0, 0.1f, 0), new Vector3(0.6f, 0.8f, 0.35f), 3);
        zombie.torso.damageStages = true;
        zombie.torso.damageStage1 = new Texture { name = "wounded" };
        zombie.torso.damageStage2 = new Texture { name = "badly wounded" };
        // The head and arms are listed as the torso's dependants, while the legs are kept in their
        // own fields.
        zombie.torso.dependants = new BodyPart[] {
            MakePart(g, "head", new Vector3(0, 0.75f, 0), new Vector3(0.35f, 0.4f, 0.35f), 1),
            MakePart(g, "left arm", new Vector3(-0.5f, 0.15f, 0), new Vector3(0.2f, 0.8f, 0.2f), 1),
            MakePart(g, "right arm", new Vector3(0.5f, 0.15f, 0), new Vector3(0.2f, 0.8f, 0.2f), 1) };
        zombie.leftLeg = MakePart(g, "left leg", new Vector3(-0.22f, -0.85f, 0), new Vector3(0.2f, 0.9f, 0.2f), 1);
        zombie.rightLeg = MakePart(g, "right leg", new Vector3(0.22f, -0.85f, 0), new Vector3(0.2f, 0.9f, 0.2f), 1);
        return zombie;
    }

    BodyPart MakePart(GameObject zombie, string name, Vector3 offset, Vector3 size, int health)
    {
        // The offset is added in world space, and the part is a child of the zombie.
        GameObject g = Make(name, zombie.transform.position + offset, zombie.transform);
        g.layer = breakables;
        g.AddComponent<BoxCollider>().size = size;
        g.AddComponent<Renderer>();
        GameObject gore = Make(name + " gore", g.transform.position, g.transform);
        gore.AddComponent<Renderer>();
        gore.AddComponent<BrokenPiece>();
        // The gore piece starts inactive, so it stays hidden until something activates it.
        gore.active = false;
        BodyPart part = g.AddComponent<BodyPart>();
        part.health = health;
        part.bloodLinePrefab = bloodLine;
        return part;
    }
}
