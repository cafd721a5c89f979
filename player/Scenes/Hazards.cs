// The level's hazards and moving scenery, beside the path (Level.cs maps the rest of the board).
//
// Right of the steppers at x = 1 (top view; the player stands at y = 0, hazards reach y = 0.25):
//
//   z=5   Stepper (12)  CannonMine (3, 5)   Cannon (4.2, 5) firing -x; its bullets end near x = 1.8
//   z=4   Stepper (11) with a Mine on it
//   z=3   Stepper (10)  LaserMine (3, 3)    Laser (4, 3) pointing -x, its beam ending at x = 1.6
//   z=0   Stepper (9) with TimedSpikes on it
//         x=2           x=3                 x=4
//
// Left of the board: RingsStepper (RotateThreeRings, found by the stepper search's second ray) at
// (-1, 5) beside Stepper (6); MovingPlatform at (-3, 0) moving to (-3, 2) and back once the camera
// preview has ended; Rotator at (-4, 2); SmoothRings at (-3, 5). The laser and the cannon set off
// their mines as the level starts. Nothing here reaches the path x = 0, the steppers at x = 1 or
// the sliding steppers' places.
using UnityEngine;

public static partial class Scenes
{
    private static void Hazards(GameObject board)
    {
        // Timed spikes: up for 3 s, then down 1.5 s and up 2 s in turn
        GameObject spikes = Obj("TimedSpikes", Stepper("Stepper (9)", board, 2, 0));
        spikes.transform.localPosition = new Vector3(0f, 0.25f, 0f);
        Trigger(spikes, new Vector3(0.8f, 0.4f, 0.8f));
        Mesh(spikes);
        spikes.AddComponent<AudioSource>();
        TimeTrap trap = spikes.AddComponent<TimeTrap>();
        trap.showSpikes = Clip("showSpikes");
        trap.hideSpikes = Clip("hideSpikes");
        trap.startAfterTime = 3f;
        trap.hideTime = 1.5f;
        trap.showTime = 2f;

        // The laser across Stepper (10) and a mine
        Stepper("Stepper (10)", board, 2, 3);
        Mine("LaserMine", board, new Vector3(3f, 0.15f, 3f));
        GameObject laser = Obj("Laser", board);
        laser.transform.localPosition = new Vector3(4f, 0.25f, 3f);
        laser.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
        laser.AddComponent<LineRenderer>();
        laser.AddComponent<LaserHandler>().laserLength = 2.4f;
        Add<LaserQuad>("LaserQuad", laser).transform.localPosition = new Vector3(0f, 0f, 1.2f);

        // The mine to walk into
        Mine("Mine", Stepper("Stepper (11)", board, 2, 4), new Vector3(2f, 0.15f, 4f));

        // The cannon across Stepper (12) and a mine; its bullets come from a pool of two
        Stepper("Stepper (12)", board, 2, 5);
        Mine("CannonMine", board, new Vector3(3f, 0.15f, 5f));
        GameObject bullet = Obj("Bullet");
        Mesh(bullet);
        Trigger(bullet, new Vector3(0.2f, 0.2f, 0.2f));
        Audio(bullet, "bulletExplosion");
        bullet.AddComponent<Rigidbody>();
        bullet.AddComponent<BulletScript>();
        GameObject bulletCollision = Obj("BulletCollision", bullet);
        Trigger(bulletCollision, new Vector3(0.3f, 0.3f, 0.3f));
        bulletCollision.AddComponent<BulletCollision>();
        BulletPoolerScript pooler = Add<BulletPoolerScript>("BulletPooler");
        pooler.pooledObject = Engine.MakePrefab(bullet);
        pooler.pooledAmount = 2;
        GameObject cannonObj = Obj("Cannon", board);
        cannonObj.transform.localPosition = new Vector3(4.2f, 0.25f, 5f);
        cannonObj.transform.localRotation = Quaternion.Euler(0f, -90f, 0f);
        cannonObj.AddComponent<AudioSource>();
        CannonHandler cannon = cannonObj.AddComponent<CannonHandler>();
        cannon.barrel = Obj("Barrel", cannonObj).transform;
        cannon.barrel.localPosition = new Vector3(0f, 0f, 0.4f);
        cannon.speed = 1f;
        cannon.lifeTime = 2f;
        cannon.fireTime = 1.4f;

        // Moving scenery
        GameObject platform = Obj("MovingPlatform", board);
        platform.transform.localPosition = new Vector3(-3f, -0.05f, 0f);
        platform.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.1f, 0.9f);
        Mesh(platform);
        platform.AddComponent<Rigidbody>();
        MoveObject move = platform.AddComponent<MoveObject>();
        move.speed = 1f;
        move.zDistance = 2f;
        move.enabled = false;
        platform.AddComponent<StartAfterMapPreview>().moveScript = move;

        GameObject rotator = Obj("Rotator", board);
        rotator.transform.localPosition = new Vector3(-4f, 0.5f, 2f);
        Mesh(rotator);
        rotator.AddComponent<RotateObject>().yRotate = 90f;

        GameObject smooth = Obj("SmoothRings", board);
        smooth.transform.localPosition = new Vector3(-3f, 0.5f, 5f);
        Mesh(smooth);
        SmoothMotion motion = smooth.AddComponent<SmoothMotion>();
        motion.outerRing = Obj("OuterRing", smooth).transform;
        motion.innerRing = Obj("InnerRing", smooth).transform;

        GameObject ringsStepper = Obj("RingsStepper", board);
        ringsStepper.transform.localPosition = new Vector3(-1f, -0.05f, 5f);
        ringsStepper.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.1f, 0.9f);
        RotateThreeRings rings = ringsStepper.AddComponent<RotateThreeRings>();
        rings.outerRing = Obj("OuterRing", ringsStepper).transform;
        rings.middleRing = Obj("MiddleRing", ringsStepper).transform;
        rings.middleRing.localRotation = Quaternion.Euler(90f, 0f, 0f);
        rings.innerRing = Obj("InnerRing", ringsStepper).transform;
        rings.innerRing.localRotation = Quaternion.Euler(0f, 90f, 0f);

        // Fading of far objects, started by a caller
        BoardManager boardManager = Add<BoardManager>("BoardManager");
        boardManager.boardWrapper = board;
        boardManager.bulletSharedMaterial = new Material { name = "bulletShared" };
    }

    /// <summary>A mine: a small trigger box that kills the player, and explodes when anything touches it.</summary>
    private static void Mine(string name, GameObject parent, Vector3 position)
    {
        GameObject mine = Obj(name, parent, "Destroyable");
        mine.transform.position = position;
        Trigger(mine, new Vector3(0.3f, 0.3f, 0.3f));
        Mesh(mine);
        mine.AddComponent<AudioSource>();
        mine.AddComponent<KillPlayerOnTriggerDesObj>();
    }

    /// <summary>A MeshRenderer with a blank material named after the object.</summary>
    private static void Mesh(GameObject go)
    {
        go.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = go.name };
    }
}
