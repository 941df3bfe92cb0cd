// Does Unity's part: builds the level in code (no scene is written), gives each script the values
// its inspector would hold, feeds the input and runs the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Program
{
    // Reads lines of [frames] [Axis[=value] ...] and prints the state after each.
    public static void Main()
    {
        Build();
        string line;
        // ReadLine gives null at the end of input, which ends the run; a blank line still plays
        // one frame with no axes held.
        while ((line = Console.ReadLine()) != null)
        {
            Play(line);
            Console.WriteLine(Report());
        }
    }

    // A new level, as the scene would hold it: (centre, size), the ground's top at y = 0.
    public static void Build()
    {
        // The GameObject constructor adds each new object to this list, so clearing it first lets
        // Build be called again for a fresh level; Time.time must be back at 0 for Frame to send
        // Start.
        GameObject.all.Clear();
        Time.time = 0;
        Time.timeScale = 1;
        Input.Hold(new Dictionary<string, float>());

        // Centre y -0.5 and height 1 put the top at 0, and width 200 spans x -100 to 100.
        Box("Ground", 0, -0.5f, 200, 1, false);

        // Centre y 0.5 with height 1 puts the bottle's bottom exactly on the ground's top.
        GameObject bottle = Box("Bottle", 0, 0.5f, 0.5f, 1, false);
        bottle.tag = "Player";
        bottle.AddComponent<Rigidbody2D>();
        Animator animator = bottle.AddComponent<Animator>();
        // Added first, Idle is the state that plays first; length 0 makes it loop, and turn 0
        // leaves the bottle unturned.
        animator.AddState("Idle", 0, 0, null);
        // One full turn in 0.25 s of game time, which is 2.5 s at timeScale 0.1.
        animator.AddState("Rotate", 0.25f, 360 / 0.25f, "Idle");
        // A script must set these triggers for the animator to leave each state; Rotate also
        // returns to Idle by itself when its 0.25 s clip ends.
        animator.AddTransition("Idle", "StartRotate", "Rotate");
        animator.AddTransition("Rotate", "QuitRotate", "Idle");
        PlayerController player = bottle.AddComponent<PlayerController>();
        player.forceMultiplier = 5;
        player.runSpeedMuliplier = 2;
        player.jumpMultiplier = 8;
        player.jumpHight = 3;
        player.cutJumpSpeed = 0.5f;
        player.SquirtPower = 30;
        player.SquirtDur = 0.5f;
        // Built without Box, it has no collider, so the physics step ignores it; SetParent keeps
        // its world position (0,0), which puts it 0.5 below the bottle's centre.
        GameObject fill = new GameObject("Fill");
        fill.AddComponent<SpriteRenderer>();
        fill.transform.SetParent(bottle.transform);

        // Spans x 5 to 11 and y 0 to 3, a trigger resting on the ground; the effector's density
        // starts at 0 here, so the physics step adds no lift until something sets it.
        GameObject pool = Box("Pool", 8, 1.5f, 6, 3, true);
        pool.AddComponent<BuoyancyEffector2D>();
        Pool water = pool.AddComponent<Pool>();
        water.fish = new List<Collider2D>();
        // Set as Unity's serializer sets a private [SerializeField].
        typeof(Pool).GetField("poolPower", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(water, 2f);
        // Both fish sit inside the pool's box, at (7,1) and (9.5,2.5), each 0.3 wide.
        Box("Fish", 7, 1, 0.3f, 0.3f, true).AddComponent<Attack>().attackSpeed = 1;
        Box("Fish", 9.5f, 2.5f, 0.3f, 0.3f, true).AddComponent<Attack>().attackSpeed = 1;

        // Spans y 5 to 9 above the bottle's start, a trigger with no body.
        Box("Cloud", 0, 7, 6, 4, true).AddComponent<WaterCloud>().cloudSpeed = 3;

        // The pivot has no collider; the platform, 3 below it, is its child, so turning the pivot
        // carries the platform round it as a solid without a body.
        GameObject pivot = new GameObject("Swing pivot");
        pivot.transform.position = new Vector2(-6, 4.5f);
        GameObject platform = Box("Platform", -6, 1.5f, 2, 0.3f, false);
        platform.transform.SetParent(pivot.transform);
        Swing swing = platform.AddComponent<Swing>();
        swing.speed = 1;
        swing.maxRotation = 30;
    }

    /// <summary>
    /// localScale serves as both the object's size and its collider's box, since Collider2D.size
    /// reads it.
    /// </summary>
    static GameObject Box(string name, float x, float y, float width, float height, bool isTrigger)
    {
        GameObject box = new GameObject(name);
        box.transform.position = new Vector2(x, y);
        box.transform.localScale = new Vector3(width, height, 1);
        box.AddComponent<Collider2D>().isTrigger = isTrigger;
        return box;
    }

    // One line of input: the axes (a bare name is 1) held for that many frames, 1 when left out.
    public static void Play(string line)
    {
        int frames = 1;
        Dictionary<string, float> axes = new Dictionary<string, float>();
        foreach (string word in line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] axis = word.Split('=');
            // RemoveEmptyEntries makes word[0] safe; a word starting with a digit is the frame
            // count, the last one winning, and int.Parse throws on text such as "3x". Example: "10
            // Horizontal=-0.5 Jump" holds Horizontal at -0.5 and Jump at 1 for 10 frames, while
            // "0" plays nothing.
            if (char.IsDigit(word[0]))
            {
                frames = int.Parse(word);
            }
            else
            {
                // Invariant culture makes "." the decimal mark whatever the machine's locale.
                axes[axis[0]] = axis.Length > 1 ? float.Parse(axis[1], CultureInfo.InvariantCulture) : 1;
            }
        }
        for (int i = 0; i < frames; i++)
        {
            Frame(axes);
        }
    }

    // One frame, 1/50 s of real time, in the order Unity calls the scripts.
    static void Frame(Dictionary<string, float> axes)
    {
        Input.Hold(axes);
        // Start goes out while Time.time is still 0, which after Build is the first frame, ahead
        // of its first FixedUpdate.
        if (Time.time == 0)
        {
            Send("Start");
        }
        // Each frame is 0.02 s of real time scaled by timeScale: at 0.1 a frame advances 0.002 s,
        // so the 0.25 s Rotate clip spans 125 frames.
        Time.deltaTime = 0.02f * Time.timeScale;
        Time.time += Time.deltaTime;
        // Forces added in FixedUpdate are used and cleared by Simulate; the animator steps after
        // Update, so a trigger set there is followed in the same frame.
        Send("FixedUpdate");
        Physics2D.Simulate(Time.deltaTime);
        Send("Update");
        // The animator steps with the same scaled deltaTime and turns the bottle's transform
        // directly.
        foreach (GameObject o in GameObject.all)
        {
            o.GetComponent<Animator>()?.Update(Time.deltaTime);
        }
        Send("LateUpdate");
    }

    static void Send(string message)
    {
        // A copy, so a script that creates objects during a message does not change the list being
        // walked, which would make foreach throw.
        foreach (GameObject o in GameObject.all.ToArray())
        {
            o.SendMessage(message);
        }
    }

    static string Report()
    {
        // Find returns the first object with a name, so each name looked up here is one that Build
        // gives to a single object.
        GameObject bottle = GameObject.Find("Bottle");
        PlayerController p = bottle.GetComponent<PlayerController>();
        Rigidbody2D rb = bottle.GetComponent<Rigidbody2D>();
        GameObject pool = GameObject.Find("Pool");
        Transform parent = bottle.transform.parent;
        // Fish positions are joined with no separator, and the pivot's angle is shifted to be
        // centred on 0: a z of 350 gives (350 + 180) % 360 - 180 = -10.
        return string.Format(CultureInfo.InvariantCulture,
            "t={0:0.00} pos={1} vel={2} z={3:0.0} {4} full={5} grounded={6} water={7} cloud={8} squirting={9} timeScale={10} fill={11} density={12} fish={13} swing={14:0.0} parent={15}",
            Time.time, Point(rb.position), Point(rb.velocity), bottle.transform.eulerAngles.z, p.bottleState,
            p.isFull, p.isGrounded, p.isInWater, p.isInCloud, p.isSquirting, Time.timeScale,
            GameObject.Find("Fill").GetComponent<SpriteRenderer>().sortingOrder, pool.GetComponent<BuoyancyEffector2D>().density,
            string.Join("", pool.GetComponent<Pool>().fish.Select(f => Point(f.transform.position))),
            (GameObject.Find("Swing pivot").transform.eulerAngles.z + 180) % 360 - 180, parent == null ? "none" : parent.name);
    }

    static string Point(Vector2 v)
    {
        // Two decimals with invariant culture keep the printed output the same on any locale.
        return string.Format(CultureInfo.InvariantCulture, "({0:0.00},{1:0.00})", v.x, v.y);
    }
}
